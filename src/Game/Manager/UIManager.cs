using System.Collections.Generic;
using Game.Core;
using Game.Main.View;
using UnityEngine;

namespace Game.Manager
{
    /// <summary>
    /// 界面管理：界面的父容器跟随摄像机，记录打开的界面
    /// Keeps the views: their parent follows the camera (100 pixels a unit), and the open views are listed
    /// </summary>
    public class UIManager : Singleton<UIManager>
    {
        public Transform uiLayer;

        private List<BaseView> views = new List<BaseView>();

        public UIManager()
        {
            GameObject go = new GameObject("UILayer");
            go.layer = 5;
            go.AddComponent<Canvas>();
            this.uiLayer = go.transform;
            this.uiLayer.SetParent(Singleton<CameraManager>.Instance.cameraTrans, false);
            this.uiLayer.localPosition = new Vector3(0, 0, 10);
            this.uiLayer.localScale = new Vector3(0.01f, 0.01f, 1);
        }

        //打开的界面放在最上层/An opened view goes on top
        public void AddView(BaseView view)
        {
            if (!this.views.Contains(view))
            {
                this.views.Add(view);
            }
            view.transform.SetAsLastSibling();
        }

        public void CloseView(BaseView view)
        {
            this.views.Remove(view);
        }

        public void RemoveView(BaseView view)
        {
            this.views.Remove(view);
        }
    }
}
