/*
 * Scissors that snip open and closed while dragged. If they stay over a Head trigger for more than
 * 0.6 s, the owner's hair becomes a random different id from the range in scriptParams, and a
 * sound and two effects play. After a cut, or on trigger exit or touch up, the target is dropped
 * and the timer resets.
 */
using Game.Core;
using Game.Manager;
using UnityEngine;
using Game.Const;
using Game.XH;
using Game.Main.Model;

namespace Game.Component
{
    public class ScissorItem:BaseItem
    {

        private GameObject targetObject;
        private BaseItem targetItem;
        private float stayTime;
        private int minHairId,maxHairId;

        private bool playAnim;
        private float animTimer;
        private Transform leftScissor, rightScissor;

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);

            string[] strs = itemData.scriptParams.Split(',');
            // scriptParams must be "min,max" integers; int.Parse throws on anything else.
            minHairId = int.Parse(strs[0]);
            maxHairId = int.Parse(strs[1]);
            
            leftScissor = model.Find("Left");
            rightScissor = model.Find("Right");
            rightScissor.SetLocalZ(0.00001f);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (targetItem != null)
            {
                stayTime += Time.deltaTime;
                if (stayTime > 0.6f)
                {
                    // The cast assumes every Head trigger belongs to a CharacterItem.
                    int hairId = ((CharacterItem) targetItem).GetHairId();
                    ((CharacterItem) targetItem).SetHair(GetRandomId(hairId));
                    AudioManager.Instance.PlaySound(AudioConst.EXPLODE, 0);
                    EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, targetItem.transform.position + new Vector3(0, 2.8f, -0.0004f), 1);
                    EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, targetItem.transform.position + new Vector3(0, 2.8f, -0.0004f), 3);
                    // Clearing the target means the scissors must leave and enter a head again
                    // before another cut.
                    targetObject = null;
                    targetItem = null;
                }
            }

            if (playAnim)
            {
                animTimer += Time.deltaTime;
                // One cycle lasts 0.4 s, opening from 0 to 20 degrees and closing again. Both
                // animTimer 0.1 and 0.3 give 10 degrees.
                if (animTimer <= 0.2f)
                {
                    SetScissorAngle(20 * (animTimer / 0.2f));
                }else if (animTimer <= 0.4f)
                {
                    SetScissorAngle(20 - 20 * ((animTimer-0.2f) / 0.2f));
                }
                else
                {
                    // The timer resets without setting an angle, so the next frame starts the next
                    // cycle near 0 degrees.
                    animTimer = 0;
                }
            }
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);

            // isDrag is the value left by base.TouchDown, so the blades only animate when the
            // press starts a drag.
            if (isDrag)
            {
                playAnim = true;
                animTimer = 0;
            }
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            targetObject = null;
            targetItem = null;
            stayTime = 0;

            playAnim = false;
            SetScissorAngle(0);

            base.TouchUp(touchEventData);
        }

        private void SetScissorAngle(float angle)
        {
            leftScissor.localEulerAngles = new Vector3(0, 0, -angle);
            rightScissor.localEulerAngles = new Vector3(0, 0, angle);
        }

        private int GetRandomId(int id)
        {
            // The range must hold at least three ids so a different one can always be drawn.
            // Otherwise the warning is logged and hair id 0 is returned.
            if (maxHairId - minHairId < 2)
            {
                Trace.LogWarning("剪刀未配置可剪发型：" + itemData.id);
                return 0;
            }
            else
            {
                // Integer Random.Range excludes its maximum, hence the +1. For example, min=1 and
                // max=3 draw from 1..3.
                int ranId = Random.Range(minHairId, maxHairId + 1);
                while (ranId == id)
                {
                    ranId = Random.Range(minHairId, maxHairId + 1);
                }
                return ranId;
            }
        }

        protected override void OnItemCompTriggerEnter(ColliderData collData)
        {
            base.OnItemCompTriggerEnter(collData);
            // Only the first head entered is tracked until it is cleared.
            if (targetObject==null && collData.trigger.type == ItemComponentTrigger.Type.Head)
            {
                targetObject = collData.coll.gameObject;
                targetItem = collData.trigger.owner;
                stayTime = 0;
            }
        }

        protected override void OnItemCompTriggerExit(ColliderData collData)
        {
            base.OnItemCompTriggerExit(collData);
            // An exit only counts when it comes from the collider being tracked.
            if (targetObject != null && collData.coll.gameObject == targetObject)
            {
                targetObject = null;
                targetItem = null;
                stayTime = 0;
            }
        }

        
    }
}
