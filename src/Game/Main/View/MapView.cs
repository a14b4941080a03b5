/*
 * Builds the scrollable map screen and restores the horizontal scroll position saved in
 * SceneModel. It wires six scene buttons, gives decorative children behaviour components chosen by
 * name prefix, and picks a day or night sky from the local clock. The reset button is a
 * hold-to-confirm control built from coroutines run on Client.Instance. While the button is held
 * its fill grows, and a full fill clears the archive through the controller; letting go early
 * drains the fill again. These coroutines share boolean flags, so a newly started animation can
 * halt an older one. Destroy writes the scroll position back so the next MapView opens at the same
 * spot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Game.Const;
using Game.Core;
using BasicScript.Component;
using System.Collections;
using Game.Manager;
using Game.Main.Controller;
using Game.Main.Model;

namespace Game.Main.View {

	public class MapView : BaseView {

		/// <summary>
		/// Controller that receives scene changes, purchase view requests and archive clearing.
		/// </summary>
		SceneController clr;

		Transform scrollArea;

		Image mask;
		Image sky;

		ScrollRect scrollRect;
		List<ButtonObject> btns = new List<ButtonObject> ();

		/// <summary>
		/// Lower and upper limits for horizontalNormalizedPosition, set in OnLoaded from the screen
		/// aspect so the map can overscroll a little past 0 and 1.
		/// </summary>
		float leftBorad;
		float rightBoard;

		GameObject btnReset;
		Transform btnResetIcon;
		Image btnResetBG;
		/// <summary>
		/// True between an accepted press on the reset button and its release or exit, so
		/// ExitBtnReset runs at most once per press.
		/// </summary>
		bool isInBtnResetArea = false;
		/// <summary>
		/// Shared by the zoom-in and zoom-out coroutines; clearing it ends whichever zoom loop is
		/// running.
		/// </summary>
		bool isBtnResetAnimPlaying = false;
		/// <summary>
		/// True while a fill or unfill loop is running; presses are ignored while it is set, and
		/// PlayFillResetBtnAnim waits on it.
		/// </summary>
		bool isBtnResetFillAnimPlaying = false;
		/// <summary>
		/// Seconds elapsed in the icon's two-second spin after a successful reset.
		/// </summary>
		float rotateTime;
		/// <summary>
		/// Scale bounds for the reset button's zoom-out and zoom-in animations.
		/// </summary>
		float btnResetMinScale = 1f;
		float btnResetMaxScale = 1.25f;

		bool isSun;

		/// <summary>
		/// Created on the first reset press and then reused, so starting and stopping the reset
		/// sound always targets the same player.
		/// </summary>
		AudioPlayer resetAudioPlayer;

		public MapView (SceneController clr) : base("prefabs/ui/mapview", Singleton<UIManager>.Instance.uiLayer) {
			viewName = "MapView";
			this.clr = clr;
		}

		protected override void OnLoaded() {
			
			scrollRect = transform.Find ("ScrollView").GetComponent<ScrollRect>();
			// int.MinValue marks that no position has been saved yet, so the map starts at its
			// left edge.
			if (Singleton<SceneModel>.Instance.mapViewScrollX == int.MinValue) 
				scrollRect.horizontalNormalizedPosition = 0f;
			else
				scrollRect.horizontalNormalizedPosition = Singleton<SceneModel>.Instance.mapViewScrollX;

			// Every scroll change passes through OnScrollRectValueChange, which clamps the
			// position to leftBorad..rightBoard.
			scrollRect.onValueChanged.AddListener (OnScrollRectValueChange);

			scrollArea = transform.Find ("ScrollView/Area");

			// Events are registered on each button's Image child, while AddButtonScript puts the
			// ButtonObject on the parent, so the parent's whole subtree scales.
			GameObject btnSceneA = scrollArea.Find ("BtnSceneA/Image").gameObject;
			AddButtonScript (btnSceneA);
			GameObject btnSceneB = scrollArea.Find ("BtnSceneB/Image").gameObject;
			AddButtonScript (btnSceneB);
			GameObject btnSceneC = scrollArea.Find ("BtnSceneC/Image").gameObject;
			AddButtonScript (btnSceneC);
			GameObject btnSceneD = scrollArea.Find ("BtnSceneD/Image").gameObject;
			AddButtonScript (btnSceneD);
			GameObject btnSceneE = scrollArea.Find ("BtnSceneE/Image").gameObject;
			AddButtonScript (btnSceneE);
			GameObject btnSceneF = scrollArea.Find ("BtnSceneF/Image").gameObject;
			AddButtonScript (btnSceneF);

			// Includes scrollArea itself. The else-if chain gives each child at most one
			// component, the one for the first prefix it matches.
			Transform[] allChild = scrollArea.GetComponentsInChildren <Transform>();
			for (int i = 0; i < allChild.Length; i++) {
				if(allChild[i].name.StartsWith("Character")) {
					allChild[i].gameObject.AddComponent<MapViewCharacter>();
				} else if(allChild[i].name.StartsWith("Cars")) {
					allChild[i].gameObject.AddComponent<MapViewCarManager>();
				} else if(allChild[i].name.StartsWith("Cat")) {
					allChild[i].gameObject.AddComponent<MapViewCat>(); 
				} else if(allChild[i].name.StartsWith("Clound")) {
					allChild[i].gameObject.AddComponent<MapViewClound>();
				}
			}

			btnReset = GetChild ("BtnReset").gameObject;
			btnResetIcon = GetChild ("BtnReset/Icon");
			btnResetBG = GetChild ("BtnReset/FillBG").GetComponent<Image> ();
			UIEventSystem.Get (btnReset).AddEventListener (EventTriggerType.PointerDown,OnBtnResetDown);
			UIEventSystem.Get (btnReset).AddEventListener (EventTriggerType.PointerUp, OnBtnResetUp);
			UIEventSystem.Get (btnReset).AddEventListener (EventTriggerType.PointerExit, OnBtnResetExit);

			GameObject btnLight = scrollArea.Find ("BtnLight").gameObject;
			// Only switches the lamp on; when the saved flag is false, the Image keeps the active
			// state it has in the prefab.
			if (Singleton<SaveManager>.Instance.IsMapViewLampOpen == true) 
				btnLight.transform.Find ("Image").gameObject.SetActive (true);
			UIEventSystem.Get (btnLight).AddEventListener (EventTriggerType.PointerClick, (evt) => {
				GameObject go = btnLight.transform.Find ("Image").gameObject;
				// Toggles the lamp and saves its new state, which the check above reads on the
				// next load.
				go.SetActive (!go.activeSelf);
				Singleton<AudioManager>.Instance.PlaySound(AudioConst.LAMP_OPEN_CLOSE,0);
				Singleton<SaveManager> .Instance.IsMapViewLampOpen = go.activeSelf;
			});
			 
			GameObject btnPurchase = GetChild ("BtnPurchase").gameObject;
			// Hidden at load, but its listeners are still registered, so showing it elsewhere
			// makes it work at once.
			btnPurchase.SetActive (false);
			ButtonObject btnPurchaseScript = btnPurchase.AddComponent<ButtonObject> ();
			// ButtonObject settings for the purchase and back buttons; the scene buttons use 1.01
			// and 0.95 instead.
			btnPurchaseScript.InitParams (1.25f, 1.25f, 1, 1);
			UIEventSystem.Get (btnPurchase).AddEventListener (EventTriggerType.PointerDown, (evt) => {
				Singleton<AudioManager>.Instance.PlaySound(AudioConst.BTN_1,0);
				btnPurchaseScript.ZoomIn ();
			});
			UIEventSystem.Get (btnPurchase).AddEventListener (EventTriggerType.PointerUp, (evt) => {
				btnPurchaseScript.ZoomOut ();
			});
			UIEventSystem.Get (btnPurchase).AddEventListener (EventTriggerType.PointerExit, (evt) => {
				btnPurchaseScript.ZoomOut ();
			});
			UIEventSystem.Get (btnPurchase).AddEventListener (EventTriggerType.PointerClick, (evt) => {
				clr.OCPurchaseView (true, true);
			});

			GameObject btnBack = GetChild ("BtnBack").gameObject;
			ButtonObject btnBackScript = btnBack.AddComponent<ButtonObject> ();
			btnBackScript.InitParams (1.25f, 1.25f, 1, 1);
			UIEventSystem.Get (btnBack).AddEventListener (EventTriggerType.PointerDown, (evt) => {
				Singleton<AudioManager>.Instance.PlaySound(AudioConst.BTN_1,0);
				btnBackScript.ZoomIn ();
			});
			UIEventSystem.Get (btnBack).AddEventListener (EventTriggerType.PointerUp, (evt) => {
				btnBackScript.ZoomOut ();
			});
			UIEventSystem.Get (btnBack).AddEventListener (EventTriggerType.PointerExit, (evt) => {
				btnBackScript.ZoomOut ();
			});
			UIEventSystem.Get (btnBack).AddEventListener (EventTriggerType.PointerClick, (evt) => {
				clr.ChangeScene(SceneType.MAIN_VIEW);
			});
 
			mask = this.GetChild ("Mask").GetComponent<Image> ();
			sky = GetChild ("Sky").GetComponent<Image> ();
			int hour = System.DateTime.Now.Hour;
			// Hours 7 through 18 inclusive count as day; at 6:59 hour is 6, which gives night, and
			// at 18:59 hour is 18, which gives day.
			if (hour < 7 || hour > 18) {
				IsSunVisibled (false);
			} else {
				IsSunVisibled (true);
			}

			// Overscroll grows with the aspect ratio: at 16:9, aspect ≈ 1.78, so leftBorad ≈ -0.16
			// and rightBoard ≈ 1.16.
			float aspect = (float)Screen.width / (float)Screen.height;
			leftBorad = -0.09f * aspect;
			rightBoard = 1f + 0.09f * aspect;

			scrollArea.Find ("CableCar1").gameObject.AddComponent<MapViewCableCar> ();
			scrollArea.Find ("CableCar2").gameObject.AddComponent<MapViewCableCar> ();

			Singleton<AudioManager>.Instance.PlayMusic (AudioConst.MAIN_SCENE);
		}

		/// <summary>
		/// Sets the sky colour, adds MapViewSunMoon to the body being shown and hides the other
		/// one. It is called once per load, so each view adds that component to only one body.
		/// </summary>
		void IsSunVisibled(bool val) {
			this.isSun = val;
			if (val == true) {
				sky.color = new Color32 (151, 209, 249, 255);
				GameObject sun = scrollArea.Find ("Sun").gameObject;
				sun.AddComponent<MapViewSunMoon> ();
				sun.SetActive (true);
				scrollArea.Find ("Moon").gameObject.SetActive (false);
			} else {
				sky.color = new Color32 (43, 55, 127, 255);
				GameObject moon = scrollArea.Find ("Moon").gameObject;
				moon.AddComponent<MapViewSunMoon> ();
				moon.SetActive (true);
				scrollArea.Find ("Sun").gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// Pushes the position back to the nearest limit whenever a drag or inertia carries it past
		/// leftBorad or rightBoard.
		/// </summary>
		public void OnScrollRectValueChange(Vector2 val) {
			if (val.x < leftBorad) {
				scrollRect.horizontalNormalizedPosition = leftBorad;
			} else if(val.x > rightBoard) {
				scrollRect.horizontalNormalizedPosition = rightBoard;
			}
		}

		/// <summary>
		/// Makes a scene button zoom on press and change scene on click, and still lets a drag that
		/// starts on the button scroll the map.
		/// </summary>
		void AddButtonScript(GameObject btnObj) {
			ButtonObject btnScript = btnObj.transform.parent.gameObject.AddComponent<ButtonObject> ();
			btnScript.InitParams (1.01f, 0.95f, 1, 1);
			btns.Add (btnScript);

			// The drag events are passed to scrollRect by hand, which lets a drag that begins on a
			// button move the map rather than stopping there.
			UIEventSystem.Get (btnObj).AddEventListener (EventTriggerType.BeginDrag, (evt) => {
				scrollRect.OnBeginDrag((PointerEventData)evt);
			});
			UIEventSystem.Get (btnObj).AddEventListener (EventTriggerType.Drag, (evt) => {
				scrollRect.OnDrag((PointerEventData)evt);
			});
			UIEventSystem.Get (btnObj).AddEventListener (EventTriggerType.EndDrag, (evt) => {
				scrollRect.OnEndDrag((PointerEventData)evt);
			});

			UIEventSystem.Get (btnObj).AddEventListener (EventTriggerType.PointerDown, (evt) => {
				Singleton<AudioManager>.Instance.PlaySound(AudioConst.BTN_1, 0);
				btnScript.ZoomIn ();
			});
			UIEventSystem.Get (btnObj).AddEventListener (EventTriggerType.PointerUp, (evt) => {
				btnScript.ZoomOut ();
			});
			UIEventSystem.Get (btnObj).AddEventListener (EventTriggerType.PointerExit, (evt) => {
				btnScript.ZoomOut ();
			});
			// The scene is chosen from the parent's name, and the order does not follow the
			// letters: for example, BtnSceneB opens SCENE_5. A parent with any other name does
			// nothing on click.
			UIEventSystem.Get (btnObj).AddEventListener (EventTriggerType.PointerClick, (evt) => {
				if (btnObj.transform.parent.name.Equals ("BtnSceneA")) {
					clr.ChangeScene (SceneType.SCENE_1);
				} else if(btnObj.transform.parent.name.Equals("BtnSceneB")) {
					clr.ChangeScene (SceneType.SCENE_5);
				} else if(btnObj.transform.parent.name.Equals("BtnSceneC")) {
					clr.ChangeScene (SceneType.SCENE_4);
				} else if(btnObj.transform.parent.name.Equals("BtnSceneD")) {
					clr.ChangeScene (SceneType.SCENE_3);
				} else if(btnObj.transform.parent.name.Equals("BtnSceneE")) {
					clr.ChangeScene (SceneType.SCENE_6);
				} else if(btnObj.transform.parent.name.Equals("BtnSceneF")) {
					clr.ChangeScene (SceneType.SCENE_2);
				}
			});
		}

		void OnBtnResetClick(BaseEventData evt) {
			clr.ClearArchive ();
		}

		/// <summary>
		/// Ignored while a fill or unfill is running, so the button must drain completely before it
		/// can be pressed again.
		/// </summary>
		void OnBtnResetDown(BaseEventData evt) {
			if (isBtnResetFillAnimPlaying)
				return;
			isInBtnResetArea = true;
			if (resetAudioPlayer == null) {
				resetAudioPlayer = Singleton<AudioManager>.Instance.CreateAudioPlayer (transform, false);
			}
			Singleton<AudioManager>.Instance.PlayAudio (AudioConst.RESET, false, resetAudioPlayer);
			// Zoom and fill run as separate coroutines; the fill also clears isInBtnResetArea on
			// success so that the later release does nothing.
			Client.Instance.StartCoroutine (PlayBtnResetZoomInAnim ());
			Client.Instance.StartCoroutine (PlayFillResetBtnAnim ());
		}

		void OnBtnResetUp(BaseEventData evt) {
			if (isInBtnResetArea) {
				isInBtnResetArea = false;
				ExitBtnReset ();
			}
		}

		void OnBtnResetExit(BaseEventData evt) {
			if (isInBtnResetArea) {
				isInBtnResetArea = false;
				ExitBtnReset ();
			}
		}

		/// <summary>
		/// Plays the release sound on the shared player and starts the zoom-out and the drain. The
		/// drain first clears isBtnResetFillAnimPlaying, which ends any fill loop that is still
		/// running.
		/// </summary>
		void ExitBtnReset() {
			Singleton<AudioManager>.Instance.StopAudio (resetAudioPlayer);
			Singleton<AudioManager>.Instance.PlayAudio ("sound_btn_reset_2", false, resetAudioPlayer);
			Client.Instance.StartCoroutine (PlayBtnResetZoomOutAnim ());
			Client.Instance.StartCoroutine (PlayUnfillResetBtnAnim ());
		}

		/// <summary>
		/// The fill rises by about one unit per second from its current amount, so a press from
		/// empty clears the archive after about one second; the icon turns 360 degrees per second
		/// meanwhile. The loop ends early when a release starts PlayUnfillResetBtnAnim, which
		/// clears the shared flag.
		/// </summary>
		IEnumerator PlayFillResetBtnAnim() {
			isBtnResetFillAnimPlaying = true;
			yield return new WaitForEndOfFrame ();
			float fill =  btnResetBG.fillAmount;
			float zAngle = btnResetIcon.localRotation.eulerAngles.z;
			while (transform != null && isBtnResetFillAnimPlaying) {
				btnResetBG.fillAmount = fill;
				fill += Time.deltaTime;
				zAngle += Time.deltaTime * 360f;
				if (fill >= 1) {
					btnResetBG.fillAmount = 1;
					btnResetIcon.eulerAngles = new Vector3 (0, 0, 0);
					clr.ClearArchive ();
					isInBtnResetArea = false;
					Client.Instance.StartCoroutine (PlayResetSuccessAnim ());
					bool isScaling = true;
					// Grows the button to 1.2 times its current scale at 2 units per second; from
					// the full zoom of 1.25 that reaches 1.5 in about 0.125 s.
					float targetScale = btnReset.transform.localScale.x;
					float maxScale = targetScale * 1.2f;
					while (isScaling) {
						targetScale += Time.deltaTime * 2;
						if (targetScale >= maxScale) {
							SetGameObjectScale (btnReset, maxScale);
							isScaling = false;
						} else {
							SetGameObjectScale (btnReset, targetScale);
						}
						yield return new WaitForEndOfFrame ();
					}
					// Starts the normal drain and zoom-out, then waits briefly so
					// PlayUnfillResetBtnAnim has set the flag back to true before the loop below
					// waits for it to turn false.
					ExitBtnReset ();
					yield return new WaitForSeconds (0.1f);
					while (isBtnResetFillAnimPlaying) {
						yield return new WaitForEndOfFrame ();
					}
					rotateTime = 0;
					// Once the drain has finished, spins the icon two full turns clockwise over
					// two seconds and leaves it at 0 degrees.
					while (rotateTime < 2f) {
						btnResetIcon.eulerAngles = new Vector3 (0, 0, -rotateTime * 360f);
						rotateTime += Time.deltaTime;
						if (rotateTime >= 2f) {
							btnResetIcon.eulerAngles = new Vector3 (0, 0, 0);
						}
						yield return new WaitForEndOfFrame ();
					}
					mask.gameObject.SetActive (false);
					break;
				} else {
					btnResetBG.fillAmount = fill;
					btnResetIcon.eulerAngles = new Vector3 (0, 0, zAngle);
				}
				yield return new WaitForEndOfFrame ();
			} 
		}

		/// <summary>
		/// Flashes the white mask: its alpha rises from 0 to 1 over one second, holds for 0.2 s and
		/// falls back to 0 over one second, then the mask is hidden.
		/// </summary>
		IEnumerator PlayResetSuccessAnim() {
			float time = 0;
			bool isPlaying = true;
			int direction = 0;
			mask.color = new Color (1, 1, 1, 0);
			mask.gameObject.SetActive (true);
			while (isPlaying) {
				if (direction == 0) {
					time += Time.deltaTime;
					if (time >= 1f) {
						direction = 1;
						time = 0;
						mask.color = new Color (1, 1, 1, 1);
					} else {
						mask.color = new Color (1, 1, 1, time);
					}
				} else if(direction == 1) { 
					time += Time.deltaTime;
					if (time >= 0.2f) {
						time = 0;
						direction = 2;
					}
				}	else {
					time += Time.deltaTime;
					if (time >= 1f) {
						mask.color = new Color (1, 1, 1, 0);
						direction = 0;
						isPlaying = false;
						mask.gameObject.SetActive (false);
					} else {
						mask.color = new Color (1, 1, 1, 1 - time);
					}
				}
				yield return new WaitForEndOfFrame ();
			}
		}

		/// <summary>
		/// Clears the flag and waits a frame so a fill loop still running sees false and stops. It
		/// then sets the flag again and drains at twice the fill speed, so a full bar empties in
		/// about 0.5 s while the icon turns back at 720 degrees per second.
		/// </summary>
		IEnumerator PlayUnfillResetBtnAnim() {
			isBtnResetFillAnimPlaying = false;
			yield return new WaitForEndOfFrame ();
			isBtnResetFillAnimPlaying = true;
			float fill = btnResetBG.fillAmount;
			float zAngle = btnResetIcon.localRotation.eulerAngles.z;
			while (transform != null  && isBtnResetFillAnimPlaying) {
				btnResetBG.fillAmount = fill;
				fill -= Time.deltaTime * 2;
				zAngle -= Time.deltaTime * 720;
				if (fill <= 0) {
					btnResetBG.fillAmount = 0f;
					btnResetIcon.eulerAngles = new Vector3 (0, 0, 0);
					isBtnResetFillAnimPlaying = false;
				} else {
					btnResetBG.fillAmount = fill;
					btnResetIcon.eulerAngles = new Vector3 (0, 0, zAngle);
				}
				yield return new WaitForEndOfFrame ();
			} 
		}


		/// <summary>
		/// Restarts the shared zoom flag the same way, then grows the scale by 1 per second until
		/// btnResetMax; from 1.0 this takes 0.25 s.
		/// </summary>
		IEnumerator PlayBtnResetZoomInAnim() {
			isBtnResetAnimPlaying = false;
			yield return new WaitForEndOfFrame ();
			isBtnResetAnimPlaying = true;
			float scale = btnReset.transform.localScale.x;
			while (transform != null && isBtnResetAnimPlaying) {
				scale += Time.deltaTime;
				if (scale >= btnResetMaxScale) {
					SetGameObjectScale (btnReset, btnResetMaxScale);
					isBtnResetAnimPlaying = false;
					break;
				} else {
					SetGameObjectScale (btnReset, scale);
				}
				yield return new WaitForEndOfFrame ();
			}
		}

		/// <summary>
		/// Shrinks the scale by 1 per second until btnResetMinScale, then stops the reset sound,
		/// which cuts off the release sound once the button is back at normal size.
		/// </summary>
		IEnumerator PlayBtnResetZoomOutAnim() {
			isBtnResetAnimPlaying = false;
			yield return new WaitForEndOfFrame ();
			isBtnResetAnimPlaying = true;
			float scale = btnReset.transform.localScale.x;
			while (transform != null && isBtnResetAnimPlaying) {
				scale -= Time.deltaTime; 
				if (scale <= btnResetMinScale) {
					SetGameObjectScale (btnReset, btnResetMinScale);
					isBtnResetAnimPlaying = false;
					Singleton<AudioManager>.Instance.StopAudio (resetAudioPlayer);
					break;
				} else {
					SetGameObjectScale (btnReset, scale);
				}
				yield return new WaitForEndOfFrame ();
			}
		}

		void SetGameObjectScale(GameObject go, float val ) {
			go.transform.localScale = new Vector3 (val, val, val);
		}

		/// <summary>
		/// Saves the scroll position for the next MapView, which OnLoaded reads back unless the
		/// saved value is still int.MinValue.
		/// </summary>
		public override void Destroy () {
			base.Destroy ();
			Singleton<SceneModel>.Instance.mapViewScrollX = scrollRect.horizontalNormalizedPosition;
		}
 	}
}
