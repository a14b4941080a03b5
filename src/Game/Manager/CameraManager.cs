/*
 * Creates an orthographic main camera at z -10 when constructed and moves it along x only, then
 * fires game.camera_pos_change with where x lies between minX and maxX, as a fraction.
 */
using Game.Core;
using UnityEngine;

namespace Game.Manager
{
    /// <summary>
    /// 主摄像机，位置改变时派发game.camera_pos_change
    /// The main camera; fires game.camera_pos_change when it moves
    /// </summary>
    public class CameraManager : Singleton<CameraManager>
    {
        public const float SIZE = 3.6f;

        public Camera mainCamera;
        public Transform cameraTrans;
        public float minX;                      //镜头左右能到的范围（场景设），位置按它换算成百分比
        public float maxX;

        public CameraManager()
        {
            GameObject go = new GameObject("Main Camera");
            this.mainCamera = go.AddComponent<Camera>();
            this.mainCamera.orthographic = true;
            this.mainCamera.orthographicSize = SIZE;
            this.cameraTrans = go.transform;
            this.cameraTrans.position = new Vector3(0, 0, -10);
        }

        public void SetPositionX(float x)
        {
            Vector3 pos = this.cameraTrans.position;
            this.cameraTrans.position = new Vector3(x, pos.y, pos.z);
            // For example, minX 0, maxX 10 and x 2.5 send 0.25. An x outside the range gives a
            // value below 0 or above 1, and when maxX is not above minX, 0 is sent so there is no
            // division by zero.
            Fire(new BaseEvent("game.camera_pos_change", this.maxX > this.minX ? (x - this.minX) / (this.maxX - this.minX) : 0f));
        }
    }
}
