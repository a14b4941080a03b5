/*
 * A face-editing machine. Six buttons cycle eye, nose, brow, mouth, feature and skin colour on a
 * preview head, whose sprites are copied from the shared character resource. A confirm button
 * applies the preview to a character lying on the machine's first child item. Confirm runs a
 * three-phase animation from LateUpdate: a mask slides right over one second and shows an
 * explosion effect, stays for 1.5 seconds while the character's face and colour are replaced, and
 * then slides back over one second. Button presses are ignored until the animation is back at
 * Static. The ids and colour index are saved and restored through the archive data.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using Game.XH;
using Game.Main.View;
using Game.Main.Model;
using Game.Manager;
using Game.Core;
using Game.Const;
using Game.Component;

namespace Game.Component
{
    public class FaceLiftMachineItem : BaseItem
    {
        /// <summary>
        /// Static is the idle phase. The other three run in order on confirm and lead back to
        /// Static.
        /// </summary>
        public enum Anim
        {
            Static,
            MoveRight,
            StayRight,
            MoveLeft
        }

        private int eyeId;
        private int noseId;
        private int browId;
        private int mouthId;
        private int featureId;
        private int colorIndex;

        /// <summary>
        /// Local x of the mask at rest and when it has slid fully across.
        /// </summary>
        private float ORIGINAL_X = 0.6f;
        private float TARGET_X = 3f;
        /// <summary>
        /// Each id cycles from 1 up to its maximum and wraps back to 1. An id with no matching
        /// child in the character resource clears that part's sprite.
        /// </summary>
        private int MAX_EYE_ID = 10;
        private int MAX_NOSE_ID = 6;
        private int MAX_BROW_ID = 16;
        private int MAX_MOUTH_ID = 13;
        private int MAX_FEATURE_ID = 11;
        /// <summary>
        /// Skin palette indexed by colorIndex. The first and third entries are equal, so InitColor
        /// maps that colour to index 0.
        /// </summary>
        private Color32[] colors = new Color32[]
        {
            new Color32(237, 178, 160, 255),
            new Color32(255, 222, 194, 255),
            new Color32(237, 178, 160, 255),
            new Color32(161, 114, 84, 255),
            new Color32(168, 100, 77, 255)
        };

        private Anim anim;
        private float animTimer;

        private Transform head;
        private Transform face;
        private Transform mask;
        private List<Transform> btns;
        /// <summary>
        /// The character found on confirm. Its face and colour are replaced during the StayRight
        /// phase.
        /// </summary>
        private CharacterItem selectCharacter;

        public FaceLiftMachineItem() : base()
        {
        }

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
            Transform btnsTran = this.model.transform.Find("Btns");
            btnsTran.SetLocalZ(-0.00001f);
            this.btns = new List<Transform>();
            // Every button child is moved to the check-area layer, and children from index 3
            // upward get a small negative z offset.
            int length = btnsTran.childCount;
            for (int i = 0; i < length; i++)
            {
                Transform trans = btnsTran.GetChild(i);
                // TouchDown's raycast only looks at ITEM_CHECK_AREA, so a button can only be hit
                // once it is on that layer.
                trans.gameObject.layer = LayerConst.ITEM_CHECK_AREA;
                if (i > 2)
                {
                    trans.SetLocalZ(-0.00001f);
                }
                this.btns.Add(trans);
            }
            this.head = this.model.transform.Find("Head");
            this.head.SetLocalZ(-0.00002f);
            this.face = this.head.Find("Face");
            this.face.SetLocalZ(-0.00003f);
            Transform feature = this.face.Find("Feature");
            feature.SetLocalZ(0.00001f);
            Transform body = this.model.transform.Find("Body");
            body.SetLocalZ(-0.00001f);
            Transform hair = this.model.transform.Find("Hair");
            hair.SetLocalZ(-0.00005f);
            Transform hairBack = this.model.transform.Find("HairBack");
            hairBack.SetLocalZ(-0.00001f);
            Transform displayer = this.model.transform.Find("Displayer");
            displayer.SetLocalZ(-0.00005f);
            this.mask = this.model.transform.Find("Mask");
            this.mask.SetLocalZ(0.00002f);
            // Applies the saved ids straight away, so the preview matches the archive before any
            // button is pressed.
            this.InitFace(data.eyeId, data.noseId, data.browId, data.mouthId, data.featureId);
            // The colour index is read from data.state, the same key PackData writes it to.
            this.colorIndex = data.state;
            this.ResetColor();
        }

        public void InitFace(int eyeId, int noseId, int browId, int mouthId, int featureId)
        {
            this.eyeId = eyeId;
            this.noseId = noseId;
            this.browId = browId;
            this.mouthId = mouthId;
            this.featureId = featureId;
            this.ResetEye();
            this.ResetNose();
            this.ResetBrow();
            this.ResetMouth();
            this.ResetFeature();
        }

        /// <summary>
        /// Finds the palette index by exact colour match, and falls back to 0 if nothing matches.
        /// For example, (161,114,84,255) gives 3, and any colour not in the palette gives 0.
        /// </summary>
        public void InitColor(Color32 color)
        {
            this.colorIndex = 0;
            for (int i = 0; i < this.colors.Length; i++)
            {
                if (color.Equals(this.colors[i]))
                {
                    this.colorIndex = i;
                    break;
                }
            }
            this.ResetColor();
        }

        protected override void LateUpdate()
        {   
            if (this.anim == Anim.Static)
            {
                return;
            }
            // One timer serves every phase and is reset to 0 at each phase change.
            this.animTimer += Time.deltaTime;
            if (this.anim == Anim.MoveRight)
            {
                // The mask moves from x 0.6 to x 3 as the timer goes from 0 to 1. For example, at
                // 0.5 seconds x is 0.6 + 0.5 × 2.4 = 1.8.
                this.mask.SetLocalX(Mathf.Lerp(this.ORIGINAL_X, this.TARGET_X, this.animTimer));
                if (this.animTimer >= 1)
                {
                    this.anim = Anim.StayRight;
                    this.animTimer = 0;
                    AudioManager.Instance.PlaySound(AudioConst.EXPLODE, 0);
                    Vector3 pos = this.selectCharacter.transform.position;
                    // The effect sits 2 units left of the character, at the character's height and
                    // the machine's z.
                    Vector3 efcPos = new Vector3(pos.x - 2.0f, this.selectCharacter.transform.position.y, this.transform.position.z);
                    EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.EXPLODE_1, efcPos, 2.0f);
                    EffectManager.Instance.ShowEffect(PathConst.EFFECT + EffectConst.BLINK_1, efcPos, 3.0f);
                }
            }
            else if (this.anim == Anim.StayRight)
            {
                // The face is replaced only after the mask has covered it for 1.5 seconds.
                if (this.animTimer >= 1.5f)
                {
                    this.anim = Anim.MoveLeft;
                    this.animTimer = 0;
                    if (this.selectCharacter != null)
                    {
                        // The character's InitFace takes brow first: brow, eye, nose, mouth,
                        // feature. This differs from this class's own InitFace order.
                        this.selectCharacter.InitFace(this.browId, this.eyeId, this.noseId, this.mouthId, this.featureId);
                        this.selectCharacter.SetBodyColor(this.colors[this.colorIndex]);
                        // This turns back on the collider that was disabled on confirm. The
                        // character stays without a collider until now.
                        this.selectCharacter.SetColliderEnabled(true);
                        AudioManager.Instance.PlaySound(AudioConst.FACE_LIFT_MACHINE_2, 0);
                    }
                }
            }
            else if (this.anim == Anim.MoveLeft)
            {
                this.mask.SetLocalX(Mathf.Lerp(this.TARGET_X, this.ORIGINAL_X, this.animTimer));
                if (this.animTimer >= 1)
                {
                    this.anim = Anim.Static;
                    this.animTimer = 0;
                }
            }
        }

        public override void TouchDown(TouchEventData touchEventData)
        {
            base.TouchDown(touchEventData);
            // The base TouchDown runs even during the animation. Only the button handling is
            // skipped.
            if (this.anim != Anim.Static)
            {
                return;
            }
            RaycastHit2D hit2D = Physics2D.Raycast(touchEventData.curPos, Vector2.zero, 15, 1 << LayerConst.ITEM_CHECK_AREA);
            // A hit counts only if it lies on a button of this machine: collider, then the Btns
            // node, then this model.
            if (hit2D.collider != null && hit2D.collider.transform.parent.parent == this.model)
            {
                string name = hit2D.collider.transform.name;
                // Each part button moves its id on, redraws that part, shows the button pressed
                // and plays a click sound.
                if (name.Equals("Btn1"))
                {
                    this.NextEye();
                    this.ResetEye();
                    this.SetBtnState(hit2D.collider.transform, true);
                    AudioManager.Instance.PlaySound(AudioConst.BTN_1, 0);
                }
                else if (name.Equals("Btn2"))
                {
                    this.NextNose();
                    this.ResetNose();
                    this.SetBtnState(hit2D.collider.transform, true);
                    AudioManager.Instance.PlaySound(AudioConst.BTN_1, 0);
                }
                else if (name.Equals("Btn3"))
                {
                    this.NextBrow();
                    this.ResetBrow();
                    this.SetBtnState(hit2D.collider.transform, true);
                    AudioManager.Instance.PlaySound(AudioConst.BTN_1, 0);
                }
                else if (name.Equals("Btn4"))
                {
                    this.NextMouth();
                    this.ResetMouth();
                    this.SetBtnState(hit2D.collider.transform, true);
                    AudioManager.Instance.PlaySound(AudioConst.BTN_1, 0);
                }
                else if (name.Equals("Btn5"))
                {
                    this.NextFeature();
                    this.ResetFeature();
                    this.SetBtnState(hit2D.collider.transform, true);
                    AudioManager.Instance.PlaySound(AudioConst.BTN_1, 0);
                }
                else if (name.Equals("Btn6"))
                {
                    this.NextColor();
                    this.ResetColor();
                    this.SetBtnState(hit2D.collider.transform, true);
                    AudioManager.Instance.PlaySound(AudioConst.BTN_1, 0);
                }
                else if (name.Equals("BtnConfirm"))
                {
                    this.SetBtnState(hit2D.collider.transform, true);
                    // Only characters among the children of the first child item are searched for,
                    // and the first one found is used. If there are none, the error sound plays
                    // instead.
                    if (this.childItems.Count > 0)
                    {
                        if (this.childItems[0].childItems.Count > 0)
                        {
                            for (int i = 0; i < this.childItems[0].childItems.Count; i++)
                            {
                                BaseItem item = this.childItems[0].childItems[i];
                                if (item.itemData.scriptType == ItemScriptTypeConst.CHARACTER)
                                {
                                    this.selectCharacter = (CharacterItem)item;
                                    this.selectCharacter.SetColliderEnabled(false);
                                    // The animation is started from here. LateUpdate takes over on
                                    // the next frame, and the return skips the error sound.
                                    this.anim = Anim.MoveRight;
                                    this.animTimer = 0;
                                    AudioManager.Instance.PlaySound(AudioConst.BTN_1, 0);
                                    AudioManager.Instance.PlaySound(AudioConst.FACE_LIFT_MACHINE_1, 0);
                                    return;
                                }
                            }
                        }
                    }
                    AudioManager.Instance.PlaySound(AudioConst.ERROR, 0);
                }
            }
        }

        public override void TouchUp(TouchEventData touchEventData)
        {
            base.TouchUp(touchEventData);
            // Releasing a touch raises every button, not just the one that was pressed.
            for (int i = 0; i < this.btns.Count; i++)
            {
                this.SetBtnState(this.btns[i], false);
            }
        }

        private void SetBtnState(Transform trans, bool isDown)
        {
            trans.Find("Down").SetObjectActive(isDown);
            trans.Find("Up").SetObjectActive(!isDown);
        }

        private void NextEye()
        {
            // Wraps at the top of the range. For example, an eyeId of 10 becomes 11, which is
            // above MAX_EYE_ID, so it is set to 1.
            this.eyeId += 1;
            if (this.eyeId > this.MAX_EYE_ID)
            {
                this.eyeId = 1;
            }
        }

        private void ResetEye()
        {
            // Eye and mouth sprites come from the "Normal" node inside the numbered folder. Nose,
            // brow and feature use the numbered node itself.
            Transform character = Manager.AssetBundleManager.Instance.characterResource.transform;
            ChangeSprite(head.Find("Face/Eye"), character.Find("Model/Body/Head/Face/Eye/" + this.eyeId + "/Normal"));
        }

        private void NextNose()
        {
            this.noseId++;
            if (this.noseId > this.MAX_NOSE_ID)
            {
                this.noseId = 1;
            }
        }

        private void ResetNose()
        {
            Transform character = Manager.AssetBundleManager.Instance.characterResource.transform;
            ChangeSprite(head.Find("Face/Nose"), character.Find("Model/Body/Head/Face/Nose/" + this.noseId));
        }

        private void NextBrow()
        {
            this.browId++;
            if (this.browId > this.MAX_BROW_ID)
            {
                this.browId = 1;
            }
        }

        private void ResetBrow()
        {
            Transform character = Manager.AssetBundleManager.Instance.characterResource.transform;
            ChangeSprite(head.Find("Face/Brow"), character.Find("Model/Body/Head/Face/Brow/" + this.browId));
        }

        private void NextMouth()
        {
            this.mouthId++;
            if (this.mouthId > this.MAX_MOUTH_ID)
            {
                this.mouthId = 1;
            }
        }

        private void ResetMouth()
        {
            Transform character = Manager.AssetBundleManager.Instance.characterResource.transform;
            ChangeSprite(head.Find("Face/Mouth"), character.Find("Model/Body/Head/Face/Mouth/" + this.mouthId + "/Normal"));
        }

        private void NextFeature()
        {
            this.featureId++;
            if (this.featureId > this.MAX_FEATURE_ID)
            {
                this.featureId = 1;
            }
        }

        private void ResetFeature()
        {
            Transform character = Manager.AssetBundleManager.Instance.characterResource.transform;
            ChangeSprite(head.Find("Face/Feature"), character.Find("Model/Body/Head/Face/Feature/" + this.featureId));
        }

        private void NextColor()
        {
            // Unlike the part ids, colours run from 0 and wrap by palette length. With five
            // colours, index 4 goes back to 0.
            this.colorIndex++;
            if (this.colorIndex >= this.colors.Length)
            {
                this.colorIndex = 0;
            }
        }

        private void ResetColor()
        {
            // An index past the palette leaves the head colour unchanged instead of indexing out
            // of range.
            if (this.colorIndex >= this.colors.Length)
            {
                return;
            }
            this.head.Find("Sprite").GetComponent<SpriteRenderer>().color = this.colors[this.colorIndex];
        }

        /// <summary>
        /// These overloads form a chain. The part transform's "Sprite" child renderer is resolved,
        /// then the source transform's renderer, and then the sprite is copied.
        /// </summary>
        protected void ChangeSprite(Transform trans, Transform copy)
        {
            this.ChangeSprite(trans.Find("Sprite").GetComponent<SpriteRenderer>(), copy);
        }

        protected void ChangeSprite(SpriteRenderer spriteRenderer, Transform copy)
        {
            if (copy != null)
            {
                SpriteRenderer copySpriteRenderer = copy.GetComponent<SpriteRenderer>();
                this.ChangeSprite(spriteRenderer, copySpriteRenderer);
            }
            else
            {
                // A missing source node clears the part, so no sprite from an earlier id is left
                // showing.
                spriteRenderer.sprite = null;
            }
        }

        protected void ChangeSprite(SpriteRenderer spriteRenderer, SpriteRenderer copySpriteRenderer)
        {
            if (copySpriteRenderer != null)
            {
                spriteRenderer.sprite = copySpriteRenderer.sprite;
                // The source's local position is copied as well, so the part sits where it sits on
                // the character model.
                spriteRenderer.transform.localPosition = copySpriteRenderer.transform.localPosition;
            }
            else
            {
                spriteRenderer.sprite = null;
            }
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            obj[AttributeName.EYE_ID] = this.eyeId;
            obj[AttributeName.BROW_ID] = this.browId;
            obj[AttributeName.MOUTH_ID] = this.mouthId;
            obj[AttributeName.NOSE_ID] = this.noseId;
            obj[AttributeName.FEATURE_ID] = this.featureId;
            // The colour index is saved under STATE, which Init reads back into colorIndex.
            obj[AttributeName.STATE] = this.colorIndex;
        }
    }
}
