/*
 * Handles food items: stacking stack foods on each other, breaking a food dropped from a height,
 * and browning while it burns. When a stack food's collisions settle, ScriptCheckCollsEnd may turn
 * this food and its target into their changeIds[0] forms, put a target that was held back into the
 * same hand, and stack this food onto it. TouchUp flags a long free fall, and FreeFallComplete
 * acts on that flag by swapping the item. Burn darkens bodyColor step by step and passes the burn
 * on to burnable children. PackData saves any colour other than white, and Init restores it.
 */
using Game.Main;
using Game.Main.Model;
using Game.Main.View;
using UnityEngine;

namespace Game.Component
{
    public class FoodItem : BaseItem
    {
        private SpriteRenderer modelSprite;
        /// <summary>
        /// The current tint, starting white. Burn darkens it in place, and PackData saves it only
        /// when it is no longer white.
        /// </summary>
        private Color32 bodyColor = new Color32(255, 255, 255, 255);

        private float burnTime;
        private bool isChangeWhenFall;

        public override void Init(Main.Model.ItemArchiveData data)
        {
            base.Init(data);
            modelSprite = model.GetComponent<SpriteRenderer>();
            // A saved colour is applied only when r, g and b are all nonzero. An archive without
            // one restores nothing and leaves the default white.
            if(data.bodyColor.r != 0 && data.bodyColor.g != 0 && data.bodyColor.b != 0)
            {
                SetColor(data.bodyColor);
            }
        }

        protected override bool ScriptCheckCollsEnd()
        {
            // Only stack foods react. Returning true tells the caller that the collision was
            // consumed by a stack.
            if (itemData.type == Const.ItemTypeConst.STACK_FOOD)
            {
                for (int i = 0; i < itemColls.Count; i++)
                {
                    BaseItem item = itemColls[i].item;
                    // Skips items that ContainsChild reports for this food, so a food is never
                    // stacked onto something it already carries.
                    if (!ContainsChild(item))
                    {
                        // The first collision that qualifies wins. The target must be a stack food
                        // with no children, resting on the ground, in a hand, or on such a chain
                        // of foods.
                        if (item.itemData.scriptType == Const.ItemScriptTypeConst.FOOD && item.itemData.type == Const.ItemTypeConst.STACK_FOOD && ((FoodItem)item).CanStackUp())
                        {
                            BaseItem stackItem = this;
                            BaseItem targetItem = item;
                            if (itemData.changeIds != null)
                            {
                                // This food changes into its stacked form only while it carries
                                // nothing. A food that already has a stack on it keeps its current
                                // form.
                                if (childItems.Count <= 0)
                                {
                                    BaseItem newStackItem = Scene.Instance.ChangeItem(this, itemData.changeIds[0]);
                                    if(newStackItem != null)
                                    {
                                        stackItem = newStackItem;
                                    }
                                }
                            }
                            if (item.itemData.changeIds != null)
                            {
                                if (item.childItems.Count <= 0)
                                {
                                    bool needAttach = false;
                                    BaseItem attachHost = null;
                                    DepthType oldDepthType = DepthType.Ahead;
                                    AttachType oldAttachType = AttachType.None;
                                    // When the target is held in a character's left or right hand,
                                    // its depth and attach type are recorded so the replacement
                                    // can go back into the same hand.
                                    if (item.parentItem != null && item.parentItem.itemData.scriptType == Const.ItemScriptTypeConst.CHARACTER)
                                    {
                                        if (item.attachType == AttachType.LeftHandTake || item.attachType == AttachType.RightHandTake)
                                        {
                                            needAttach = true;
                                            attachHost = item.parentItem;
                                            oldDepthType = item.depthSystem.depthType;
                                            oldAttachType = item.attachType;
                                        }
                                    }
                                    BaseItem newTargetItem = Scene.Instance.ChangeItem(item, item.itemData.changeIds[0]);
                                    if(newTargetItem != null)
                                    {
                                        targetItem = newTargetItem;
                                    }
                                    if (needAttach)
                                    {
                                        attachHost.AttachItem(targetItem, oldDepthType, oldAttachType, true);
                                    }
                                    else
                                    {
                                        // When the target was not in a hand, its replacement is
                                        // dropped where the old target stood.
                                        targetItem.DropDown(item.transform.position, true);
                                    }
                                }
                            }
                            // The stack is built on whatever items remain after the swaps, so the
                            // effects below use the positions of the replacements.
                            targetItem.AttachItem(stackItem, DepthType.Front, AttachType.StackUp, true);
                            targetItem.depthSystem.SortBaseNode();
                            Manager.AudioManager.Instance.PlaySound(Game.Const.AudioConst.EXPLODE);
                            if (stackItem != null) 
                            {
                                // Puts the effects 0.2 above the stacked item. The z is 0.0014 in
                                // front of the target so they draw over the new stack.
                                Vector3 pos = new Vector3(stackItem.transform.position.x, stackItem.transform.position.y + 0.2f, targetItem.transform.position.z - 0.001f - 0.0004f);
                                Manager.EffectManager.Instance.ShowEffect(Const.PathConst.EFFECT + Const.EffectConst.EXPLODE_1, pos, 1f);
                                Manager.EffectManager.Instance.ShowEffect(Const.PathConst.EFFECT + Const.EffectConst.BLINK_1, pos, 3);
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            // A scriptParams value of "1" turns on breaking when the food is dropped from a
            // height.
            if (itemData.scriptParams.Equals("1"))
            {
                if(moveAnimType == MoveAnimType.FreeFall)
                {
                    if (itemData.changeIds != null)
                    {
                        if (childItems.Count <= 0)
                        {
                            // Distance from the release point to the landing point. For example,
                            // releasing at y 3.0 over a landing at 1.2 gives 1.8, which is more
                            // than 1.4, so the food will not bounce and is changed when it lands.
                            if(transform.position.y - moveEndPoint.y > 1.4f)
                            {
                                needRebound = false;
                                isChangeWhenFall = true;
                            }
                        }
                    }
                }               
            }
        }

        protected override void FreeFallComplete()
        {
            base.FreeFallComplete();
            if (isChangeWhenFall)
            {
                // The flag is cleared first so a later fall starts fresh.
                isChangeWhenFall = false;
                if (itemData.changeIds != null)
                {
                    BaseItem targetItem = Scene.Instance.ChangeItem(this, itemData.changeIds[0]);
                    // The replacement item is dropped from its own position.
                    targetItem.DropDown(targetItem.transform.position, true);
                    Manager.AudioManager.Instance.PlaySound(Game.Const.AudioConst.EXPLODE);
                    Vector3 pos = new Vector3(targetItem.transform.position.x, targetItem.transform.position.y + 0.2f, targetItem.transform.position.z - 0.001f - 0.0004f);
                    Manager.EffectManager.Instance.ShowEffect(Const.PathConst.EFFECT + Const.EffectConst.EXPLODE_1, pos, 1f);
                    Manager.EffectManager.Instance.ShowEffect(Const.PathConst.EFFECT + Const.EffectConst.BLINK_1, pos, 3);
                }
            }
        }

        public bool CanStackUp()
        {
            if (childItems.Count > 0)
                return false;
            // A food with children, or one resting on something other than ground, a hand or food,
            // cannot take a stack.
            if (!InGroundOrHand())
                return false;
            return true;
        }

        public bool InGroundOrHand()
        {
            // Walks up the parent chain. It returns true at the ground (no parent) or at a
            // character, whatever the attach type, passes through foods, and returns false at any
            // other parent.
            if (parentItem == null)
                return true;
            if (parentItem.itemData.scriptType == Const.ItemScriptTypeConst.FOOD)
                return ((FoodItem)parentItem).InGroundOrHand();
            if (parentItem.itemData.scriptType == Const.ItemScriptTypeConst.CHARACTER)
                return true;
            return false;
        }

        private void SetEfcColor(Transform efc, Color32 colorVal)
        {
            if (efc == null)
                return;
            // Sets the same start colour on every particle system under the given transform. A
            // null transform is ignored.
            ParticleSystem[] psArray = efc.GetComponentsInChildren<ParticleSystem>();
            ParticleSystem.MinMaxGradient grandient;
            grandient = new ParticleSystem.MinMaxGradient(colorVal);
            for(int i =0;i<psArray.Length;++i)
            {
                ParticleSystem.MainModule main = psArray[i].main;
                // MainModule is a struct, but Unity's setters write through it to the particle
                // system, so the new colour takes effect.
                main.startColor = grandient;
            }
        }

        /// <summary>
        /// 开始点燃，冒烟
        /// </summary>
        public override void StartBurn()
        {
            base.StartBurn();
            // Restarts the browning interval, then lights the burnable children so the whole stack
            // burns together.
            burnTime = 0;
            for (int i = 0; i < childItems.Count; ++i)
            {
                if (childItems[i].itemData.canBurn)
                {
                    childItems[i].StartBurn();
                }
            }
        }

        /// <summary>
        /// 燃烧状态
        /// </summary>
        public override void Burn(float time)
        {
            burnTime += time;
            // Time builds up, and each tick after more than 0.6 seconds resets it to zero rather
            // than keeping the overflow.
            if (burnTime > 0.6f)
            {
                burnTime = 0;
                // Each tick lowers green by 6 and blue by 9. From white, 10 ticks give (255, 195,
                // 165), and the 11th would reach green 189, so it clamps to (255, 190, 160), which
                // is the final shade.
                if (bodyColor.g > 190)
                {
                    bodyColor.g -= 6;
                    bodyColor.b -= 9;
                    if(bodyColor.g <= 190)
                    {
                        bodyColor.r = 255;
                        bodyColor.g = 190;
                        bodyColor.b = 160;                       
                    }
                    SetColor(bodyColor);
                }
            }
            // Children burn with the same time step on every call, whether or not this food
            // changed colour.
            for (int i = 0; i < childItems.Count; ++i)
            {
                if (childItems[i].itemData.canBurn)
                {
                    childItems[i].Burn(time);
                }
            }
        }

        private void SetColor(Color32 color)
        {
            // Keeps the cached colour and the sprite in step so PackData saves what is shown.
            bodyColor = color;
            modelSprite.color = color;
        }

        public override void PackData(SimpleJSON.JSONObject obj)
        {
            base.PackData(obj);
            // Pure white is left out of the archive, so Init finds nothing to restore and keeps
            // the default.
            if(bodyColor.r != 255 || bodyColor.g != 255 || bodyColor.b != 255)
            {
                obj[Const.AttributeName.BODY_COLOR_R] = bodyColor.r;
                obj[Const.AttributeName.BODY_COLOR_G] = bodyColor.g;
                obj[Const.AttributeName.BODY_COLOR_B] = bodyColor.b;
            }
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition)
        {
            //禁止带入食材子物体
            if (item.parentItem != null)
            {
                return false;
            }
            if(attachType == AttachType.StackUp)
            {
                // Stacked food is moved under the stack point and, when updatePosition is set,
                // placed at local (0, 0) before the base attach runs.
                item.SetParent(GetStackPoint());
                if(updatePosition)
                {
                    item.SetLocalPosition(0, 0f);
                }
            }
            return base.AttachItem(item, depthType, attachType, updatePosition);
        }
    }
}
