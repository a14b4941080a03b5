using System;
using Game.Core;
using Game.Core.Loader;
using Game.Main.Event;
using Game.Manager;
using UnityEngine;

namespace Game.Main.View
{
    /// <summary>
    /// UI界面的基类，所有的UI界面都应该继承此类
    /// The base class of all UI,The all UI should inheriting this class
    /// </summary>
    public class BaseView : EventObject
    {
        public GameObject prefab;//界面的预设体,界面加载完成后才会存在/The prefab of view,view existing after load prefab
        public Transform transform;//界面的transform属性，方便获取子集/The transform component of view,by the component can find children
        public bool isHideScene;//当界面打开时，是否隐藏场景/When the view open,will it hide the scene

        protected Transform parent;//界面的父容器，通常第一级都传UIManager中对应的transform/The father container of View,usually the first level transmitting the corresponding transorm in UIManager 
        protected string prefabPath;//ui的路径/The path of view
        protected string viewName;//ui的名称/The name of view
        protected bool isLoad;//是否加载过/Whether has loaded
        protected bool isInitComplete;//模块是否初始化完成/The modular init is complete

        /// <summary>
        /// 默认的构造器，parent为UIManager预设的transform
        /// The default constructor,the parent is the  transorm that UIManager have default prset
        /// </summary>
        /// <param name="prefabPath">The prefab path ui's path</param>
        public BaseView(string prefabPath) : this(prefabPath, Singleton<UIManager>.Instance.uiLayer) { }
        /// <summary>
        /// 自定义的构造器
        /// The custom constructor,the parent is a transorm that control set
        /// </summary>
        /// <param name="prefabPath">Prefab path. ui's path</param>
        /// <param name="parent">Parent. ui's parent</param>
        public BaseView(string prefabPath, Transform parent)
        {
            this.prefabPath = prefabPath;
            this.parent = parent;
        }

        /// <summary>
        /// 界面打开的接口，在此接口中先检索是否已经加载过预设
        /// The view open interface,In this interface, it first checks whether it has been loaded.
        /// </summary>
        public virtual void Open()
        {
            // Open only starts a load while no instance exists and none has been started. Calling
            // it again while the load is pending does nothing.
            if (this.prefab == null)
            {
                if (!isLoad)
                {
                    // The flag is set before Load, so a second Open during an asynchronous load
                    // cannot create another loader.
                    isLoad = true;
                    this.Load();
                }
            }
            else
            {
                // The instance is already loaded, so it is just reactivated and VIEW_OPEN fires
                // again. OnLoaded does not run a second time.
                this.ActiveView();
                Fire(new BaseEvent(ViewEvent.VIEW_OPEN));
            }
        }

        /// <summary>
        /// 关闭界面的接口，如果destory为true，则会将当前的预设释放
        ///  Close the view interface, if the destory is set to true, the current prefab will be released
        /// </summary>
        /// <param name="isDestroy">If set to <c>true</c> is destroy.whether preempt memory space</param>
        public virtual void Close(bool isDestroy = false)
        {
            // A destroying close goes ahead even when the view is hidden. A plain close only acts
            // on a view that is currently active.
            if (this.IsOpen || isDestroy)
            {
                if (isDestroy)
                {
                    // The view is removed from UIManager before its instance is destroyed and the
                    // prefab reference is cleared.
                    UIManager.Instance.RemoveView(this);
                    GameObject.Destroy(this.prefab);           
                    this.prefab = null;
                    AssetBundleManager.Instance.UnloadUnusedAssets(false);
                }
                else
                {
                    this.prefab.SetActive(false);
                }
                // UIManager is told about the close for both hiding and destroying.
                UIManager.Instance.CloseView(this);
            }
        }

        /// <summary>
        /// The view destroy,Release resources of object.
        /// 界面的destroy，释放对象的资源
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            this.Close(true);
        }

        /// <summary>
        /// 加载界面资源
        /// </summary>
        public virtual void Load()
        {
            // viewName is passed to the loader and later used as the instance name, so subclasses
            // set it in their constructor before Open.
            ResourceLoader loader = new ResourceLoader(prefabPath, viewName);
            loader.Bind(LoadEvent.LOAD_COMPLETE, new EventObjectHandler(this.OnLoadComplete));
            loader.Load();
        }

        /// <summary>
        /// 当资源加载完成后，会创建实例化的prefab，之后激活界面，通过界面管理器把界面缓存下来，触发OnLoaded，初始化完成标识为true
        /// After the resource is loaded, an instantiated prefab will be created, and then the interface will be activated and cached by the interface manager, OnLoaded will be triggered and the initialization will be set to complete
        /// </summary>
        /// <param name="evt">Evt.Loading and event object</param>
        private void OnLoadComplete(BaseEvent evt)
        {
            ResourceLoader loader = (ResourceLoader)evt.sender;
            // With no parent the resource is never instantiated. prefab stays null while isLoad
            // stays true, so later Open calls do nothing.
            if (this.parent != null)
            {
                this.prefab = (GameObject)GameObject.Instantiate(loader.resource);
                this.transform = this.prefab.transform;
                // Passing false keeps the prefab's local layout relative to the new parent instead
                // of its world position.
                this.transform.SetParent(this.parent, false);
                this.transform.name = viewName;
                this.ActiveView();

                // OnLoaded runs after ActiveView, so subclasses get an active instance with
                // transform set. isInitComplete turns true only once OnLoaded returns.
                this.OnLoaded();
                this.isInitComplete = true;
                //打开界面后触发事件/Event trigger after open interface  
                this.Fire(new BaseEvent(ViewEvent.VIEW_OPEN));
            }
            // The loader is released whether or not the instance was created.
            loader.Destroy();
        }

        /// <summary>
        /// 激活界面
        /// </summary>
        protected virtual void ActiveView()
        {
            this.prefab.SetActive(true);
            UIManager.Instance.AddView(this);
        }

        /// <summary>
        /// 判断界面是否是激活（逻辑激活不代表真正的资源激活和加载完成）
        /// It is judged whether the interface is active (logically activating not representing real resource activation and loading completion)
        /// </summary>
        public bool IsOpen
        {
            get
            {
                // Close(false) relies on this, so a view that is not loaded or already hidden is
                // not closed again.
                return this.prefab != null && this.prefab.activeSelf;
            }
        }

        /// <summary>
        /// 判断界面是否加载完成
        /// It is judged that the interface is loaded
        /// </summary>
        public bool IsInitComplete
        {
            get
            {
                // This becomes false after a destroy because prefab is cleared, even though
                // isInitComplete itself stays true.
                return this.prefab != null && this.isInitComplete;
            }
        }

        protected virtual void OnLoaded() { }

        /// <summary>
        /// 找到界面中的某个子物体（只能找到自己的直属孩子）
        /// </summary>
        /// <returns>界面中的控件，用于赋值.The child in ui view.</returns>
        /// <param name="name">Control name and child name.</param>
        public Transform GetChild(string name)
        {
            try
            {
                // Before loading, transform is null. The exception is caught, so null is returned.
                return this.transform.Find(name);
            }
            catch (Exception e)
            {
                Trace.Log(e.Message);
                return null;
            }
        }
    }
}
