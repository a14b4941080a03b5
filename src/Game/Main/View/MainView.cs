/*
 * Drives the title screen: once the prefab is loaded it starts an endless per-frame animation loop
 * and a one-shot promo download, both as coroutines on the Client instance, and plays the main
 * music. The loop swings the logo and background icon horizontally in opposite directions, pulses
 * the start button, and pulses the recommend button once the download has enabled it. Pressing
 * start stops the pulse, grows the button to 1.3, then requests MAP_VIEW and shrinks the button to
 * zero. Every coroutine here stops once the view's transform is null.
 */
using System.Collections;
using System.Globalization;
using Game.Const;
using Game.Core;
using Game.Manager;
using Game.Main.Controller;
using Game.Main.Event;
using Game.Main.Model;
using Game.XH;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Main.View
{
    public class MainView : BaseView
    {
        /// <summary>
        /// Horizontal travel range for the logo; the background icon uses the wider ±30 range and
        /// always moves in the opposite direction, so the two slide against each other.
        /// </summary>
        private const float MIN_LOGO_X = -20;
        private const float MAX_LOGO_X = 20;

        private const float MIN_BG_ICON_X = -30;
        private const float MAX_BG_ICON_X = 30;

        /// <summary>
        /// At rest the start button pulses between 0.9 and 1.1; when pressed it grows from its
        /// current scale to 1.3 before the scene change.
        /// </summary>
        private const float BTN_START_MIN_VAL = 0.9f;
        private const float BTN_START_MAX_VAL = 1.1f;
        private const float BTN_START_TARGET_VAL = 1.3f;

        private SceneController clr;

        private Transform mask;

        private Transform logo;
        /// <summary>
        /// Lerp progress from 0 to 1 for the current logo sweep. Starting at 0.5 with
        /// isLogoMoveLeft false gives Lerp(20, -20, 0.5) = 0, so both the logo and the icon begin
        /// centred at x 0.
        /// </summary>
        private float logoAnimTimer = 0.5f;
        private bool isLogoMoveLeft = false;

        private Transform bgIcon;

        private GameObject btnStart;
        /// <summary>
        /// Starts at 0.5 so the first pulse begins at scale 1.0: Lerp(0.9, 1.1, 0.5) = 1.0.
        /// </summary>
        private float startAnimTimer = 0.5f;
        private bool isStartAnimPlaying = true;
        private bool isStartAnimZoomOut = false;

        /// <summary>
        /// Recommend button state stays idle until the promo download succeeds and sets
        /// isBtnRecommendShow; its timer and direction flag mirror the start button's pulse, but
        /// between 1 and 1.1.
        /// </summary>
        private bool isBtnRecommendShow = false;
        private float btnRecomendAnimTimer = 0;
        private bool isBtnRecommendAppear = false;
        private Transform btnRecommend;
        private Image recomendImage;
        private string recommendUrl;

        public MainView(SceneController clr) : base("prefabs/ui/mainview", Singleton<UIManager>.Instance.uiLayer)
        {
            viewName = "MainView";
            this.clr = clr;
        }

        protected override void OnLoaded()
        {
            mask = GetChild("Mask");

            logo = GetChild("Logo");
            bgIcon = GetChild("BGIcon");

            btnStart = GetChild("BtnStart").gameObject;
            UIEventSystem.Get(btnStart).AddEventListener(EventTriggerType.PointerDown, OnBtnStartDown);

            btnRecommend = GetChild("BtnRecommend");
            UIEventSystem.Get(btnRecommend.gameObject).AddEventListener(
                EventTriggerType.PointerDown,
                OnBtnRecommendClick
            );

            // Both coroutines run on Client.Instance, and each ends through its own check that
            // transform is non-null.
            Client.Instance.StartCoroutine(MainLoop());
            Client.Instance.StartCoroutine(DownLoadPromo());

            Singleton<AudioManager>.Instance.PlayMusic(AudioConst.MAIN_VIEW);
        }

        /// <summary>
        /// Fetches a JSON config, then the promo text and icon it points to. Only when all three
        /// requests succeed and the view still exists does it store the text in SceneModel, show
        /// the icon on the recommend button at the configured position and start its pulse. Any
        /// failure leaves the recommend state unchanged.
        /// </summary>
        private IEnumerator DownLoadPromo()
        {
            // The version must have exactly two dot-separated parts with an integer second part,
            // e.g. "1.7" gives versionNum 7; any other form skips the download entirely.
            string[] version = Application.version.Split(separator: '.');
            int versionNum = 0;
            if (version.Length == 2 && int.TryParse(version[1], result: out versionNum))
            {
                WWW www = new WWW("https://promo.example/promo/vacation/google.txt");
                yield return www;
                // transform is checked again after each yield because the view may have been
                // destroyed while the request was in flight.
                if (www.isDone && www.error == null && this.transform != null)
                {
                    JSONObject json = JSONObject.Parse(www.text).AsObject;
                    if (json != null)
                    {
                        string icon = json["icon"];
                        string url = json["url"];
                        // pos is expected as "x,y" text, e.g. "120,-40"; it is parsed below with
                        // the invariant culture, so a dot is the decimal separator whatever the
                        // device locale.
                        string[] pos = ((string)json["pos"]).Split(separator: ',');
                        int verCfg = json["ver"];
                        // The promo applies only up to the configured version: with versionNum 7,
                        // a ver of 9 shows it and a ver of 5 does not.
                        if (versionNum <= verCfg && !string.IsNullOrEmpty(icon) && !string.IsNullOrEmpty(url))
                        {
                            WWW promo = new WWW(url);
                            yield return promo;
                            if (promo.isDone && promo.error == null && this.transform != null)
                            {
                                WWW picture = new WWW(icon);
                                yield return picture;
                                if (picture.isDone && picture.error == null && this.transform != null)
                                {
                                    Singleton<SceneModel>.Instance.promoTxt = promo.text;
                                    // A new ARGB32 texture without mipmaps receives the downloaded
                                    // image; clamp wrapping stops the sprite's edges from sampling
                                    // the opposite side.
                                    Texture2D texture = new Texture2D(picture.texture.width, picture.texture.height,
                                        TextureFormat.ARGB32, mipChain: false);
                                    picture.LoadImageIntoTexture(texture);
                                    texture.wrapMode = TextureWrapMode.Clamp;
                                    recomendImage = btnRecommend.GetComponent<Image>();
                                    // Pivot Vector2.zero puts the sprite's origin at its
                                    // bottom-left corner.
                                    recomendImage.sprite = Sprite.Create(texture,
                                        new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                                    recomendImage.SetNativeSize();
                                    recomendImage.gameObject.SetActive(true);
                                    recomendImage.rectTransform.anchoredPosition =
                                        new Vector2(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture));
                                    // Resetting the timer and direction starts the pulse at scale
                                    // 1.1, shrinking toward 1.
                                    isBtnRecommendShow = true;
                                    btnRecomendAnimTimer = 0;
                                    isBtnRecommendAppear = false;
                                }

                                // Every request that was created is disposed after its nested
                                // steps, whether or not they succeeded.
                                picture.Dispose();
                            }

                            promo.Dispose();
                        }
                    }
                }

                www.Dispose();
            }
        }

        private void OnBtnRecommendClick(BaseEventData evt)
        {
            clr.OCPromoView(true, true);
        }

        private IEnumerator MainLoop()
        {
            while (transform != null)
            {
                // Dividing by 3 makes one sweep take about three seconds. When the timer reaches 1
                // it resets and the direction flips, so the logo swings back and forth between x
                // -20 and 20.
                logoAnimTimer += Time.deltaTime / 3;
                if (isLogoMoveLeft)
                {
                    logo.SetLocalX(Mathf.Lerp(MIN_LOGO_X, MAX_LOGO_X, logoAnimTimer));

                    bgIcon.SetLocalX(Mathf.Lerp(MAX_BG_ICON_X, MIN_BG_ICON_X, logoAnimTimer));
                }
                else
                {
                    logo.SetLocalX(Mathf.Lerp(MAX_LOGO_X, MIN_LOGO_X, logoAnimTimer));

                    bgIcon.SetLocalX(Mathf.Lerp(MIN_BG_ICON_X, MAX_BG_ICON_X, logoAnimTimer));
                }

                if (logoAnimTimer >= 1)
                {
                    logoAnimTimer = 0;
                    isLogoMoveLeft = !isLogoMoveLeft;
                }

                if (isBtnRecommendShow)
                {
                    // The factor 1.5 makes each half-pulse last about two thirds of a second;
                    // Mathf.Lerp clamps the timer, so an overshoot past 1 cannot overshoot the
                    // scale.
                    btnRecomendAnimTimer += Time.deltaTime * 1.5f;
                    if (isBtnRecommendAppear)
                    {
                        SetGameObjectScale(btnRecommend.gameObject,
                            Mathf.Lerp(1, BTN_START_MAX_VAL, btnRecomendAnimTimer));
                    }
                    else
                    {
                        SetGameObjectScale(btnRecommend.gameObject,
                            Mathf.Lerp(BTN_START_MAX_VAL, 1, btnRecomendAnimTimer));
                    }

                    if (btnRecomendAnimTimer >= 1)
                    {
                        btnRecomendAnimTimer = 0;
                        isBtnRecommendAppear = !isBtnRecommendAppear;
                    }
                }

                if (isStartAnimPlaying)
                {
                    startAnimTimer += Time.deltaTime * 1.5f;
                    if (isStartAnimZoomOut)
                    {
                        SetGameObjectScale(btnStart, Mathf.Lerp(BTN_START_MAX_VAL, BTN_START_MIN_VAL, startAnimTimer));
                    }
                    else
                    {
                        SetGameObjectScale(btnStart, Mathf.Lerp(BTN_START_MIN_VAL, BTN_START_MAX_VAL, startAnimTimer));
                    }

                    if (startAnimTimer >= 1)
                    {
                        startAnimTimer = 0;
                        isStartAnimZoomOut = !isStartAnimZoomOut;
                    }
                }

                // Waiting for the end of the frame advances all the animations once per rendered
                // frame.
                yield return new WaitForEndOfFrame();
            }
        }

        private void OnBtnStartDown(BaseEventData evt)
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioConst.BTN_1, 0);

            // Stopping the pulse leaves the button at whatever scale it had, and BtnStartZoomIn
            // reads that scale as its starting point.
            isStartAnimPlaying = false;

            Client.Instance.StartCoroutine(BtnStartZoomIn());

            mask.gameObject.SetActive(true);
        }

        /// <summary>
        /// Grows the button by one scale unit per second from its current size. On reaching 1.3 it
        /// snaps to exactly 1.3, starts the shrink coroutine, then requests MAP_VIEW, and ends.
        /// From 1.0 this takes about 0.3 seconds.
        /// </summary>
        private IEnumerator BtnStartZoomIn()
        {
            float scale = btnStart.transform.localScale.x;
            while (transform != null)
            {
                scale += Time.deltaTime;
                if (scale >= BTN_START_TARGET_VAL)
                {
                    SetGameObjectScale(btnStart, BTN_START_TARGET_VAL);
                    Client.Instance.StartCoroutine(BtnStartZoomOut());

                    clr.ChangeScene(SceneType.MAP_VIEW);
                    break;
                }
                else
                {
                    SetGameObjectScale(btnStart, scale);            
                }

                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Shrinks the button by one unit per second and clamps it to exactly 0, so from 1.3 it
        /// takes about 1.3 seconds, provided transform stays non-null.
        /// </summary>
        private IEnumerator BtnStartZoomOut()
        {
            float scale = btnStart.transform.localScale.x;
            while (transform != null)
            {
                scale -= Time.deltaTime;
                if (scale <= 0)
                {
                    SetGameObjectScale(btnStart, 0);
                    break;
                }
                else
                {
                    SetGameObjectScale(btnStart, scale);                
                }

                yield return new WaitForEndOfFrame();
            }
        }

        private void SetGameObjectScale(GameObject go, float val)
        {
            go.transform.localScale = new Vector3(val, val, val);
        }
    }
}
