/*
 * While the spray is dragged, it scans a box above itself for character faces. Once the same face
 * has stayed under it for one second, the spray makes that character ill, tints its head with the
 * spray's colour, and plays an explosion sound with two effects. The target and its timer reset
 * when the face changes, when no face is found, or when the touch ends. The drag particle effect
 * is also tinted with the spray's colour.
 */
using UnityEngine;
using Game.XH;
using Game.Core;
using Game.Const;
using Game.Main.View;
using Game.Main.Model;
using Game.Manager;
using Game.Component;

namespace Game.Component
{
    public class Face1aSprayItem : BaseItem
    {
        /// <summary>
        /// Collider of the face currently under the spray. It tells when the spray moves onto a
        /// different face.
        /// </summary>
        private Collider2D targetObject;
        private BaseItem targetItem;
        /// <summary>
        /// Seconds the current face has stayed under the spray. The effect fires in the frame this
        /// first reaches 1.
        /// </summary>
        private float stayTime;

        public Face1aSprayItem() : base()
        {
        }

        public override void Init(Main.Model.ItemArchiveData data)
        {
            base.Init(data);
        }

        protected override void LateUpdate()
        {   
            base.LateUpdate();
            if (this.isDrag)
            {
                // A 3 by 0.8 box, offset 1.5 left and 1.17 up from the item. It is cast with a
                // zero direction, so it only tests overlap, and only against the item-component
                // layer.
                RaycastHit2D[] hits = Physics2D.BoxCastAll(this.transform.position + new Vector3(-1.5f, 1.17f), new Vector2(3f, 0.8f), 0f, Vector2.zero, 15, 1 << LayerConst.ITEM_COMPONENT);
                if (hits.Length > 1)
                {
                    // Bubble sort on collider z in ascending order, so that the lowest-z hit is
                    // examined first and wins the break below.
                    for (int i = 0; i < hits.Length - 1; i++)
                    {
                        for (int j = hits.Length - 1; j > i; j--)
                        {
                            if (hits[j - 1].collider.transform.position.z > hits[j].collider.transform.position.z)
                            {
                                RaycastHit2D temp = hits[j];
                                hits[j] = hits[j - 1];
                                hits[j - 1] = temp;
                            }
                        }
                    }
                }
                bool find = false;
                for (int i = 0; i < hits.Length; i++)
                {
                    RaycastHit2D hit2D = hits[i];
                    if (hit2D.collider != null)
                    {
                        ItemComponentTrigger trigger = hit2D.collider.GetComponent<ItemComponentTrigger>();
                        // Only a face trigger whose owner is a CharacterItem or a subclass counts
                        // as a target.
                        if (trigger.type == ItemComponentTrigger.Type.Face && typeof(CharacterItem).IsAssignableFrom(trigger.owner.GetType()))
                        {
                            // Moving onto a different face restarts the one-second count, while
                            // staying on the same face keeps it running.
                            if (this.targetObject == null || this.targetObject != hit2D.collider)
                            {
                                this.targetObject = hit2D.collider;
                                this.targetItem = trigger.owner;
                                this.stayTime = 0;
                            }
                            find = true;
                            break;
                        }
                    }
                }
                // Leaving every face drops the target, so the count starts from zero when a face
                // is found again.
                if (this.targetObject != null && !find)
                {
                    this.targetObject = null;
                    this.targetItem = null;
                    this.stayTime = 0;
                }
            }
            // The stayTime < 1 guard makes the effect fire only once per target. For example, at
            // 60 fps stayTime crosses 1.0 on about the 60th frame, and later frames skip this
            // block.
            if (this.targetItem != null && this.stayTime < 1f)
            {
                this.stayTime += Time.deltaTime;
                if (this.stayTime >= 1)
                {
                    ((CharacterItem)this.targetItem).IsIll(true);
                    ((CharacterItem)this.targetItem).ChangeHeadColor(this.itemData.color);
                    AudioManager.Instance.PlaySound(AudioConst.EXPLODE, 0);
                    EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, this.targetItem.transform.position + new Vector3(0f, 2.6f, -0.001f), 2f);
                    EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, this.targetItem.transform.position + new Vector3(0f, 2.4f, -0.001f), 3f);
                }
            }
        }

        /// <summary>
        /// Every particle system under the drag effect gets a random start colour between the
        /// spray's colour and white.
        /// </summary>
        protected override void PlayDragEffect(float z = -0.0004f)
        {
            base.PlayDragEffect(z);
            if (this.dragEfc != null)
            {
                ParticleSystem[] particleSystems = this.dragEfc.GetComponentsInChildren<ParticleSystem>();
                ParticleSystem.MinMaxGradient color = new ParticleSystem.MinMaxGradient();
                color.colorMin = this.itemData.color;
                color.colorMax = new Color32(255, 255, 255, 255);
                color.mode = ParticleSystemGradientMode.TwoColors;
                for (int i = 0; i < particleSystems.Length; i++)
                {
                    var main = particleSystems[i].main;
                    main.startColor = color;
                }
            }
        }

        /// <summary>
        /// Clearing the target on release cancels any effect still counting toward its one-second
        /// trigger.
        /// </summary>
        public override void TouchUp(TouchEventData touchEventData)
        {
            this.targetObject = null;
            this.targetItem = null;
            this.stayTime = 0;
            base.TouchUp(touchEventData);
        }
    }
}
