/*
 * Runs a grill that heats whatever sits on it. While at least one child item is attached, the
 * grill is in the Burn state: LateUpdate calls Burn with the frame time on every burnable child,
 * grilling audio plays and smoke is shown. AttachItem and ReleaseAttachItem both end in
 * CheckState, which recomputes the state and, through CalculateSmokeEnabled, which smoke zones
 * hold food. Smoke anchors are the model's children whose names start with "Efc", and their local
 * x positions split the grill into zones. ShowSmokeEffect spawns one pooled effect under each
 * anchor, and UpdateSmokeEfc runs only the effects whose zone is occupied.
 */
using Game.Const;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using Game.XH;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Component
{
    public class GrillItem : BaseItem
    {
        /// <summary>
        /// Normal means no child is attached and Burn means at least one is; only CheckState sets
        /// the state.
        /// </summary>
        public enum State
        {
            Normal,
            Burn,
        }

        public State state;
        /// <summary>
        /// Efc anchor transforms, gathered lazily by ShowSmokeEffect; it stays null until smoke is
        /// first shown, and UpdateFrontDepth checks for that.
        /// </summary>
        private List<Transform> efcTrans;
        /// <summary>
        /// Pooled smoke effects in the same order as efcTrans, so index i here matches index i in
        /// smokeEnableds.
        /// </summary>
        private List<Transform> smokeEfcs = new List<Transform>();
        private List<bool> smokeEnableds;
        /// <summary>
        /// Local x of each Efc anchor in child order; CalculateSmokeEnabled uses these as zone
        /// upper bounds.
        /// </summary>
        private List<float> efcIntervals;

        public override void Init(ItemArchiveData data)
        {
            base.Init(data);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            // Burning is applied only in Burn, and CheckState keeps the state in step with the
            // child list.
            if (state == State.Normal)
            {
                return;
            }
            for (int i = 0; i < childItems.Count; i++)
            {
                if (childItems[i].itemData.canBurn)
                {
                    childItems[i].Burn(Time.deltaTime);
                }
            }
        }

        public override bool AttachItem(BaseItem item, DepthType depthType, AttachType attachType, bool updatePosition)
        {
            // StartBurn and CheckState run whatever base.AttachItem returns, and CheckState sees
            // the child list as the base call left it.
            bool attached = base.AttachItem(item, depthType, attachType, updatePosition);
            if (item.itemData.canBurn)
            {
                item.StartBurn();
            }
            CheckState();
            return attached;
        }

        public override void ReleaseAttachItem(BaseItem item)
        {
            base.ReleaseAttachItem(item);
            CheckState();
        }

        /// <summary>
        /// Smoke flags are recomputed first so ShowSmokeEffect sees current zones. In Burn, each
        /// call asks for grilling audio through GetAudioPlayer(true) and refreshes the effects. In
        /// Normal, the audio player is removed and every spawned effect gets SetEffectLoop false.
        /// </summary>
        public void CheckState()
        {
            bool isBurn = false;
            CalculateSmokeEnabled();
            if (childItems.Count > 0)
            {
                isBurn = true;
            }
            if (isBurn)
            {
                state = State.Burn;
            }
            else
            {
                state = State.Normal;
            }

            if (state == State.Burn)
            {
                AudioManager.Instance.PlayAudio(AudioConst.GRILLING, true, GetAudioPlayer(true));
                ShowSmokeEffect();
            }
            else
            {
                RemoveAudioPlayer();
                HideSmokeEffect();
            }
        }

        /// <summary>
        /// Builds the zone table once, then marks each zone that holds at least one child. A child
        /// takes the first zone, in Efc child order, whose bound is at least its local x, and falls
        /// into the last zone if none matches. Example: bounds [-1, 0, 1] with children at x 0.5
        /// and 3 both mark zone 2, leaving zones 0 and 1 off.
        /// </summary>
        private void CalculateSmokeEnabled()
        {
            if (smokeEnableds == null)
            {
                smokeEnableds = new List<bool>();
                efcIntervals = new List<float>();
                int count = model.childCount;
                for (int i = 0; i < count; i++)
                {
                    Transform item = model.GetChild(i);
                    if (item.name.StartsWith("Efc"))
                    {
                        smokeEnableds.Add(false);
                        efcIntervals.Add(item.localPosition.x);
                    }
                }
            }
            // A model with no Efc children has no zones, so the flags stay empty and
            // UpdateSmokeEfc changes nothing.
            if (smokeEnableds.Count <= 0)
            {
                return;
            }

            // All flags are cleared first so a zone emptied by a release turns off.
            for (int i = 0; i < smokeEnableds.Count; i++)
            {
                smokeEnableds[i] = false;
            }
            for (int i = 0; i < childItems.Count; i++)
            {
                BaseItem item = childItems[i];
                for (int j = 0; j < efcIntervals.Count; j++)
                {
                    if (j == efcIntervals.Count - 1 || item.transform.localPosition.x <= efcIntervals[j])
                    {
                        if (!smokeEnableds[j])
                        {
                            smokeEnableds[j] = true;
                        }
                        break;
                    }
                }
            }
        }

        private void HideSmokeEffect()
        {
            for (int i = 0; i < smokeEfcs.Count; i++)
            {
                SetEffectLoop(smokeEfcs[i], false);
            }
        }

        /// <summary>
        /// After the base depth update, the forward z offset is re-applied to the Efc anchors when
        /// scriptParams is "1". This is skipped until ShowSmokeEffect has built efcTrans.
        /// </summary>
        public override void UpdateFrontDepth()
        {
            base.UpdateFrontDepth();
            //高度调整 在烤架上的烤串 会前移一点点
            if (efcTrans != null && itemData.scriptParams.Equals("1"))
            {
                for (int i = 0; i < efcTrans.Count; i++)
                {
                    XH.XHTransform.SetLocalZ(efcTrans[i], -depthSystem.frontThickness - 0.00019f);
                }
            }
        }

        private void ShowSmokeEffect()
        {
            // Nothing is gathered or spawned when the item data names no effect.
            if (!string.IsNullOrEmpty(itemData.effect))
            {
                // On the first call only, every model child gets its z set: just in front of the
                // front thickness when scriptParams is "1", and barely forward otherwise. The Efc
                // anchors are also recorded here.
                if (efcTrans == null)
                {
                    efcTrans = new List<Transform>();
                    int count = model.childCount;
                    for (int i = 0; i < count; i++)
                    {
                        Transform item = model.GetChild(i);
                        //高度调整 在烤架上的烤串 会前移一点点
                        if (itemData.scriptParams.Equals("1"))
                        {
                            XH.XHTransform.SetLocalZ(item, -depthSystem.frontThickness - 0.00019f);
                        }
                        else
                        {
                            XH.XHTransform.SetLocalZ(item, -0.00001f);
                        }
                        if (item.name.StartsWith("Efc"))
                        {
                            efcTrans.Add(item);
                        }
                    }
                }

                // While the counts differ, one effect is spawned per anchor. Each is parented at
                // the anchor origin with unit scale and left inactive until UpdateSmokeEfc enables
                // its zone.
                if (efcTrans.Count != smokeEfcs.Count)
                {
                    for (int i = 0; i < efcTrans.Count; i++)
                    {
                        Transform efc = GamePoolManager.Instance.Spawn(PathConst.EFFECT + itemData.effect);
                        if (efc != null)
                        {
                            efc.SetParent(efcTrans[i]);
                            efc.localPosition = Vector3.zero;
                            efc.localScale = Vector3.one;
                            XHTransform.SetObjectActive(efc, false);
                            smokeEfcs.Add(efc);
                        }
                    }
                }
                UpdateSmokeEfc();
            }
        }

        /// <summary>
        /// Effects in flagged zones are activated and set looping. The others only get
        /// SetEffectLoop false and are not deactivated here.
        /// </summary>
        private void UpdateSmokeEfc()
        {
            for (int i = 0; i < smokeEfcs.Count; i++)
            {
                if (smokeEnableds != null && smokeEnableds.Count > 0)
                {
                    if (smokeEnableds[i])
                    {
                        XHTransform.SetObjectActive(smokeEfcs[i], true);
                        SetEffectLoop(smokeEfcs[i], true);
                    }
                    else
                    {
                        SetEffectLoop(smokeEfcs[i], false);
                    }
                }
            }
        }
    }
}
