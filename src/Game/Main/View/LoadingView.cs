/*
 * Runs a loading screen that fades its whole CanvasGroup in on request. When told to close, it
 * fades the icon out before the screen and then asks the SceneController to destroy it. OnLoaded
 * fetches both CanvasGroups, shows one random icon and starts MainLoop as a coroutine on Client.
 * IsAppear and CloseView only set flags and alpha values, which MainLoop acts on each frame. An
 * alpha set by IsAppear before the prefab has loaded is kept in canvasAlpha and applied in
 * OnLoaded.
 */
using Game.Core;
using Game.Main.Controller;
using Game.Manager;
using UnityEngine;
using System.Collections;

namespace Game.Main.View
{
    public class LoadingView : BaseView 
	{
        SceneController clr;
        GameObject btnStart;

        CanvasGroup canvasGroup;

        Transform iconTrans;
        CanvasGroup iconCanvas;

        float timer;

        bool isAppear;
        bool isClosing;
        float canvasAlpha = 1;
        float iconAlpha = 1;
        float appearSpeed;

        public LoadingView(SceneController clr)
            : base("prefabs/ui/loadingview", Singleton<UIManager>.Instance.uiLayer) 
		{

			viewName = "LoadingView";
			this.clr = clr;
		}

        protected override void OnLoaded()
        {
            this.canvasGroup = this.transform.GetComponent<CanvasGroup>();
            this.canvasGroup.alpha = this.canvasAlpha;

            this.iconTrans = this.GetChild("Icon");
            this.iconCanvas = this.iconTrans.GetComponent<CanvasGroup>();
            this.RandomIcon();

            Client.Instance.StartCoroutine(MainLoop());
        }

        /// <summary>
        /// Activates exactly one randomly chosen child of Icon and deactivates the rest;
        /// Random.Range with ints excludes childCount, so with 3 children the index is 0, 1 or 2.
        /// </summary>
        private void RandomIcon()
        {
            if (this.iconTrans == null)
            {
                return;
            } 
            int childCount = this.iconTrans.childCount;
            int index = Random.Range(0, childCount);
            for (int i = 0; i < childCount; i++)
            {
                if (i == index)
                {
                    this.iconTrans.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    this.iconTrans.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Showing resets the canvas to transparent, and MainLoop fades it in at speed alpha units
        /// per second; hiding sets it opaque at once.
        /// </summary>
        public void IsAppear(bool val, float speed)
        {
            this.isAppear = val;
            if (this.isAppear)
            {
                this.canvasAlpha = 0;
                this.appearSpeed = speed;
                this.RandomIcon();
            }
            else
            {
                this.canvasAlpha = 1;
            }
            if (this.canvasGroup != null)
            {
                this.canvasGroup.alpha = this.canvasAlpha;
            }
        }

        /// <summary>
        /// Runs until the view's transform is gone, waiting for the end of each frame; appearing
        /// takes precedence over closing when both flags are set.
        /// </summary>
        public IEnumerator MainLoop()
        {
            while (this.transform != null)
            {
                if (this.isAppear)
                {
                    this.canvasAlpha += Time.deltaTime * this.appearSpeed;
                    this.canvasGroup.alpha = this.canvasAlpha;
                    if (this.canvasAlpha >= 1)
                    {
                        this.canvasAlpha = 1;
                        this.isAppear = false;
                        // This event fires once per fade-in, because isAppear is cleared on the
                        // same frame.
                        this.Fire(new BaseEvent("game.loading_view_appear"));
                    }
                }
                else if(this.isClosing)
                {
                    // The icon fades at 2 per second, and the canvas only starts once the icon
                    // drops below 0.4. From 1, that takes 0.3 s, and the canvas then needs about
                    // 0.5 s more to reach 0.
                    if (iconAlpha > 0)
                    {
                        iconAlpha -= Time.deltaTime * 2;
                        this.iconCanvas.alpha = this.iconAlpha;
                    }         
                   
                    if (iconAlpha < 0.4f)
                    {
                        this.canvasAlpha -= Time.deltaTime * 2;
                        this.canvasGroup.alpha = this.canvasAlpha;
                        if (this.canvasAlpha <= 0)
                        {
                            clr.DestroyLoadingView();
                        }
                    }
                }
                
                yield return new WaitForEndOfFrame();
            }
        }
		
		public void CloseView ()
		{
			this.isClosing = true;
		}
	}
}
