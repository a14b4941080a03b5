/*
 * Lists cross-promotion entries parsed from the JSON array in SceneModel.promoTxt as rows cloned
 * from a hidden Demo template inside a scroll view. It asks the Android package manager for
 * installed package names, sets an install flag on each entry, and orders not-installed entries
 * before installed ones, keeping JSON order within each group. Icons download one at a time: after
 * all rows exist the first WWWImage loader is started, and each completion callback removes the
 * finished loader and starts the next. Clicking a row opens its url, and the close button asks the
 * SceneController to close the view.
 */
using System;
using System.Collections.Generic;
using BasicScript.Component;
using Game.Core;
using Game.Main.Controller;
using Game.Main.Model;
using Game.Manager;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Main.View
{
    public class PromoView : BaseView
    {
        private SceneController clr;
        
        private Transform btnClose;
        private Transform content;

        /// <summary>
        /// Pending icon loaders in display order; index 0 is the one loading now, and
        /// IconLoadComplete removes it and starts the next.
        /// </summary>
        private List<WWWImage> iconLoaders = new List<WWWImage>();

        public PromoView(SceneController clr) : base("prefabs/ui/promoview", Singleton<Manager.UIManager>.Instance.uiLayer)
        {
            viewName = "PromoView";

            this.clr = clr;
        }

        protected override void OnLoaded()
        {
            content = transform.Find("Content");
            Transform scrollViewContent = content.Find("ScrollView/Viewport/Content");

            // With no promo text the scroll list stays empty and only the close button gets wired.
            if (!string.IsNullOrEmpty(Singleton<SceneModel>.Instance.promoTxt)) {
                JSONArray jarr = JSONNode.Parse(Singleton<SceneModel>.Instance.promoTxt).AsArray;

                Transform demo = scrollViewContent.Find("Demo");

                Transform starDemo = demo.Find("Stars/0");

                List<JSONObject> promos = new List<JSONObject>();
                List<JSONObject> notInstalledList = new List<JSONObject>();
                List<JSONObject> installedList = new List<JSONObject>();

                // Copies the parsed array into a list of objects so the install flag can be
                // written onto each entry before reordering.
                for (int i = 0; i < jarr.Count; i++) {
                    JSONObject json = jarr[i].AsObject;
                    promos.Add(json);
                }

                List<string> allApps = GetAllApps();

                for (int i = 0; i < promos.Count; i++) {
                    JSONObject json = promos[i];
                    // An entry counts as installed only when its id exactly equals an installed
                    // package name.
                    if (IsInstallApp(json["id"], allApps)) {
                        // The flag is kept on the JSON object itself and read back below to choose
                        // between the Complete and Down buttons.
                        json["install"] = true;
                        installedList.Add(json);
                    }
                    else {
                        json["install"] = false;
                        notInstalledList.Add(json);
                    }
                }

                // Rebuilds promos as not-installed entries followed by installed ones, e.g. A
                // (installed), B, C (installed) becomes B, A, C.
                promos.Clear();
                for (int i = 0; i < notInstalledList.Count; i++) {
                    promos.Add(notInstalledList[i]);
                }

                for (int i = 0; i < installedList.Count; i++) {
                    promos.Add(installedList[i]);
                }

                // Resets the queue before filling it with one loader per row, in the same order as
                // the rows.
                iconLoaders.Clear();
                for (int i = 0; i < promos.Count; ++i) {
                    JSONObject json = promos[i];

                    Transform go = UnityEngine.Object.Instantiate(demo.gameObject).transform;
                    // Rows are named by their display index, not by their position in the JSON.
                    go.name = i + string.Empty;
                    go.SetParent(scrollViewContent);
                    go.localScale = Vector3.one;
                    ((RectTransform) go).anchoredPosition = new Vector2(-300, -20 - i * 170);
                    go.gameObject.SetActive(true);

                    go.Find("Title").GetComponent<Text>().text = json["title"];
                    go.Find("Description").GetComponent<Text>().text = json["des"];

                    // The loader is given the row's Image and the shared callback but is not
                    // started here; only the first loader is started after the loop.
                    WWWImage loader = go.Find("Icon").gameObject.AddComponent<WWWImage>();
                    loader.Init(json["icon"], go.Find("Icon").GetComponent<Image>(), IconLoadComplete);
                    iconLoaders.Add(loader);

                    if (json["install"]) {
                        go.Find("Btn/Complete").gameObject.SetActive(true);
                    }
                    else {
                        go.Find("Btn/Down").gameObject.SetActive(true);
                    }

                    // The template already holds star 0, so the loop adds star - 1 copies at x =
                    // 24, 48, and so on; a rating of 3 adds copies at 24 and 48, and a rating of 1
                    // or less adds none.
                    int star = json["star"];
                    Transform starTran = go.Find("Stars");
                    for (int j = 1; j < star; j++) {
                        Transform subStrTran = UnityEngine.Object.Instantiate(starDemo.gameObject).transform;
                        subStrTran.SetParent(starTran);
                        subStrTran.localScale = Vector3.one;
                        ((RectTransform) subStrTran).anchoredPosition = new Vector2(24 * j, 0);
                        subStrTran.gameObject.SetActive(true);
                    }

                    // The lambda captures this iteration's json, so each row opens its own url.
                    go.gameObject.GetComponent<Button>().onClick.AddListener(() => {
                        Application.OpenURL(json["url"]);
                    });
                }

                // Starts the download chain; later icons are started one by one from
                // IconLoadComplete.
                if (iconLoaders.Count > 0) {
                    iconLoaders[0].Load();
                }

                RectTransform rt = scrollViewContent.GetComponent<RectTransform>();
                // Content height covers every row: 170 per row plus a 20 margin, e.g. 5 entries
                // give 870. jarr.Count equals the number of rows built.
                rt.sizeDelta = new Vector2(rt.sizeDelta.x, 170 * jarr.Count + 20);
            }

            btnClose = content.Find("BtnClose");
            UIEventSystem.Get(btnClose.gameObject).AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerClick, OnBtnCloseClick);
        }

        /// <summary>
        /// Called by each loader when it finishes; it moves the queue forward.
        /// </summary>
        private void IconLoadComplete(WWWImage loader)
        {
            iconLoaders.Remove(loader);
            // When the view's transform reports null, the remaining loaders are dropped without
            // being started.
            if (transform == null) {
                iconLoaders.Clear();
                return;
            }

            if (iconLoaders.Count > 0) {
                iconLoaders[0].Load();
            }
        }

        /// <summary>
        /// Linear exact-match search; an empty list returns false, so every entry then counts as
        /// not installed.
        /// </summary>
        public bool IsInstallApp(string name, List<string> allApps)
        {
            for (int i = 0; i < allApps.Count; i++) {
                if (allApps[i].Equals(name)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads packageName from each entry that the Android PackageManager's getInstalledPackages
        /// returns, with flags 0, through JNI calls. Any exception, such as one thrown off Android,
        /// is logged as a warning, and the names collected so far are returned, possibly none.
        /// </summary>
        public List<string> GetAllApps()
        {
            List<string> list = new List<string>();
            try {
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                AndroidJavaObject packages = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
                int count = packages.Call<int>("size");

                for (int i = 0; i < count; i++) {
                    AndroidJavaObject item = packages.Call<AndroidJavaObject>("get", i);
                    string packageName = item.Get<string>("packageName");
                    list.Add(packageName);
                }
            }
            catch (Exception e) {
                Debug.LogWarning(e);
            }

            return list;
        }

        private void OnBtnCloseClick(UnityEngine.EventSystems.BaseEventData evt)
        {
            // Closing is delegated to the SceneController rather than done by the view.
            clr.OCPromoView(false, false);
        }
    }
}
