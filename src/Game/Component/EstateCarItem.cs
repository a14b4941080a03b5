/*
 * Drives the estate car along x at a fixed speed between its current x and a per-scene target,
 * closing its container child and spinning its tyres for the trip and reopening the container on
 * arrival. StartMove blocks input, may start the drive, and arms a countdown; when it runs out, a
 * scene-change event fires with the chosen scene id.
 */
using System.Globalization;
using UnityEngine;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using Game.Manager;
using SimpleJSON;
using Game.XH;
using Game.Const;

namespace Game.Component {
    public class EstateCarItem : BaseItem {
        private const float SPEED = 2f;

        /// <summary>
        /// Forward targets: index 1 for scene 2, index 0 for every other scene.
        /// </summary>
        private float[] moveDists = new float[] {62, 0, 0, 0};

        private float moveSpeed;
        
        /// <summary>
        /// Map id captured at ResetState; the values 1 and 2 decide how the car moves.
        /// </summary>
        private int curSceneId;
        
        private bool isPlayAnim;
        private float curMoveX;
        private float startMoveX;
        private float targetMoveX;

        /// <summary>
        /// Position at ResetState; PackData saves these instead of the live position, so a car that
        /// drove away is stored where it started.
        /// </summary>
        private float originalX;
        private float originalY;
        /// <summary>
        /// >0的时候开始倒计时2秒，免得在托车上动画不等车门开启就触发下个场景的初始化
        /// </summary>
        private float waitChangeSceneTimer;
        private int changeSceneId;
        private EstateCarContainerItem container;

        public override void Init(ItemArchiveData data) {
            base.Init(data);
            saveChildNodesData = false;
        }

        public override void ResetState()
        {
            base.ResetState();
            originalX = transform.position.x;
            originalY = transform.position.y;
            curSceneId = Singleton<Scene>.Instance.GetMapId();
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if(isPlayAnim) {
                // Position is applied before the target check, so the final x can pass the target
                // by up to one frame's step.
                curMoveX += Time.deltaTime * moveSpeed;
                transform.SetX(curMoveX);
                if(moveSpeed > 0) {
                    if(curMoveX >= targetMoveX) {
                        isPlayAnim = false;
                    }
                } else {
                    if(curMoveX <= targetMoveX) {
                        isPlayAnim = false;
                    }
                }
                // On arrival the container stops spinning and gets its colliders back.
                if(!isPlayAnim) {
                    if(container != null) {
                        container.IsMove(false);
                        container.SetState(EstateCarContainerItem.State.Open);
                    }
                    StopDragSound();
                }
            }
            if(waitChangeSceneTimer > 0) {
                // Halving deltaTime makes the countdown last twice its value: 1.0 takes 2 seconds,
                // and 0.2 takes 0.4.
                waitChangeSceneTimer-=Time.deltaTime / 2;
                if(waitChangeSceneTimer <= 0) {
                    GlobalEventSystem.Fire(new BaseEvent("game.change_scene_by_estate_car", changeSceneId));
                }
            }
        }

        protected override void SetChildItemLayer(BaseItem item, int layer, int mapId) {
            base.SetChildItemLayer(item, layer, GameConst.MAP_ESTATE_CAR);
        }

        /// <summary>
        /// Ignored while a move is running.
        /// </summary>
        public void PlayMoveAnim(bool isMoveBack)
        {
            if(isPlayAnim) {
                return;
            }
            if(isMoveBack) {
                // Moving back snaps the car to x = 0 and drives it to where it was, except in
                // scene 1.
                if(curSceneId == 1) {
                    return;
                }
                startMoveX = 0;
                targetMoveX = transform.position.x;
                transform.SetX(startMoveX);
                
            } else {
                // For example, from x = 5 in scene 1 the target is 62 and the speed +2, so the
                // trip takes 28.5 seconds.
                startMoveX = transform.position.x;

                if(curSceneId == 2) {
                    targetMoveX = moveDists[1];
                } else {
                    targetMoveX = moveDists[0];
                }
            }
            
            curMoveX = startMoveX;
            if(startMoveX > targetMoveX) {
                moveSpeed = -SPEED;
            } else {
                moveSpeed = SPEED;
            }
            
            isPlayAnim = true;

            // Only the first container child is closed; if none is found, the field keeps any
            // earlier container.
            var count = childItems.Count;
            for(int i = 0; i < count; i++) {
                var childItem = childItems[i];
                if(childItem != null && childItem.itemData.scriptType == ItemScriptTypeConst.ESTATE_CAR_CONTAINER) {
                    container = (EstateCarContainerItem)childItem;
                    container.SetState(EstateCarContainerItem.State.Close);
                    container.IsMove(true);
                    break;
                }
            }
            PlayDragSound();
        }

        public void StartMove(int sceneId)
        {
            if(isPlayAnim) {
                return;
            }
            GlobalEventSystem.Fire(new BaseEvent("game.can_touch_ui", false));
            GlobalEventSystem.Fire(new BaseEvent("game.can_touch_scene", false));

            // In scene 1 the car drives off and the event comes after 2 seconds; elsewhere it
            // fires after 0.4 seconds without driving.
            if(curSceneId == 1) {
                PlayMoveAnim(false);
                waitChangeSceneTimer = 1.0f;
            } else {
                waitChangeSceneTimer = 0.2f;
            }
            // Set after the timer is armed, which works because the countdown only fires in a
            // later LateUpdate.
            changeSceneId = sceneId;
        }

        public override void PackData(JSONObject obj)
        {
            base.PackData(obj);
            // F5 with invariant culture gives, for example, "3.25000" regardless of locale.
            obj[AttributeName.X] = originalX.ToString("F5", CultureInfo.InvariantCulture);
            obj[AttributeName.Y] = originalY.ToString("F5", CultureInfo.InvariantCulture);
        }
    }
}
