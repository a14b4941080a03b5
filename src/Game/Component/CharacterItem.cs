/*
 * Builds a game character item from body-part wrappers (body, head, face, front and back hair, two
 * hands, two legs) found under the item's model, and dresses each part with sprites looked up by
 * id under the asset bundle manager's character resource. Trigger components on the lower arms,
 * legs, head, face, mouth and body send collisions and attach requests back to this class. Those
 * callbacks choose hand targets, open the mouth, collect seats and pick the attach slot for an
 * item. AttachItem and ReleaseAttachItem work as a pair: attaching reparents an item and may hide
 * hair, clothing or shoes, and releasing shows them again only when no other child still hides
 * them. Head and face changes also recompute characterHeight. Every LateUpdate runs hair blowing,
 * shaking, blinking, the delayed cure and the part updates, and PackData writes appearance,
 * colours, illness and position back to JSON in the shape Init reads.
 */
using System.Globalization;
using Game.Component.Character;
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using Game.XH;
using SimpleJSON;
using UnityEngine;

namespace Game.Component
{
    public class CharacterItem : BaseItem
    {
        public const float LIE_LEFT_ANGLE = 90f;

        /// <summary>
        /// Vertical gap between a seat point and the character's own position: seating subtracts it
        /// from the sit point, and clothing dropped by ChangeTops and ChangePants spawns this far
        /// above the character.
        /// </summary>
        public const float SIT_Y_GAP = 0.852f;

        /// <summary>
        /// Lower bound for characterHeight: CalculateHeight starts from this value and only raises
        /// it, so a character with short hair and nothing on its head keeps 2.9.
        /// </summary>
        public const float CHARACTER_HEIGHT = 2.9f;

        /// <summary>
        /// Pants id for which InitPants hides the right leg's lower-leg sprite, attach point and
        /// shoes; dressing any other id re-shows them.
        /// </summary>
        private static int hideLegPantsId = 11;

        /// <summary>
        /// Current visual height, rewritten by CalculateHeight whenever hair or head/face items
        /// change.
        /// </summary>
        public float characterHeight = CHARACTER_HEIGHT;

        /// <summary>
        /// Local y of the head captured in InitCharacter before any dressing; CalculateHeight adds
        /// it to the offsets of head and face items.
        /// </summary>
        public float headStartY;

        /// <summary>
        /// Head start plus the front hair's local y, so the hair heights in CalculateHeight are
        /// measured from the hair root.
        /// </summary>
        public float hairStartY;

        public Head head;

        public Body body;

        public Hand leftHand;

        public Hand rightHand;

        public Leg leftLeg;

        public Leg rightLeg;

        public Face face;

        public Hair frontHair;

        public Hair backHair;

        /// <summary>
        /// Sentinel position: OnMove treats x == -100 as "no previous sample" and only records the
        /// position on the first call.
        /// </summary>
        private Vector2 lastMovePos = new Vector2(-100f, -100f);

        /// <summary>
        /// Tint for the head; all-zero rgb means the head shows the body colour instead (see
        /// InitHeadColor), and a finished cure resets it to zero.
        /// </summary>
        public Color32 headColor;

        public CharacterAnimator animator;

        private bool isIll;

        /// <summary>
        /// Seconds left until a pending cure completes; 0 means no cure is pending. Cure sets it to
        /// 1 and LateUpdateCure counts it down.
        /// </summary>
        private float waitCure;

        private float hairAnimTimer;

        private bool isPlayBlowHairAnim;

        /// <summary>
        /// Per-frame random values for the blow and shake animations, redrawn each LateUpdate while
        /// the matching flag is set.
        /// </summary>
        private float tempHairScale;

        private float tempHairAngle;

        private bool isPlayShakeAnim;

        private float tempShakeX;

        private float tempShakeY;

        /// <summary>
        /// Seconds until the next blink, drawn by ResetBlinkTime and counted down in
        /// LateUpdateBlink.
        /// </summary>
        protected float blinkTime;

        private int topsIndex;

        /// <summary>
        /// When true, ChangeTops/ChangePants/ChangeShoes, eating, attaching and component enter
        /// triggers all refuse; IsLock also turns the colliders off.
        /// </summary>
        protected bool isLock;

        /// <summary>
        /// Base Init runs first so archiveData is filled before it is read. intParam1 == 1 restores
        /// the ill flag, which matches the 1/0 value PackData writes for INT_PARAM_1.
        /// </summary>
        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            this.headColor = this.archiveData.color;
            this.InitCharacter();
            this.IsIll(data.intParam1 == 1);
        }

        /// <summary>
        /// Part transforms are found by fixed child paths under the model, so the prefab hierarchy
        /// must match these strings. The dressing calls at the end read every appearance id from
        /// archiveData.
        /// </summary>
        protected virtual void InitCharacter()
        {
            this.body = new Body(this.model.Find("Body"), -10, -13, 20, -1, -11, 18);
            this.head = new Head(this.model.Find("Body/Head"), -12);
            this.face = new Face(this.model.Find("Body/Head/Face"));
            this.frontHair = new Hair(this.model.Find("Body/Head/FrontHair"), Hair.Dir.Front);
            this.backHair = new Hair(this.model.Find("Body/Head/BackHair"), Hair.Dir.Back);
            this.leftHand = new Hand(this.model.Find("Body/LeftHand"), Hand.Dir.Left);
            this.rightHand = new Hand(this.model.Find("Body/RightHand"), Hand.Dir.Right);
            this.leftLeg = new Leg(this.model.Find("Body/LeftLeg"), Leg.Dir.Left);
            this.rightLeg = new Leg(this.model.Find("Body/RightLeg"), Leg.Dir.Right);
            // Both start heights are taken from the undressed part transforms, before any SetHair
            // call runs CalculateHeight.
            this.headStartY = this.head.transform.localPosition.y;
            this.hairStartY = this.headStartY + this.frontHair.transform.localPosition.y;
            // Arm triggers sit on the lower arm object and take all three callbacks. Head, face
            // and body only accept attach requests, and the mouth only reacts to enter and exit.
            this.InitComponentTrigger(this.model.Find("Body/LeftHand/UpperArm/LowerArm").gameObject, ItemComponentTrigger.Type.LeftHand, new ItemComponentTrigger.EnterCollision(this.OnComponentEnterTrigger), new ItemComponentTrigger.ExitCollision(this.OnComponentExitTrigger), new ItemComponentTrigger.AttachItem(this.OnComponentAttachItemTrigger));
            this.InitComponentTrigger(this.model.Find("Body/RightHand/UpperArm/LowerArm").gameObject, ItemComponentTrigger.Type.RightHand, new ItemComponentTrigger.EnterCollision(this.OnComponentEnterTrigger), new ItemComponentTrigger.ExitCollision(this.OnComponentExitTrigger), new ItemComponentTrigger.AttachItem(this.OnComponentAttachItemTrigger));
            this.InitComponentTrigger(this.leftLeg.transform.gameObject, ItemComponentTrigger.Type.LeftLeg, new ItemComponentTrigger.EnterCollision(this.OnComponentEnterTrigger), new ItemComponentTrigger.ExitCollision(this.OnComponentExitTrigger), new ItemComponentTrigger.AttachItem(this.OnComponentAttachItemTrigger));
            this.InitComponentTrigger(this.rightLeg.transform.gameObject, ItemComponentTrigger.Type.RightLeg, new ItemComponentTrigger.EnterCollision(this.OnComponentEnterTrigger), new ItemComponentTrigger.ExitCollision(this.OnComponentExitTrigger), new ItemComponentTrigger.AttachItem(this.OnComponentAttachItemTrigger));
            this.InitComponentTrigger(this.head.transform.gameObject, ItemComponentTrigger.Type.Head, null, null, new ItemComponentTrigger.AttachItem(this.OnComponentAttachItemTrigger));
            this.InitComponentTrigger(this.face.transform.gameObject, ItemComponentTrigger.Type.Face, null, null, new ItemComponentTrigger.AttachItem(this.OnComponentAttachItemTrigger));
            this.InitComponentTrigger(this.face.mouth.gameObject, ItemComponentTrigger.Type.Mouth, new ItemComponentTrigger.EnterCollision(this.OnComponentEnterTrigger), new ItemComponentTrigger.ExitCollision(this.OnComponentExitTrigger), null);
            this.InitComponentTrigger(this.body.transform.gameObject, ItemComponentTrigger.Type.Body, null, null, new ItemComponentTrigger.AttachItem(this.OnComponentAttachItemTrigger));
            // The animator only gets the four limbs; OnMove feeds it movement power.
            this.animator = new CharacterAnimator(this.leftHand, this.rightHand, this.leftLeg, this.rightLeg);
            this.InitTops(this.archiveData.topsId);
            this.InitTopsIcon(this.archiveData.topsIconId);
            this.InitPants(this.archiveData.pantsId);
            this.InitShoes(this.archiveData.shoesId);
            // InitBody must come before InitHead, because InitHead calls InitHeadColor, which
            // falls back to body.bodyColor when headColor is all zero.
            this.InitBody(this.archiveData.bodyId, this.archiveData.bodyColor);
            this.InitHead(this.archiveData.headId);
            this.InitHair(this.archiveData.hairId, this.archiveData.hairColor);
            this.InitFace(this.archiveData.browId, this.archiveData.eyeId, this.archiveData.noseId, this.archiveData.mouthId, this.archiveData.featureId);
            // Starts the first blink countdown so a freshly loaded character does not blink on its
            // first frame.
            this.ResetBlinkTime();
        }

        public override void ResetState()
        {
            base.ResetState();
            this.ResetPosition();
        }

        /// <summary>
        /// Only moves the character when its saved map is the one the scene is showing. Sitting or
        /// placed characters keep the position their parent gives them. Otherwise the saved
        /// mapX/mapY is applied and the resulting transform position is written back to the
        /// archive.
        /// </summary>
        protected virtual void ResetPosition()
        {
            if (this.archiveData.mapId == Singleton<Scene>.Instance.GetMapId())
            {
                if (this.attachType == AttachType.Sit)
                {
                    return;
                }

                if (this.attachType == AttachType.Place)
                {
                    return;
                }

                this.SetPosition(this.archiveData.mapX, this.archiveData.mapY);
                this.SetArchiveDataPosition((Vector2)base.transform.position);
            }
        }

        /// <summary>
        /// Height is the largest of 2.9, the visible hair top and the tops of items on the head or
        /// face. Example: headStartY 1.5, an item at local y 0.8 whose model sits at local y 0.4
        /// gives 1.5 + 0.8 + 0.4 × 2 = 3.1, which beats 2.9. backHair is read without a null check,
        /// so it must exist whenever frontHair does.
        /// </summary>
        public virtual void CalculateHeight()
        {
            float height = CHARACTER_HEIGHT;
            float top = 0f;
            if (this.frontHair != null && this.frontHair.IsVisibled())
            {
                // The taller of the two hair pieces sets the hair top; hidden hair (for example
                // under a hat) does not count at all.
                if (this.frontHair.hairHeight >= this.backHair.hairHeight)
                {
                    top = this.hairStartY + this.frontHair.hairHeight;
                }
                else
                {
                    top = this.hairStartY + this.backHair.hairHeight;
                }
                if (top > height)
                {
                    height = top;
                }
            }

            // Only PutHead and PutFace children count; items in hands, on legs or on the body
            // never change the height.
            for (int i = 0; i < this.childItems.Count; i++)
            {
                if (this.childItems[i].attachType == AttachType.PutHead || this.childItems[i].attachType == AttachType.PutFace)
                {
                    top = this.headStartY + this.childItems[i].transform.localPosition.y + this.childItems[i].model.localPosition.y * 2f;
                    if (top > height)
                    {
                        height = top;
                    }
                }
            }
            this.characterHeight = height;
        }

        /// <summary>
        /// With toBack true, the chosen side's hand and leg get local z 0.0001 and the other side
        /// gets 0, so the two sides sort apart by that tiny z offset. With toBack false all four go
        /// back to 0. Each part is null-checked, so characters missing limbs are accepted.
        /// </summary>
        public void SetHalfSideToBack(bool toBack, bool isLeft)
        {
            if (toBack)
            {
                if (isLeft)
                {
                    if (this.leftHand != null)
                    {
                        XHTransform.SetLocalZ(this.leftHand.transform, 0.0001f);
                    }
                    if (this.leftLeg != null)
                    {
                        XHTransform.SetLocalZ(this.leftLeg.transform, 0.0001f);
                    }
                    if (this.rightHand != null)
                    {
                        XHTransform.SetLocalZ(this.rightHand.transform, 0f);
                    }
                    if (this.rightLeg != null)
                    {
                        XHTransform.SetLocalZ(this.rightLeg.transform, 0f);
                    }
                }
                else
                {
                    if (this.leftHand != null)
                    {
                        XHTransform.SetLocalZ(this.leftHand.transform, 0f);
                    }
                    if (this.leftLeg != null)
                    {
                        XHTransform.SetLocalZ(this.leftLeg.transform, 0f);
                    }
                    if (this.rightHand != null)
                    {
                        XHTransform.SetLocalZ(this.rightHand.transform, 0.0001f);
                    }

                    if (this.rightLeg != null)
                    {
                        XHTransform.SetLocalZ(this.rightLeg.transform, 0.0001f);
                    }
                }
            }
            else
            {
                if (this.leftHand != null)
                {
                    XHTransform.SetLocalZ(this.leftHand.transform, 0f);
                }
                if (this.leftLeg != null)
                {
                    XHTransform.SetLocalZ(this.leftLeg.transform, 0f);
                }
                if (this.rightHand != null)
                {
                    XHTransform.SetLocalZ(this.rightHand.transform, 0f);
                }

                if (this.rightLeg != null)
                {
                    XHTransform.SetLocalZ(this.rightLeg.transform, 0f);
                }
            }
        }

        /// <summary>
        /// Returns 0 when there is no body part.
        /// </summary>
        public int GetTopsId()
        {
            if (this.body != null)
            {
                return this.body.topsId;
            }
            return 0;
        }

        /// <summary>
        /// Swaps the worn tops and always returns true unless the character is locked. The old tops
        /// leaves either as the worn clothing child or, if there is none, as a new item created
        /// from the body's tops id with its icon copied. Both drop from SIT_Y_GAP above to 0.48
        /// below the character.
        /// </summary>
        public bool ChangeTops(ClothingItem tops)
        {
            if (this.isLock)
            {
                return false;
            }

            bool droppedWornTops = false;
            // Only the first child worn as Wear with the CLOTHING script type is taken off; the
            // loop stops after it.
            for (int i = 0; i < this.childItems.Count; i++)
            {
                BaseItem baseItem = this.childItems[i];
                if (baseItem.attachType == AttachType.Wear && baseItem.itemData.scriptType == ItemScriptTypeConst.CLOTHING)
                {
                    // Moving the item above the character before ReleaseAttachItem makes it fall
                    // from chest height instead of from where it sat on the body.
                    baseItem.SetPosition(base.transform.position.x, base.transform.position.y + SIT_Y_GAP);
                    this.ReleaseAttachItem(baseItem);
                    ((ClothingItem)baseItem).CheckState();
                    baseItem.DropDown(base.transform.position + new Vector3(0f, -0.48f, 0f), false);
                    droppedWornTops = true;
                    break;
                }
            }
            // No clothing child was worn, so a fresh item is spawned from the body's tops id;
            // GetClothingDataByTopsId returning null (no matching clothing) drops nothing.
            if (!droppedWornTops)
            {
                ItemData clothingDataByTopsId = Singleton<SceneModel>.Instance.GetClothingDataByTopsId(this.body.topsId);
                if (clothingDataByTopsId != null)
                {
                    BaseItem baseItem = Singleton<Scene>.Instance.CreateItem(clothingDataByTopsId.id, (Vector2)(base.transform.position + new Vector3(0f, SIT_Y_GAP)), 0);
                    ((ClothingItem)baseItem).SetIcon(this.body.topsIconId);
                    baseItem.DropDown(base.transform.position + new Vector3(0f, -0.48f, 0f), false);
                }
            }

            // These tops ids also strip pants and shoes through ChangePants(0)/ChangeShoes(0), and
            // 57 and 58 strip only pants; each of those calls drops the previously worn item
            // itself.
            if (tops.itemData.topsId == 68 || tops.itemData.topsId == 69 || tops.itemData.topsId == 35 || tops.itemData.topsId == 36 || tops.itemData.topsId == 59)
            {
                this.ChangePants(0);
                this.ChangeShoes(0);
            }
            else if (tops.itemData.topsId == 57 || tops.itemData.topsId == 58)
            {
                this.ChangePants(0);
            }
            // The body and sleeve sprites switch to the new tops before the tops item is attached;
            // AttachItem with Wear parents it to the body transform.
            this.InitTops(tops.itemData.topsId);
            this.InitTopsIcon(tops.topsIconId);
            this.AttachItem(tops, DepthType.Front, AttachType.Wear, false);
            Singleton<AudioManager>.Instance.PlaySound(AudioConst.EXPLODE, AudioManager.AudioType.SFX);
            Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, base.transform.position + new Vector3(0f, 1.2f, -0.003f), 1f);
            Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, base.transform.position + new Vector3(0f, 1f, -0.003f), 3f);
            return true;
        }

        /// <summary>
        /// Locking disables colliders so a locked character can't be grabbed or hit; unlocking
        /// turns them back on.
        /// </summary>
        public void IsLock(bool val)
        {
            this.isLock = val;
            this.SetColliderEnabled(!val);
        }

        /// <summary>
        /// Each part gets its sprites from folders named by the id: the body takes a front and an
        /// id + "Back" sprite, and each hand takes upper-arm and lower-arm sleeves. Transform.Find
        /// returns null when the id has no child.
        /// </summary>
        public virtual void InitTops(int id)
        {
            Transform resource = Singleton<AssetBundleManager>.Instance.characterResource.transform;
            this.body.SetTops(id, resource.Find("Model/Body/Tops/" + id), resource.Find("Model/Body/Tops/" + id + "Back"));
            this.leftHand.SetClothing(id, resource.Find("Model/Body/LeftHand/UpperArm/Clothing/" + id), resource.Find("Model/Body/LeftHand/UpperArm/LowerArm/Clothing/" + id));
            this.rightHand.SetClothing(id, resource.Find("Model/Body/RightHand/UpperArm/Clothing/" + id), resource.Find("Model/Body/RightHand/UpperArm/LowerArm/Clothing/" + id));
        }

        public void InitTopsIcon(int id)
        {
            this.body.SetTopsIcon(id);
        }

        /// <summary>
        /// Equals compares all four channels, so setting the same colour again skips the repaint.
        /// </summary>
        public void ChangeHeadColor(Color32 color)
        {
            if (this.headColor.Equals(color))
            {
                return;
            }

            this.headColor = color;
            this.InitHeadColor();
        }

        /// <summary>
        /// Alpha is ignored: any colour with r, g and b all zero means "no tint" and the head
        /// copies the body colour.
        /// </summary>
        public void InitHeadColor()
        {
            if (this.head != null)
            {
                if (this.headColor.r == 0 && this.headColor.g == 0 && this.headColor.b == 0)
                {
                    this.head.SetColor(this.body.bodyColor);
                }
                else
                {
                    this.head.SetColor(this.headColor);
                }
            }
        }

        /// <summary>
        /// Same flow as ChangeTops: the current pants, looked up by body.pantsId, spawn SIT_Y_GAP
        /// above the character and drop 0.4 below it, then the new id is applied. It returns true
        /// unless locked.
        /// </summary>
        public bool ChangePants(int id)
        {
            if (this.isLock)
            {
                return false;
            }

            ItemData itemDataByPantsId = Singleton<SceneModel>.Instance.GetItemDataByPantsId(this.body.pantsId);
            if (itemDataByPantsId != null)
            {
                BaseItem baseItem = Singleton<Scene>.Instance.CreateItem(itemDataByPantsId.id, (Vector2)(base.transform.position + new Vector3(0f, SIT_Y_GAP)), 0);
                baseItem.DropDown(base.transform.position + new Vector3(0f, -0.4f, 0f), false);
            }
            // For these pants ids the shoes come off too. With id 0 from ChangeTops this branch is
            // skipped, so shoes are only stripped there by the explicit ChangeShoes(0).
            if (id == 1 || id == 2 || id == 36 || id == 37 || id == 40)
            {
                this.ChangeShoes(0);
            }
            this.InitPants(id);
            Singleton<AudioManager>.Instance.PlaySound(AudioConst.EXPLODE, AudioManager.AudioType.SFX);
            Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, base.transform.position + new Vector3(0f, 0.4f, -0.003f), 1f);
            Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, base.transform.position + new Vector3(0f, 0.4f, -0.003f), 3f);
            return true;
        }

        /// <summary>
        /// The body and both legs are dressed from folders named by the id, each part guarded by a
        /// null check.
        /// </summary>
        public void InitPants(int id)
        {
            Transform resource = Singleton<AssetBundleManager>.Instance.characterResource.transform;
            if (this.body != null)
            {
                this.body.SetPants(id, resource.Find("Model/Body/Pants/" + id), resource.Find("Model/Body/Pants/" + id + "Back"));
            }
            if (this.leftLeg != null)
            {
                // Runs before rightLeg.SetClothing, so clothingId still holds the old pants.
                // Example: old 11, new 5 re-activates the right lower-leg sprite, attach point and
                // shoes. This re-show only happens when leftLeg exists.
                if (this.rightLeg != null && this.rightLeg.clothingId == hideLegPantsId && id != hideLegPantsId)
                {
                    XHTransform.SetObjectActive(this.rightLeg.lowerLeg.Find("Sprite"), true);
                    XHTransform.SetObjectActive(this.rightLeg.attachPoint, true);
                    XHTransform.SetObjectActive(this.rightLeg.shoes, true);
                }
                this.leftLeg.SetClothing(id, resource.Find("Model/Body/LeftLeg/UpperLeg/Clothing/" + id), resource.Find("Model/Body/LeftLeg/UpperLeg/LowerLeg/Clothing/" + id));
            }
            if (this.rightLeg != null)
            {
                this.rightLeg.SetClothing(id, resource.Find("Model/Body/RightLeg/UpperLeg/Clothing/" + id), resource.Find("Model/Body/RightLeg/UpperLeg/LowerLeg/Clothing/" + id));
            }
            // Checked after SetClothing, so a character now wearing hideLegPantsId loses the right
            // lower-leg sprite, attach point and shoes until InitPants is called with another id.
            if (this.rightLeg != null && this.rightLeg.clothingId == hideLegPantsId)
            {
                XHTransform.SetObjectActive(this.rightLeg.lowerLeg.Find("Sprite"), false);
                XHTransform.SetObjectActive(this.rightLeg.attachPoint, false);
                XHTransform.SetObjectActive(this.rightLeg.shoes, false);
            }
        }

        /// <summary>
        /// The shoes in use are read from leftLeg.shoesId, since both legs always get the same id
        /// from InitShoes. The old pair spawns at the character's position and drops 0.5 below it;
        /// returns true unless locked.
        /// </summary>
        public bool ChangeShoes(int id)
        {
            if (this.isLock)
            {
                return false;
            }

            ItemData itemDataByShoesId = Singleton<SceneModel>.Instance.GetItemDataByShoesId(this.leftLeg.shoesId);
            if (itemDataByShoesId != null)
            {
                BaseItem baseItem = Singleton<Scene>.Instance.CreateItem(itemDataByShoesId.id, (Vector2)base.transform.position, 0);
                baseItem.DropDown(base.transform.position + new Vector3(0f, -0.5f, 0f), false);
            }
            this.InitShoes(id);
            Singleton<AudioManager>.Instance.PlaySound(AudioConst.EXPLODE, AudioManager.AudioType.SFX);
            Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, base.transform.position + new Vector3(0f, 0.6f, -0.003f), 1f);
            Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, base.transform.position + new Vector3(0f, 0.2f, -0.003f), 3f);
            return true;
        }

        /// <summary>
        /// Both legs take the same shoe id, each from its own lower-leg Shoe folder.
        /// </summary>
        public void InitShoes(int id)
        {
            Transform resource = Singleton<AssetBundleManager>.Instance.characterResource.transform;
            this.leftLeg.SetShoes(id, resource.Find("Model/Body/LeftLeg/UpperLeg/LowerLeg/Shoe/" + id));
            this.rightLeg.SetShoes(id, resource.Find("Model/Body/RightLeg/UpperLeg/LowerLeg/Shoe/" + id));
        }

        public void InitHair(int id, Color32 color)
        {
            this.SetHair(id);
            this.SetHairColor(color);
        }

        /// <summary>
        /// Does nothing for characters without front hair. Height is recomputed because the hair
        /// heights feed CalculateHeight.
        /// </summary>
        public void SetHair(int id)
        {
            if (this.frontHair != null)
            {
                Transform resource = Singleton<AssetBundleManager>.Instance.characterResource.transform;
                this.frontHair.SetHair(id, resource.Find("Model/Body/Head/FrontHair/" + id));
                this.backHair.SetHair(id, resource.Find("Model/Body/Head/BackHair/" + id));
                this.CalculateHeight();
            }
        }

        public int GetHairId()
        {
            if (this.frontHair != null)
            {
                return this.frontHair.hairId;
            }
            return 0;
        }

        public void SetHairColor(Color32 color)
        {
            if (this.frontHair != null)
            {
                this.frontHair.SetHairColor(color);
                this.backHair.SetHairColor(color);
            }
        }

        /// <summary>
        /// Falls back to black when the character has no hair part.
        /// </summary>
        public Color32 GetHairColor()
        {
            if (this.frontHair != null)
            {
                return this.frontHair.color;
            }
            return Color.black;
        }

        /// <summary>
        /// InitHeadColor runs after the new head sprite is set so the tint or body-colour fallback
        /// applies to it.
        /// </summary>
        public void InitHead(int id)
        {
            Transform resource = Singleton<AssetBundleManager>.Instance.characterResource.transform;
            this.head.SetHead(id, resource.Find("Model/Body/Head/" + id));
            this.InitHeadColor();
        }

        /// <summary>
        /// Limbs are only dressed when leftHand exists; the other three limbs are then assumed
        /// present as well.
        /// </summary>
        public virtual void InitBody(int id, Color32 color)
        {
            Transform resource = Singleton<AssetBundleManager>.Instance.characterResource.transform;
            this.body.SetBody(id, resource.Find("Model/Body/" + id), color);
            if (this.leftHand != null)
            {
                this.leftHand.SetBody(id, resource.Find("Model/Body/LeftHand/UpperArm/" + id), resource.Find("Model/Body/LeftHand/UpperArm/LowerArm/" + id), color);
                this.rightHand.SetBody(id, resource.Find("Model/Body/RightHand/UpperArm/" + id), resource.Find("Model/Body/RightHand/UpperArm/LowerArm/" + id), color);
                this.leftLeg.SetBody(id, resource.Find("Model/Body/LeftLeg/UpperLeg/" + id), resource.Find("Model/Body/LeftLeg/UpperLeg/LowerLeg/" + id), color);
                this.rightLeg.SetBody(id, resource.Find("Model/Body/RightLeg/UpperLeg/" + id), resource.Find("Model/Body/RightLeg/UpperLeg/LowerLeg/" + id), color);
            }
        }

        /// <summary>
        /// The head is recoloured after the body so a head using the zero-tint fallback picks up
        /// the new body colour. The limbs are not null-checked here.
        /// </summary>
        public void SetBodyColor(Color32 color)
        {
            this.body.SetColor(color);
            this.InitHeadColor();
            this.leftHand.SetColor(color);
            this.rightHand.SetColor(color);
            this.leftLeg.SetColor(color);
            this.rightLeg.SetColor(color);
        }

        /// <summary>
        /// Each facial feature is loaded from its own folder under Face by its id.
        /// </summary>
        public void InitFace(int browId, int eyeId, int noseId, int mouthId, int featureId)
        {
            Transform resource = Singleton<AssetBundleManager>.Instance.characterResource.transform;
            this.face.SetBrow(browId, resource.Find("Model/Body/Head/Face/Brow/" + browId));
            this.face.SetEye(eyeId, resource.Find("Model/Body/Head/Face/Eye/" + eyeId));
            this.face.SetNose(noseId, resource.Find("Model/Body/Head/Face/Nose/" + noseId));
            this.face.SetMouth(mouthId, resource.Find("Model/Body/Head/Face/Mouth/" + mouthId));
            this.face.SetFeature(featureId, resource.Find("Model/Body/Head/Face/Feature/" + featureId));
        }

        public int GetBrowId()
        {
            return this.face.browId;
        }

        public int GetEyeId()
        {
            return this.face.eyeId;
        }

        public int GetNoseId()
        {
            return this.face.noseId;
        }

        public int GetMouthId()
        {
            return this.face.mouthId;
        }

        public int GetFeatureId()
        {
            return this.face.featureId;
        }

        public override Color32 GetBodyColor()
        {
            return this.body.bodyColor;
        }

        /// <summary>
        /// Also toggles the legs' own trigger colliders, which the base toggle doesn't reach.
        /// </summary>
        protected override void SetComponentTriggerEnabled(bool val)
        {
            base.SetComponentTriggerEnabled(val);
            if (this.leftLeg != null)
            {
                this.leftLeg.SetTrigerEnabled(val);
            }
            if (this.rightLeg != null)
            {
                this.rightLeg.SetTrigerEnabled(val);
            }
        }

        /// <summary>
        /// Only sets the flag; LateUpdateHairAnim does the per-frame jitter while it is set.
        /// </summary>
        public void PlayBlowHairAnim()
        {
            this.isPlayBlowHairAnim = true;
        }

        /// <summary>
        /// Restores each hair piece's original scale and zero rotation, undoing the last random
        /// frame.
        /// </summary>
        public void StopBlowHairAnim()
        {
            this.isPlayBlowHairAnim = false;
            if (this.frontHair != null)
            {
                this.frontHair.transform.localScale = this.frontHair.originalScale;
                this.backHair.transform.localScale = this.backHair.originalScale;
                this.frontHair.transform.localEulerAngles = Vector3.zero;
                this.backHair.transform.localEulerAngles = Vector3.zero;
            }
        }

        public void PlayShakeAnim()
        {
            this.isPlayShakeAnim = true;
        }

        /// <summary>
        /// Puts the model back at the base offset. The z component becomes 0 because the
        /// two-argument Vector3 constructor sets z to 0.
        /// </summary>
        public void StopShakeAnim()
        {
            this.isPlayShakeAnim = false;
            this.model.localPosition = new Vector3(this.curModelOffsetX, this.curModelOffsetY);
        }

        /// <summary>
        /// Eating, attaching and putting items on the head, face or body are refused while locked
        /// or while the face is in the Sleep state.
        /// </summary>
        public bool CanEatThings()
        {
            if (this.isLock)
            {
                return false;
            }

            if (this.face != null && this.face.state == Face.State.Sleep)
            {
                return false;
            }
            return true;
        }

        private bool CanAttachThings()
        {
            if (this.isLock)
            {
                return false;
            }

            if (this.face != null && this.face.state == Face.State.Sleep)
            {
                return false;
            }
            return true;
        }

        public override bool CanPutHead()
        {
            if (this.isLock)
            {
                return false;
            }

            if (this.face != null && this.face.state == Face.State.Sleep)
            {
                return false;
            }
            return true;
        }

        public override bool CanPutFace()
        {
            if (this.isLock)
            {
                return false;
            }

            if (this.face != null && this.face.state == Face.State.Sleep)
            {
                return false;
            }
            return true;
        }

        public override bool CanPutBody()
        {
            if (this.isLock)
            {
                return false;
            }

            if (this.face != null && this.face.state == Face.State.Sleep)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the other Can* checks, this one ignores sleep, so only the lock blocks items put
        /// on a hand.
        /// </summary>
        public override bool CanPutHand()
        {
            if (this.isLock)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only items whose script type is CHARACTER try the storage box, seats and beds here;
        /// other script types go straight to the base check. Storage-box overlap wins first, then a
        /// seat, then a lie spot, and each success returns before the base check runs.
        /// </summary>
        protected override void CheckColls()
        {
            if (this.itemData.scriptType == ItemScriptTypeConst.CHARACTER)
            {
                if (this.storageBoxColls.Count > 0)
                {
                    Singleton<Scene>.Instance.AttachItemToLayer(this, GameConst.LAYER_STORAGE_BOX);
                    this.CheckDontPutOtherSceneItem();
                    return;
                }
                // Only the left leg's list is read, because OnComponentEnterTrigger adds every
                // seat to both legs. The seat must accept the attach as Sit before the character
                // is moved.
                if (this.leftLeg != null && this.leftLeg.targetList.Count > 0 && this.leftLeg.targetList[0] != null && this.leftLeg.targetList[0].CanSit() && this.leftLeg.targetList[0].AttachItem(this, DepthType.Front, AttachType.Sit, false))
                {
                    // sitType 1 falls onto the seat point; sitType 3 snaps there by writing the
                    // archive position and moving locally by -SIT_Y_GAP; any other type probes the
                    // seat's platform from SIT_Y_GAP above the character and falls back to the
                    // seat model's position if no platform point is found.
                    if (this.leftLeg.targetList[0].itemData.sitType == 1)
                    {
                        this.FreeFall(base.transform.position, this.leftLeg.targetList[0].GetSitPoint().position - new Vector3(0f, SIT_Y_GAP), true);
                    }
                    else if (this.leftLeg.targetList[0].itemData.sitType == 3)
                    {
                        this.SetArchiveDataPosition(this.leftLeg.targetList[0].GetSitPoint().position - new Vector3(0f, SIT_Y_GAP));
                        this.MoveToLocalPosition(new Vector3(0f, -SIT_Y_GAP));
                    }
                    else
                    {
                        PlacePointData placePointData = this.CheckPlatform(base.transform.position + new Vector3(0f, SIT_Y_GAP), LayerConst.PLATFORM, this.leftLeg.targetList[0].GetPlatform(), false, true, 0f);
                        if (placePointData.result)
                        {
                            this.FreeFall(base.transform.position, placePointData.position - new Vector2(0f, SIT_Y_GAP), true);
                        }
                        else
                        {
                            this.FreeFall(base.transform.position, this.leftLeg.targetList[0].model.position - new Vector3(0f, SIT_Y_GAP), true);
                        }
                    }
                    return;
                }
                // Beds are tried in collider order, and only those whose collider is at or below
                // the character's position. The item's lieType picks LieLeft, LieRight or
                // LieCenter, and the first bed that accepts the attach ends the check.
                for (int i = 0; i < this.platformColls.Count; i++)
                {
                    ColliderData collData = this.platformColls[i];
                    if (collData.item.CanLie())
                    {
                        Vector3 position = collData.coll.transform.position;
                        if (position.y <= base.transform.position.y)
                        {
                            if (collData.item.itemData.lieType == GameConst.LIE_LEFT)
                            {
                                if (collData.item.AttachItem(this, DepthType.Ahead, AttachType.LieLeft, false))
                                {
                                    this.FreeFall(base.transform.position, collData.item.GetLiePoint().position, true);
                                    return;
                                }
                            }
                            else if (collData.item.itemData.lieType == GameConst.LIE_RIGHT)
                            {
                                if (collData.item.AttachItem(this, DepthType.Ahead, AttachType.LieRight, false))
                                {
                                    this.FreeFall(base.transform.position, collData.item.GetLiePoint().position, true);
                                    return;
                                }
                            }
                            else if (collData.item.itemData.lieType == GameConst.LIE_CENTER && collData.item.AttachItem(this, DepthType.Ahead, AttachType.LieCenter, false))
                            {
                                this.FreeFall(base.transform.position, collData.item.GetLiePoint().position, true);
                                return;
                            }
                        }
                    }
                }
            }
            base.CheckColls();
        }

        public void ChangeAnimation(CharacterAnimator.AnimName animName)
        {
            this.animator.ChangeAnimation(animName);
        }

        /// <summary>
        /// Called when the base resets component state; it returns the limbs to the idle animation.
        /// </summary>
        protected override void ResetComponentState()
        {
            this.ChangeAnimation(CharacterAnimator.AnimName.Idle);
        }

        /// <summary>
        /// Moves the object to the ITEM_COMPONENT layer and adds a trigger bound to this character.
        /// A null callback means the part ignores that kind of event.
        /// </summary>
        protected void InitComponentTrigger(GameObject obj, ItemComponentTrigger.Type type, ItemComponentTrigger.EnterCollision onEnter, ItemComponentTrigger.ExitCollision onExit, ItemComponentTrigger.AttachItem onAttachItem)
        {
            obj.layer = LayerConst.ITEM_COMPONENT;
            ItemComponentTrigger itemComponentTrigger = obj.AddComponent<ItemComponentTrigger>();
            itemComponentTrigger.Init(this, type, onEnter, onExit, onAttachItem);
        }

        /// <summary>
        /// Ignores the item this character is attached to and any contact while locked. A hand only
        /// records a holdable item as its target when it has no target, holds nothing and the face
        /// isn't asleep. Leg contacts only count while the character is being dragged outside
        /// isInSBArea, and then a seat is added to both legs so CheckColls can find it on drop.
        /// </summary>
        public void OnComponentEnterTrigger(BaseItem item, ItemComponentTrigger trigger)
        {
            if (this.parentItem == item || this.isLock)
            {
                return;
            }

            if (trigger.type == ItemComponentTrigger.Type.LeftHand)
            {
                if (item.itemData.canHold && this.leftHand.targetItem == null && this.leftHand.takeItem == null && this.face.state != Face.State.Sleep)
                {
                    this.leftHand.targetItem = item;
                }
            }
            else if (trigger.type == ItemComponentTrigger.Type.RightHand)
            {
                if (item.itemData.canHold && this.rightHand.targetItem == null && this.rightHand.takeItem == null && this.face.state != Face.State.Sleep)
                {
                    this.rightHand.targetItem = item;
                }
            }
            else if (trigger.type == ItemComponentTrigger.Type.Mouth)
            {
                // The mouth opens (and the face resets to Default) only for edible items when the
                // character can eat; OnComponentExitTrigger closes it with the same check.
                if (item.CanEat() && this.CanEatThings())
                {
                    this.ChangeFaceAnimation(Face.State.Default);
                    this.SetMouthState(Face.MouthState.Open);
                }
            }
            else if (this.isDrag && !this.isInSBArea)
            {
                if (trigger.type == ItemComponentTrigger.Type.LeftLeg || trigger.type == ItemComponentTrigger.Type.RightLeg)
                {
                    if (item.CanSit())
                    {
                        this.leftLeg.AddTargetItem(item);
                        this.rightLeg.AddTargetItem(item);
                    }
                }
            }
        }

        /// <summary>
        /// Runs even while locked, so targets and seats recorded earlier can still be cleared. A
        /// hand target is cleared only if it is the leaving item, so another item passing through
        /// doesn't wipe it.
        /// </summary>
        public void OnComponentExitTrigger(BaseItem item, ItemComponentTrigger trigger)
        {
            if (trigger.type == ItemComponentTrigger.Type.LeftHand)
            {
                if (this.leftHand.targetItem == item)
                {
                    this.leftHand.targetItem = null;
                }
            }
            else if (trigger.type == ItemComponentTrigger.Type.RightHand)
            {
                if (this.rightHand.targetItem == item)
                {
                    this.rightHand.targetItem = null;
                }
            }
            else if (trigger.type == ItemComponentTrigger.Type.Mouth)
            {
                if (item.CanEat() && this.CanEatThings())
                {
                    this.SetMouthState(Face.MouthState.Normal);
                }
            }
            else if (trigger.type == ItemComponentTrigger.Type.LeftLeg || trigger.type == ItemComponentTrigger.Type.RightLeg)
            {
                this.leftLeg.RemoveTargetItem(item);
                this.rightLeg.RemoveTargetItem(item);
            }
        }

        /// <summary>
        /// Returns the transform the item was attached to, or null when the attach is refused. On a
        /// hand, items flagged canPutHand go onto the lower arm; other items are taken at the take
        /// point, but only if the hand is empty. Face items also use the head transform as their
        /// anchor.
        /// </summary>
        public Transform OnComponentAttachItemTrigger(BaseItem item, ItemComponentTrigger trigger)
        {
            if (!this.CanAttachThings())
            {
                return null;
            }
            if (trigger.type == ItemComponentTrigger.Type.LeftHand)
            {
                if (this.leftHand != null)
                {
                    if (item.itemData.canPutHand)
                    {
                        if (this.AttachItem(item, DepthType.Front, AttachType.PutLeftHand, false))
                        {
                            return this.leftHand.lowerArm;
                        }
                    }
                    else if (this.leftHand.takeItem == null && this.AttachItem(item, DepthType.Front, AttachType.LeftHandTake, false))
                    {
                        return this.leftHand.takePoint;
                    }
                }
            }
            else if (trigger.type == ItemComponentTrigger.Type.RightHand)
            {
                if (this.rightHand != null)
                {
                    if (item.itemData.canPutHand)
                    {
                        if (this.AttachItem(item, DepthType.Front, AttachType.PutRightHand, false))
                        {
                            return this.rightHand.lowerArm;
                        }
                    }
                    else if (this.rightHand.takeItem == null && this.AttachItem(item, DepthType.Front, AttachType.RightHandTake, false))
                    {
                        return this.rightHand.takePoint;
                    }
                }
            }
            else if (trigger.type == ItemComponentTrigger.Type.LeftLeg)
            {
                if (this.AttachItem(item, DepthType.Ahead, AttachType.PutLeftLeg, false))
                {
                    return this.leftLeg.lowerLeg;
                }
            }
            else if (trigger.type == ItemComponentTrigger.Type.RightLeg)
            {
                if (this.AttachItem(item, DepthType.Ahead, AttachType.PutRightLeg, false))
                {
                    return this.rightLeg.lowerLeg;
                }
            }
            else if (trigger.type == ItemComponentTrigger.Type.Head)
            {
                if (this.AttachItem(item, DepthType.Front, AttachType.PutHead, false))
                {
                    return this.head.transform;
                }
            }
            else if (trigger.type == ItemComponentTrigger.Type.Face)
            {
                if (this.AttachItem(item, DepthType.Front, AttachType.PutFace, false))
                {
                    return this.head.transform;
                }
            }
            else if (trigger.type == ItemComponentTrigger.Type.Body && this.AttachItem(item, DepthType.Front, AttachType.PutBody, false))
            {
                return this.body.transform;
            }
            return null;
        }

        /// <summary>
        /// Items that already have a parent are refused, and so are dontPutOtherScene items while
        /// this character is in the storage-box layer. The slot-specific reparenting happens before
        /// base.AttachItem does the shared attach work.
        /// </summary>
        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition)
        {
            if (item.parentItem != null)
            {
                return false;
            }
            if (this.archiveData.layer == GameConst.LAYER_STORAGE_BOX && item.itemData.dontPutOtherScene)
            {
                return false;
            }
            if (attachType == AttachType.LeftHandTake)
            {
                // Taking an item requires the hand to be in the Default state unless
                // updatePosition is true, in which case the state isn't checked.
                if (!updatePosition && this.leftHand.state != Hand.State.Default)
                {
                    return false;
                }
                this.AttachItemToHandTake(this.leftHand, item, updatePosition);
            }
            else if (attachType == AttachType.RightHandTake)
            {
                if (!updatePosition && this.rightHand.state != Hand.State.Default)
                {
                    return false;
                }
                this.AttachItemToHandTake(this.rightHand, item, updatePosition);
            }
            else if (attachType == AttachType.PutHead)
            {
                this.AttachItemToHead(item, updatePosition);
            }
            else if (attachType == AttachType.PutFace)
            {
                this.AttachItemToFace(item, updatePosition);
            }
            else if (attachType == AttachType.PutBody)
            {
                this.AttachItemToBody(item, updatePosition);
            }
            else if (attachType == AttachType.Wear)
            {
                item.SetParent(this.body.transform);
            }
            else if (attachType == AttachType.PutLeftHand)
            {
                this.AttachItemToHand(this.leftHand, item, updatePosition);
            }
            else if (attachType == AttachType.PutRightHand)
            {
                this.AttachItemToHand(this.rightHand, item, updatePosition);
            }
            else if (attachType == AttachType.PutLeftLeg)
            {
                this.AttachItemToLeg(this.leftLeg, item, updatePosition);
            }
            else if (attachType == AttachType.PutRightLeg)
            {
                this.AttachItemToLeg(this.rightLeg, item, updatePosition);
            }
            bool result = base.AttachItem(item, depthType, attachType, updatePosition);
            // Head and face items can raise the character's height, so it is recomputed after the
            // base call. Only left-hand puts with updatePosition reset the item's local scale.
            if (attachType == AttachType.PutHead || attachType == AttachType.PutFace)
            {
                this.CalculateHeight();
            }
            else if (attachType == AttachType.PutLeftHand && result && updatePosition)
            {
                item.ResetLocalScale();
            }
            return result;
        }

        /// <summary>
        /// Parents the item to the head and turns it by its putHeadAngle. Items flagged hideHair
        /// hide both hair pieces. Local position and unit scale are only applied when
        /// updatePosition is true.
        /// </summary>
        private void AttachItemToHead(BaseItem item, bool updatePosition)
        {
            item.SetParent(this.head.transform);
            item.SetLocalRotation(new Vector3(0f, 0f, (float)item.itemData.putHeadAngle));
            if (this.frontHair != null && item.itemData.hideHair)
            {
                this.frontHair.SetHairVisible(false);
                this.backHair.SetHairVisible(false);
            }
            if (updatePosition)
            {
                item.SetLocalPosition(item.itemData.putHeadX, item.itemData.putHeadY);
                item.SetLocalScale(Vector3.one);
            }
        }

        /// <summary>
        /// Same as AttachItemToHead but uses the put-face angle and offset; face items are parented
        /// to the head transform too.
        /// </summary>
        private void AttachItemToFace(BaseItem item, bool updatePosition)
        {
            item.SetParent(this.head.transform);
            item.SetLocalRotation(new Vector3(0f, 0f, (float)item.itemData.putFaceAngle));
            if (this.frontHair != null && item.itemData.hideHair)
            {
                this.frontHair.SetHairVisible(false);
                this.backHair.SetHairVisible(false);
            }
            if (updatePosition)
            {
                item.SetLocalPosition(item.itemData.putFaceX, item.itemData.putFaceY);
                item.SetLocalScale(Vector3.one);
            }
        }

        /// <summary>
        /// Body items are only reparented and, with updatePosition, placed at their put-body
        /// offset; no rotation or visibility change.
        /// </summary>
        private void AttachItemToBody(BaseItem item, bool updatePosition)
        {
            item.SetParent(this.body.transform);
            if (updatePosition)
            {
                item.SetLocalPosition(item.itemData.putBodyX, item.itemData.putBodyY);
            }
        }

        /// <summary>
        /// hideTops items hide the lower-arm sleeve. putHandFlip items are mirrored only on the
        /// left hand, and ReleaseAttachItemFromHand mirrors them back under the same condition.
        /// </summary>
        private void AttachItemToHand(Hand hand, BaseItem item, bool updatePosition)
        {
            item.SetParent(hand.lowerArm);
            if (item.itemData.hideTops)
            {
                hand.SetLowerArmClothingVisible(false);
            }
            if (item.itemData.putHandFlip && hand.dir == Hand.Dir.Left)
            {
                item.FlipHorizontal(false);
            }
            if (updatePosition)
            {
                item.SetLocalPosition(item.itemData.putHandX, item.itemData.putHandY);
            }
        }

        /// <summary>
        /// Leg items hang from the leg's attach point at their put-leg angle and can hide the
        /// lower-leg pants, the shoes, or both.
        /// </summary>
        private void AttachItemToLeg(Leg leg, BaseItem item, bool updatePosition)
        {
            item.SetParent(leg.attachPoint);
            item.SetLocalRotation(new Vector3(0f, 0f, (float)item.itemData.putLegAngle));
            if (item.itemData.hidePants)
            {
                leg.SetLowerLegClothingVisible(false);
            }
            if (item.itemData.hideShoes)
            {
                leg.SetShoesVisible(false);
            }
            if (updatePosition)
            {
                item.SetLocalPosition(item.itemData.putLegX, item.itemData.putLegY);
            }
        }

        /// <summary>
        /// The hand records the item before it is parented to the take point. holdFlip 1 mirrors
        /// the item on the left hand and 2 on the right; ReleaseAttachItemFromHandTake undoes it
        /// with the same rule.
        /// </summary>
        private void AttachItemToHandTake(Hand hand, BaseItem item, bool updatePosition)
        {
            hand.SetTakeItem(item);
            item.SetParent(hand.takePoint);
            if (hand.dir == Hand.Dir.Left)
            {
                if (item.itemData.holdFlip == 1)
                {
                    item.FlipHorizontal(false);
                }
            }
            else if (hand.dir == Hand.Dir.Right && item.itemData.holdFlip == 2)
            {
                item.FlipHorizontal(false);
            }
            item.SetLocalRotation(new Vector3(0f, 0f, (float)item.itemData.holdAngle));
            if (updatePosition)
            {
                item.SetLocalPosition(item.itemData.holdX, item.itemData.holdY);
            }
        }

        /// <summary>
        /// Each slot undoes its own changes before base.ReleaseAttachItem runs, so the item is
        /// still in childItems; the helpers skip it explicitly. Wear and PutBody items need no
        /// extra undo here. Height is recomputed only after head or face items leave.
        /// </summary>
        public override void ReleaseAttachItem(BaseItem item)
        {
            bool heightChanged = false;
            if (item.attachType == AttachType.LeftHandTake)
            {
                this.ReleaseAttachItemFromHandTake(this.leftHand, item);
            }
            else if (item.attachType == AttachType.RightHandTake)
            {
                this.ReleaseAttachItemFromHandTake(this.rightHand, item);
            }
            else if (item.attachType == AttachType.PutLeftHand)
            {
                this.ReleaseAttachItemFromHand(this.leftHand, item);
            }
            else if (item.attachType == AttachType.PutRightHand)
            {
                this.ReleaseAttachItemFromHand(this.rightHand, item);
            }
            else if (item.attachType == AttachType.PutLeftLeg)
            {
                this.ReleaseAttachItemFromLeg(this.leftLeg, item);
            }
            else if (item.attachType == AttachType.PutRightLeg)
            {
                this.ReleaseAttachItemFromLeg(this.rightLeg, item);
            }
            else if (item.attachType == AttachType.PutHead)
            {
                this.ReleaseAttachItemFromHead(item);
                heightChanged = true;
            }
            else if (item.attachType == AttachType.PutFace)
            {
                this.ReleaseAttachItemFromFace(item);
                heightChanged = true;
            }

            base.ReleaseAttachItem(item);
            if (heightChanged)
            {
                this.CalculateHeight();
            }
        }

        /// <summary>
        /// Does nothing unless the item is this hand's current take item. The world z rotation is
        /// read before the item moves to the scene layer and is applied again afterwards, so a
        /// dropped item keeps its visible tilt.
        /// </summary>
        private void ReleaseAttachItemFromHandTake(Hand hand, BaseItem item)
        {
            if (hand.takeItem == item)
            {
                float z = item.GetRotation().z;
                Singleton<Scene>.Instance.AttachItemToLayer(item, GameConst.LAYER_SCENE);
                hand.SetTakeItem(null);
                item.SetRotation(new Vector3(0f, 0f, z));
                if (hand.dir == Hand.Dir.Left)
                {
                    if (item.itemData.holdFlip == 1)
                    {
                        item.FlipHorizontal(true);
                    }
                }
                else if (hand.dir == Hand.Dir.Right && item.itemData.holdFlip == 2)
                {
                    item.FlipHorizontal(true);
                }
            }
        }

        /// <summary>
        /// The sleeve is shown again only if no other hideTops item remains on the same hand.
        /// Example: two such items on the left hand; releasing one finds the other and keeps
        /// visible false.
        /// </summary>
        private void ReleaseAttachItemFromHand(Hand hand, BaseItem item)
        {
            if (item.itemData.hideTops)
            {
                bool visible = true;
                for (int i = 0; i < this.childItems.Count; i++)
                {
                    BaseItem baseItem = this.childItems[i];
                    if (baseItem == item)
                    {
                        continue;
                    }

                    if (hand.dir == Hand.Dir.Left)
                    {
                        if (baseItem.itemData.hideTops && baseItem.attachType == AttachType.PutLeftHand)
                        {
                            visible = false;
                            break;
                        }
                    }
                    else if (hand.dir == Hand.Dir.Right && baseItem.itemData.hideTops && baseItem.attachType == AttachType.PutRightHand)
                    {
                        visible = false;
                        break;
                    }
                }
                hand.SetLowerArmClothingVisible(visible);
            }
            if (item.itemData.putHandFlip && hand.dir == Hand.Dir.Left)
            {
                item.FlipHorizontal(true);
            }
        }

        /// <summary>
        /// Pants and shoes are restored separately, each only when no other child on the same leg
        /// still hides them. The shoe loop returns as soon as another hider is found, leaving the
        /// shoes hidden.
        /// </summary>
        private void ReleaseAttachItemFromLeg(Leg leg, BaseItem item)
        {
            if (item.itemData.hidePants)
            {
                bool visible = true;
                for (int i = 0; i < this.childItems.Count; i++)
                {
                    BaseItem baseItem = this.childItems[i];
                    if (baseItem == item)
                    {
                        continue;
                    }

                    if (leg.dir == Leg.Dir.Left)
                    {
                        if (baseItem.itemData.hidePants && baseItem.attachType == AttachType.PutLeftLeg)
                        {
                            visible = false;
                            break;
                        }
                    }
                    else if (leg.dir == Leg.Dir.Right && baseItem.itemData.hidePants && baseItem.attachType == AttachType.PutRightLeg)
                    {
                        visible = false;
                        break;
                    }
                }
                leg.SetLowerLegClothingVisible(visible);
            }
            if (item.itemData.hideShoes)
            {
                for (int i = 0; i < this.childItems.Count; i++)
                {
                    BaseItem baseItem2 = this.childItems[i];
                    if (baseItem2 == item)
                    {
                        continue;
                    }

                    if (leg.dir == Leg.Dir.Left)
                    {
                        if (baseItem2.itemData.hideShoes && baseItem2.attachType == AttachType.PutLeftLeg)
                        {
                            leg.SetShoesVisible(false);
                            return;
                        }
                    }
                    else if (leg.dir == Leg.Dir.Right && baseItem2.itemData.hideShoes && baseItem2.attachType == AttachType.PutRightLeg)
                    {
                        leg.SetShoesVisible(false);
                        return;
                    }
                }
                leg.SetShoesVisible(true);
            }
        }

        /// <summary>
        /// Hair is shown again only when no other head or face child still has hideHair;
        /// ReleaseAttachItemFromFace applies the same rule.
        /// </summary>
        private void ReleaseAttachItemFromHead(BaseItem item)
        {
            if (this.frontHair != null && item.itemData.hideHair)
            {
                for (int i = 0; i < this.childItems.Count; i++)
                {
                    if (this.childItems[i] != item)
                    {
                        if (this.childItems[i].attachType == AttachType.PutHead || this.childItems[i].attachType == AttachType.PutFace)
                        {
                            if (this.childItems[i].itemData.hideHair)
                            {
                                return;
                            }
                        }
                    }
                }
                this.frontHair.SetHairVisible(true);
                this.backHair.SetHairVisible(true);
            }
        }

        private void ReleaseAttachItemFromFace(BaseItem item)
        {
            if (this.frontHair != null && item.itemData.hideHair)
            {
                for (int i = 0; i < this.childItems.Count; i++)
                {
                    if (this.childItems[i] != item)
                    {
                        if (this.childItems[i].attachType == AttachType.PutHead || this.childItems[i].attachType == AttachType.PutFace)
                        {
                            if (this.childItems[i].itemData.hideHair)
                            {
                                return;
                            }
                        }
                    }
                }
                this.frontHair.SetHairVisible(true);
                this.backHair.SetHairVisible(true);
            }
        }

        public override bool CanPlacePlatform()
        {
            return true;
        }

        /// <summary>
        /// Any release from a parent (seat, bed, another item) resets the face to Default.
        /// </summary>
        public override void OnReleaseAttachItem(BaseItem oldParent)
        {
            base.OnReleaseAttachItem(oldParent);
            this.ChangeFaceAnimation(Face.State.Default);
        }

        /// <summary>
        /// A character lying left is drawn at 90 degrees and lying right at -90; every other attach
        /// type uses the base angle.
        /// </summary>
        protected override int CalculateAngle()
        {
            if (this.attachType == AttachType.LieLeft)
            {
                return 90;
            }
            if (this.attachType == AttachType.LieRight)
            {
                return -90;
            }
            return base.CalculateAngle();
        }

        /// <summary>
        /// Poison is checked first, so a poisonous pill only sickens: it sets ill and cancels any
        /// pending cure by zeroing waitCure. A pill starts a cure. Every eaten item plays the eat
        /// face and sound and is reported to the parent item, if there is one.
        /// </summary>
        public void EatThings(BaseItem eatItem)
        {
            if (eatItem == null)
            {
                return;
            }
            if (eatItem.itemData.isPoison)
            {
                this.waitCure = 0f;
                this.IsIll(true);
            }
            else if (eatItem.itemData.type == ItemTypeConst.PILL)
            {
                this.Cure();
            }
            this.ChangeFaceAnimation(Face.State.Eat);
            Singleton<AudioManager>.Instance.PlaySound(AudioConst.EAT, AudioManager.AudioType.SFX);
            if (this.parentItem != null)
            {
                this.parentItem.OnChildDoThing(this, ChildDoThingType.Eat, eatItem);
            }
        }

        /// <summary>
        /// Starts a one-second cure only when the character is ill or has a non-zero head tint; a
        /// healthy, untinted character is left alone. Calling it again while pending restarts the
        /// countdown at 1.
        /// </summary>
        public void Cure()
        {
            if (this.isIll || (this.headColor.r != 0 || this.headColor.g != 0 || this.headColor.b != 0))
            {
                this.waitCure = 1f;
            }
        }

        /// <summary>
        /// Repeated calls with the same value do nothing, so the face only hears about changes.
        /// </summary>
        public void IsIll(bool val)
        {
            if (this.isIll == val)
            {
                return;
            }

            this.isIll = val;
            if (this.face != null)
            {
                this.face.IsIll(this.isIll);
            }
        }

        public void ChangeFaceAnimation(Face.State anim)
        {
            if (this.face != null)
            {
                this.face.ChangeAnimation(anim);
            }
        }

        public void SetMouthState(Face.MouthState state)
        {
            if (this.face != null)
            {
                this.face.ChangeMouthState(state);
            }
        }

        public void SetBrowState()
        {
        }

        /// <summary>
        /// Besides the base collider, every part's box collider follows the same flag; each part is
        /// null-checked.
        /// </summary>
        public override void SetColliderEnabled(bool val)
        {
            base.SetColliderEnabled(val);
            if (this.body != null)
            {
                this.body.SetBoxColliderEnabled(val);
            }

            if (this.head != null)
            {
                this.head.SetBoxColliderEnabled(val);
            }

            if (this.face != null)
            {
                this.face.SetBoxColliderEnabled(val);
            }

            if (this.leftHand != null)
            {
                this.leftHand.SetBoxColliderEnabled(val);
            }
            if (this.rightHand != null)
            {
                this.rightHand.SetBoxColliderEnabled(val);
            }
            if (this.leftLeg != null)
            {
                this.leftLeg.SetBoxColliderEnabled(val);
            }
            if (this.rightLeg != null)
            {
                this.rightLeg.SetBoxColliderEnabled(val);
            }
        }

        /// <summary>
        /// Allows one bandage per limb slot. Head and face share one limit: a bandage on either
        /// blocks both. A null trigger and the mouth or body triggers return false.
        /// </summary>
        public bool CanUseBandage(ItemComponentTrigger trigger)
        {
            if (trigger == null)
            {
                return false;
            }

            if (trigger.type == ItemComponentTrigger.Type.LeftHand)
            {
                return !this.ChildContainsBandage(AttachType.PutLeftHand);
            }
            if (trigger.type == ItemComponentTrigger.Type.RightHand)
            {
                return !this.ChildContainsBandage(AttachType.PutRightHand);
            }
            if (trigger.type == ItemComponentTrigger.Type.LeftLeg)
            {
                return !this.ChildContainsBandage(AttachType.PutLeftLeg);
            }
            if (trigger.type == ItemComponentTrigger.Type.RightLeg)
            {
                return !this.ChildContainsBandage(AttachType.PutRightLeg);
            }
            if (trigger.type == ItemComponentTrigger.Type.Face || trigger.type == ItemComponentTrigger.Type.Head)
            {
                return !this.ChildContainsBandage(AttachType.PutFace) && !this.ChildContainsBandage(AttachType.PutHead);
            }
            return false;
        }

        /// <summary>
        /// Scans childItems for a BANDAGE script-type item in the given slot, skipping null
        /// entries.
        /// </summary>
        private bool ChildContainsBandage(AttachType attachType)
        {
            for (int i = 0; i < this.childItems.Count; i++)
            {
                BaseItem baseItem = this.childItems[i];
                if (baseItem != null && baseItem.itemData.scriptType == ItemScriptTypeConst.BANDAGE && baseItem.attachType == attachType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Base LateUpdate runs first, then this character's per-frame actions.
        /// </summary>
        protected override void LateUpdate()
        {
            base.LateUpdate();
            this.LateUpdateAction();
        }

        /// <summary>
        /// Virtual so subclasses can change the per-frame work. The face and all four limbs are
        /// updated without null checks, so a character using this version must have every part.
        /// </summary>
        protected virtual void LateUpdateAction()
        {
            this.LateUpdateHairAnim();
            this.LateUpdateShakeAnim();
            this.LateUpdateBlink();
            this.LateUpdateCure();
            this.face.LatedUpdate();
            this.leftHand.LateUpdate();
            this.rightHand.LateUpdate();
            this.leftLeg.LateUpdate();
            this.rightLeg.LateUpdate();
        }

        /// <summary>
        /// Each frame draws a new scale factor in 0.98..1.02 and a tilt in -2..2 degrees. Both hair
        /// pieces share the values so they move as one, with no smoothing between frames.
        /// </summary>
        private void LateUpdateHairAnim()
        {
            if (this.frontHair != null && this.isPlayBlowHairAnim)
            {
                this.tempHairScale = Random.Range(0.98f, 1.02f);
                this.frontHair.transform.localScale = this.frontHair.originalScale * this.tempHairScale;
                this.backHair.transform.localScale = this.backHair.originalScale * this.tempHairScale;
                this.tempHairAngle = Random.Range(-2f, 2f);
                this.frontHair.transform.localEulerAngles = new Vector3(0f, 0f, this.tempHairAngle);
                this.backHair.transform.localEulerAngles = new Vector3(0f, 0f, this.tempHairAngle);
            }
        }

        /// <summary>
        /// Jitters the model by up to 0.03 in x and 0.04 in y around the base model offset each
        /// frame; StopShakeAnim puts it back.
        /// </summary>
        private void LateUpdateShakeAnim()
        {
            if (this.isPlayShakeAnim)
            {
                this.tempShakeX = Random.Range(-0.03f, 0.03f);
                this.tempShakeY = Random.Range(-0.04f, 0.04f);
                this.model.localPosition = new Vector3(this.curModelOffsetX + this.tempShakeX, this.curModelOffsetY + this.tempShakeY);
            }
        }

        /// <summary>
        /// Counts down by frame time. Example: a draw of 9.3 s blinks about 9.3 s later, and a new
        /// interval is drawn before the blink starts.
        /// </summary>
        protected void LateUpdateBlink()
        {
            this.blinkTime -= Time.deltaTime;
            if (this.blinkTime <= 0f)
            {
                this.ResetBlinkTime();
                this.face.ChangeAnimation(Face.State.Blink);
            }
        }

        /// <summary>
        /// Example: Cure sets 1; once the summed frame times pass one second, illness clears, the
        /// face turns Happy and the head tint goes to zero so the head takes the body colour. Items
        /// of the BABY script type show the sparkle 0.5 above the character, and others show it 2
        /// above.
        /// </summary>
        protected void LateUpdateCure()
        {
            if (this.waitCure > 0f)
            {
                this.waitCure -= Time.deltaTime;
                if (this.waitCure <= 0f)
                {
                    this.waitCure = 0f;
                    this.IsIll(false);
                    this.ChangeFaceAnimation(Face.State.Happy);
                    this.ChangeHeadColor(new Color32(0, 0, 0, 0));
                    Singleton<AudioManager>.Instance.PlaySound(AudioConst.BLINK, AudioManager.AudioType.SFX);
                    if (this.itemData.scriptType == ItemScriptTypeConst.BABY)
                    {
                        Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, base.transform.position + new Vector3(0f, 0.5f, -0.001f), 3f);
                        return;
                    }
                    Singleton<EffectManager>.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, base.transform.position + new Vector3(0f, 2f, -0.001f), 3f);
                }
            }
        }

        /// <summary>
        /// Characters riding an item of the RIDE script type take the ride's world z after the base
        /// depth update, so they sort with the vehicle.
        /// </summary>
        public override void UpdateFrontDepth()
        {
            base.UpdateFrontDepth();
            if (this.parentItem != null && this.parentItem.itemData.scriptType == ItemScriptTypeConst.RIDE)
            {
                XHTransform.SetZ(this.transform, this.parentItem.transform.position.z);
            }
        }

        /// <summary>
        /// Feeds the animator with movement since the last call, using a 0.2 dead zone on x. dx is
        /// last minus current, so moving from x 3.0 to 2.5 gives dx 0.5 and AddPower(1, 0.3), and
        /// the opposite move uses channel 2. Inside the dead zone, only a fall (last y above
        /// current y) adds power on channel 0; a rise adds nothing.
        /// </summary>
        protected override void OnMove()
        {
            if (this.lastMovePos.x != -100f && this.animator != null)
            {
                float dx = this.lastMovePos.x - base.transform.position.x;
                if (dx > 0.2f)
                {
                    this.animator.AddPower(1, dx - 0.2f);
                }
                else if (dx < -0.2f)
                {
                    this.animator.AddPower(2, -dx - 0.2f);
                }
                else
                {
                    float dy = this.lastMovePos.y - base.transform.position.y;
                    if (dy > 0f)
                    {
                        this.animator.AddPower(0, dy);
                    }
                }
            }
            this.lastMovePos = (Vector2)base.transform.position;
        }

        /// <summary>
        /// Next blink interval, 7 to 12 seconds; virtual so subclasses can change the pacing.
        /// </summary>
        protected virtual void ResetBlinkTime()
        {
            this.blinkTime = Random.Range(7f, 12f);
        }

        /// <summary>
        /// Writes appearance ids, body and head colours as 0–255 ints (alpha is not saved) and
        /// illness as 1/0 in INT_PARAM_1, the field Init reads back. Subclasses override
        /// PackDetialData for the rest.
        /// </summary>
        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            obj[AttributeName.HEAD_ID] = this.head.headId;
            obj[AttributeName.TOPS_ID] = this.body.topsId;
            obj[AttributeName.BODY_ID] = this.body.bodyId;
            obj[AttributeName.BROW_ID] = this.face.browId;
            obj[AttributeName.EYE_ID] = this.face.eyeId;
            obj[AttributeName.NOSE_ID] = this.face.noseId;
            obj[AttributeName.MOUTH_ID] = this.face.mouthId;
            obj[AttributeName.FEATURE_ID] = this.face.featureId;
            obj[AttributeName.BODY_COLOR_R] = (int)this.body.bodyColor.r;
            obj[AttributeName.BODY_COLOR_G] = (int)this.body.bodyColor.g;
            obj[AttributeName.BODY_COLOR_B] = (int)this.body.bodyColor.b;
            obj[AttributeName.INT_PARAM_1] = ((!this.isIll) ? 0 : 1);
            obj[AttributeName.COLOR_R] = (int)this.headColor.r;
            obj[AttributeName.COLOR_G] = (int)this.headColor.g;
            obj[AttributeName.COLOR_B] = (int)this.headColor.b;
            this.PackDetialData(obj);
        }

        /// <summary>
        /// Shoes are saved from the left leg, since both legs share the id. Nothing about position
        /// is written when mapId is 0.
        /// </summary>
        protected virtual void PackDetialData(JSONObject obj)
        {
            obj[AttributeName.HAIR_ID] = this.frontHair.hairId;
            obj[AttributeName.TOPS_ICON_ID] = this.body.topsIconId;
            obj[AttributeName.PANTS_ID] = this.body.pantsId;
            obj[AttributeName.SHOES_ID] = this.leftLeg.shoesId;
            obj[AttributeName.HAIR_COLOR_R] = (int)this.frontHair.color.r;
            obj[AttributeName.HAIR_COLOR_G] = (int)this.frontHair.color.g;
            obj[AttributeName.HAIR_COLOR_B] = (int)this.frontHair.color.b;
            if (this.archiveData.mapId != 0)
            {
                // When the character's map is on screen (the current scene map, or the elevator,
                // cable car or estate car map while that vehicle exists in the scene), the live
                // position is saved. Otherwise the archived coordinates and place fields are kept
                // unchanged.
                if (this.archiveData.mapId == Singleton<Scene>.Instance.GetMapId() || (this.archiveData.mapId == GameConst.MAP_ELEVATOR && Singleton<Scene>.Instance.isElevatorExist) || (this.archiveData.mapId == GameConst.MAP_CABLE_CAR && Singleton<Scene>.Instance.isCableCarExist) || (this.archiveData.mapId == GameConst.MAP_ESTATE_CAR && Singleton<Scene>.Instance.isEstateCarExist))
                {
                    // "F5" with InvariantCulture always writes five decimals with a dot separator,
                    // whatever the device locale.
                    obj[AttributeName.MAP_X] = base.transform.position.x.ToString("F5", CultureInfo.InvariantCulture);
                    obj[AttributeName.MAP_Y] = base.transform.position.y.ToString("F5", CultureInfo.InvariantCulture);
                }
                else
                {
                    obj[AttributeName.MAP_X] = this.archiveData.mapX.ToString("F5", CultureInfo.InvariantCulture);
                    obj[AttributeName.MAP_Y] = this.archiveData.mapY.ToString("F5", CultureInfo.InvariantCulture);
                    obj[AttributeName.RESET_PLACE] = ((!this.archiveData.resetPlace) ? 0 : 1);
                    obj[AttributeName.PLACE_X] = this.archiveData.placeX;
                    obj[AttributeName.PLACE_Y] = this.archiveData.placeY;
                }
            }
        }
    }
}
