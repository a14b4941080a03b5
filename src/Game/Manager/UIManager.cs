using Game.Const;
using Game.Core;
using Game.Main.View;
using UnityEngine;

namespace Game.Manager
{
    /// <summary>
    /// 界面管理：界面的父容器跟随摄像机
    /// Keeps the views: their parent follows the camera (100 pixels a unit)
    /// </summary>
    public class UIManager : Singleton<UIManager>
    {
        public Transform uiLayer;

        public UIManager()
        {
            GameObject go = new GameObject("UILayer");
            go.layer = LayerConst.UI;
            go.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            this.uiLayer = go.transform;
            // Because worldPositionStays is false, the position and scale set below are relative
            // to the camera.
            this.uiLayer.SetParent(Singleton<CameraManager>.Instance.cameraTrans, false);
            this.uiLayer.localPosition = new Vector3(0, 0, 10);
            // A scale of 0.01 turns 100 canvas pixels into one world unit, and a z of 10 keeps the
            // layer 10 units in front of the camera.
            this.uiLayer.localScale = new Vector3(0.01f, 0.01f, 1);
        }

        //打开的界面放在最上层/An opened view goes on top
        public void AddView(BaseView view)
        {
            view.transform.SetAsLastSibling();
        }

        public void CloseView(BaseView view)
        {
        }

        public void RemoveView(BaseView view)
        {
        }
    }
}
