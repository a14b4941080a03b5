using System.IO;
using Game.Const;
using Game.Core;
using Game.Main.Model;
using Game.Main.View;
using UnityEngine;

namespace Game.Main.Controller
{
    /// <summary>
    /// 画面切换：加载配置和存档，在加载界面后面换画面
    /// Changes the screens: loads the config and the archive, and swaps the screens behind the loading view
    /// </summary>
    public class SceneController
    {
        private const float LOADING_APPEAR_SPEED = 3f;

        private LoadingView loadingView;
        private BaseView curView;
        private SceneType nextScene;
        private bool isChanging;
        private int curPlace;                       //打开的场景，0是没有/The open place, 0 for none
        private PurchaseView purchaseView;
        private ValidationView validationView;
        private MessageView messageView;
        private PromoView promoView;
        private MainTestView mainTestView;

        public SceneController()
        {
            SceneModel model = Singleton<SceneModel>.Instance;
            model.ParseItemConfig(new MemoryStream(Resources.Load<TextAsset>(PathConst.CONFIG + "item").bytes));
            model.ParseComposeConfig(new MemoryStream(Resources.Load<TextAsset>(PathConst.CONFIG + "compose").bytes));
            model.LoadArchiveData();
            Game.Component.GlobalEventSystem.Bind("game.save_data_failed", (evt) => this.OCMessageView(true));
            Game.Component.GlobalEventSystem.Bind("game.change_scene_by_elevator", OnChangeSceneByElevator);
            Game.Component.GlobalEventSystem.Bind("game.change_scene_by_estate_car", OnChangeSceneByEstateCar);

            this.CreateLoadingView();
            this.OpenScene(SceneType.MAIN_VIEW);
            this.loadingView.CloseView();
        }

        /// <summary>
        /// 加载界面出现后再换画面
        /// The screen is swapped once the loading view covers it
        /// </summary>
        public void ChangeScene(SceneType type)
        {
            if (this.isChanging)
            {
                return;
            }
            this.isChanging = true;
            this.nextScene = type;
            if (this.loadingView == null)
            {
                this.CreateLoadingView();
            }
            this.loadingView.IsAppear(true, LOADING_APPEAR_SPEED);
        }

        public void ClearArchive()
        {
            Singleton<SceneModel>.Instance.ResetArchiveData();
        }

        //第二个参数是界面开关的动画，这里没有/The second flag asks for an opening or closing animation: none here
        public void OCPurchaseView(bool open, bool isAnim)
        {
            this.purchaseView = (PurchaseView)this.OCView(this.purchaseView, open ? new PurchaseView(this) : null);
        }

        //年龄验证，通过后购买(1)或恢复购买(2)/The age check before buying (1) or restoring (2)
        public void OCValidationView(bool open, bool isAnim, int type)
        {
            this.validationView = (ValidationView)this.OCView(this.validationView, open ? new ValidationView(this, type) : null);
        }

        public void OCMessageView(bool open)
        {
            this.messageView = (MessageView)this.OCView(this.messageView, open ? new MessageView(this) : null);
        }

        public void OCPromoView(bool open, bool isAnim)
        {
            this.promoView = (PromoView)this.OCView(this.promoView, open ? new PromoView(this) : null);
        }

        //关掉旧的界面，打开新的(关上后不能再打开，所以每次新建)/Closes the old view and opens the new one (a closed view can't reopen, so each opening makes one)
        private BaseView OCView(BaseView oldView, BaseView newView)
        {
            if (oldView != null)
            {
                oldView.Destroy();
            }
            if (newView != null)
            {
                newView.Open();
            }
            return newView;
        }

        public void DestroyLoadingView()
        {
            if (this.loadingView != null)
            {
                this.loadingView.Destroy();
                this.loadingView = null;
            }
        }

        private void CreateLoadingView()
        {
            this.loadingView = new LoadingView(this);
            this.loadingView.Bind("game.loading_view_appear", OnLoadingViewAppear);
            this.loadingView.Open();
        }

        private void OnLoadingViewAppear(BaseEvent evt)
        {
            this.OpenScene(this.nextScene);
            this.loadingView.transform.SetAsLastSibling();
            this.loadingView.CloseView();
            this.isChanging = false;
        }

        //电梯、房车去别的场景：离开时保存（里面的东西存在101、102下），新场景里它们跟着车到/The elevator or the estate car goes to another place: the place left is saved (what rides in it under 101, 102) and it all arrives in the new one
        private void OnChangeSceneByElevator(BaseEvent evt)
        {
            Singleton<SceneModel>.Instance.isElevatorTransfer = true;
            this.ChangeScene(SceneType.SCENE_1 + ((int)evt.Parameters - 1));
        }

        private void OnChangeSceneByEstateCar(BaseEvent evt)
        {
            Singleton<SceneModel>.Instance.isEstateCarTransfer = true;
            this.ChangeScene(SceneType.SCENE_1 + ((int)evt.Parameters - 1));
        }

        //返回键：从场景回到地图/The back key: from a place back to the map
        public void Back()
        {
            if (this.curPlace != 0)
            {
                this.ChangeScene(SceneType.MAP_VIEW);
            }
        }

        //保存打开的场景/Saves the open place
        public void SavePlace()
        {
            if (this.curPlace != 0)
            {
                Singleton<Scene>.Instance.Save();
            }
        }

        private void OpenScene(SceneType type)
        {
            if (this.curView != null)
            {
                this.curView.Destroy();
                this.curView = null;
            }
            if (this.curPlace != 0)
            {
                this.SavePlace();
                Singleton<Scene>.Instance.Close();
                this.curPlace = 0;
            }
            switch (type)
            {
                case SceneType.MAIN_VIEW:
                    this.curView = new MainView(this);
                    break;
                case SceneType.MAP_VIEW:
                    this.curView = new MapView(this);
                    break;
                default:
                    this.curPlace = type - SceneType.SCENE_1 + 1;
                    Singleton<Scene>.Instance.Open(this.curPlace);
                    break;
            }
            if (this.curView != null)
            {
                this.curView.Open();
            }
            //开发版在标题上打开测试菜单/A development build opens the test menu over the title
            this.mainTestView = (MainTestView)this.OCView(this.mainTestView, type == SceneType.MAIN_VIEW && Debug.isDebugBuild ? new MainTestView(this) : null);
        }
    }
}
