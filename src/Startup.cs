/*
 * Bootstraps the game and then runs its per-frame loop. Start registers this component and loads
 * settings and language. The first Update after that loads shared assets, builds the canvases,
 * tutorial and blackboard, and schedules notifications. Each later frame reads Core.Game.State and
 * creates that state's panel whenever Core.Game.curUI is null. It then handles the Escape key and,
 * during PLAY, advances the stage and turns clicks or touches on blocks into score.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class Startup : MonoBehaviour {
	// Bootstrap

	public GameObject first;
	/// <summary>
	/// Filled lazily from EventSystem.current on the first Update where it is null, and used for
	/// the pointer-over-UI tests.
	/// </summary>
	EventSystem curEvent;
	public GameObject MainUI;
	public GameObject SplashUI;
	public UnityEngine.UI.Text version;

	public StartStageComponent stageTitleUI;
	public TutorialComponent tutor;
	/// <summary>
	/// Set only at the end of Start. Until then Update does nothing beyond the frame-rate call.
	/// </summary>
	bool _Startup;

	public AudioClip TitleSong;
	public AudioClip ChallengeSong;

	void Start ()
	{
		version.text = Application.version;

		Core.InGameCollection.Startup = this;
		Core.Game.LoadSettingToggle ();
		Core.Game.LoadLanguage ();
		_Startup = true;
	}

	void SetNotification ()
	{
		// The three returned entries are used by position, in the order of the ids passed.
		var languageData = Core.ConfigReader.GetLanguageConfig (47, 48, 49);
		// Delays are 86400, 259200 and 432000, each under its own key, in whatever unit the
		// controller takes.
		NotificationController.GetInstance ().LocalNotifyScheduleAddOrReplace ("1daynotify", 24 * 60 * 60, 
			languageData[0]);
		NotificationController.GetInstance().LocalNotifyScheduleAddOrReplace("3daynotify", 3 * 24 * 60 * 60, 
			languageData[1]);
		NotificationController.GetInstance().LocalNotifyScheduleAddOrReplace("5daynotify", 5 * 24 * 60 * 60,
			languageData[2]);
	}

	/// <summary>
	/// oneTime guards the one-off setup block. checkStart makes the blackboard fade run only the
	/// first time the menu is built. _lastCheck holds the previous frame's authentication result.
	/// </summary>
	bool oneTime = true;
	bool checkStart;
	bool _lastCheck;

	void Update ()
	{
		
		// Placed before the _Startup guard so it runs every frame, even before Start has finished.
		Core.FrameRate.GetUpdate ();

		if (!_Startup)
			return;

		// CheckBackButton and the state cases later in this method rely on black and tutor, which
		// are only set here.
		if (oneTime) {
			oneTime = false;
			Core.InGameCollection.allMaterials.Add(21, 
				Resources.Load("Materials/RailMat") as Material);
			// The three sprites are appended in this order, so their positions in allWorldImages
			// follow candy, cookie, freeze.
			Core.InGameCollection.allWorldImages
				.Add(Resources
					.Load<Sprite>("Images/UIs/Menu/Stages/btn_game_candy"));
			Core.InGameCollection.allWorldImages
				.Add(Resources
					.Load<Sprite>("Images/UIs/Menu/Stages/btn_game_cookie"));
			Core.InGameCollection.allWorldImages
				.Add(Resources
					.Load<Sprite>("Images/UIs/Menu/Stages/btn_game_freeze"));

			Core.Game.getWorldChoose ();
			Core.Game.State = Core.GameState.MENU;
			Core.Game.GetCharSave ();

			// With an orthographic size of 5 this gives 1366 / 10 = 136.6.
			Core.InGameCollection.OnePixel = (1366f / (Camera.main.orthographicSize * 2f));

			Core.InGameCollection.MainUI = Instantiate (Resources.Load<GameObject> ("Startup/MainCanvas"));
			var canvas = Core.InGameCollection.MainUI.GetComponent<Canvas>();
			canvas.worldCamera = Camera.main;
			canvas.overrideSorting = true;
			canvas.sortingLayerName = "ui";
			canvas.sortingOrder = 0;

			Core.InGameCollection.SplashUI = Instantiate (Resources.Load<GameObject> ("Startup/SplashCanvas"));
			var splashCanvas = Core.InGameCollection.SplashUI.GetComponent<Canvas>();
			splashCanvas.worldCamera = Camera.main;
			splashCanvas.overrideSorting = true;
			splashCanvas.sortingLayerName = "FrontUI";
			// Both splash (12000) and tutorial (14000) use the FrontUI layer, so the tutorial
			// draws above the splash. The main canvas sits on the ui layer at order 0.
			splashCanvas.sortingOrder = 12000;

			var StageTitleUI = Instantiate (Resources.Load<GameObject> ("Startup/StageTitleCanvas"));
			StageTitleUI.GetComponent<Canvas> ().worldCamera = Camera.main;
			stageTitleUI = StageTitleUI.transform.GetChild (0).GetComponent<StartStageComponent> ();

			var Tutor = Instantiate (Resources.Load<GameObject> ("Startup/TutorialCanvas"));
			var tutorCanvas = Tutor.GetComponent<Canvas>();
		    tutorCanvas.worldCamera = Camera.main;
		    tutorCanvas.overrideSorting = true;
		    tutorCanvas.sortingLayerName = "FrontUI";
		    tutorCanvas.sortingOrder = 14000;
			tutor = Tutor.transform.GetChild (0).GetChild (0).GetComponent<TutorialComponent>();
			// The tutorial keeps its canvas order as its default sort value.
			tutor.defaultSort = tutorCanvas.sortingOrder;

			Core.Game.black = Core
				.UIs
				.UI
				.Create (Core.UIs.UID.Blackboard, true)
				as BlackPanel;
			
			Core.InGameCollection.SplashUI.GetComponentInChildren <Canvas> ().enabled = true;
			// The placeholder object is destroyed only after the splash canvas has been enabled.
			Destroy (first);
			Core.Game.LoadGem ();
			Core.ScreenCapture.Startup ();
			SetNotification ();
		}

		if (curEvent == null){
			curEvent = EventSystem.current;
		}

	 
		// Each case builds its panel only while curUI is null, so a state keeps one panel until
		// curUI is cleared.
		switch (Core.Game.State)
		{
		case Core.GameState.MENU:
			if (Core.Game.curUI == null)
			{
				TrackerController.SendSceneView ("Title menu");
				if (!checkStart)
				{
					Core.Game.black.SetFade (false, 0.5f);
					checkStart = true;
				}
				var UI = Core.UIs.UI.Create (Core.UIs.UID.Menu, false) as MenuPanel;
				Core.Game.curUI = UI;
			}

		    // Fires only on the frame where authentication goes from true to false. The cast takes
		    // curUI to be a MenuPanel.
		    if (!Pritaza.GameSocial.IsAuthenticated() && _lastCheck)
		        ((MenuPanel)Core.Game.curUI).SetEnableArchrivement();

            _lastCheck = Pritaza.GameSocial.IsAuthenticated();
			break;
		case Core.GameState.SELECT_WORLD:
			if (Core.Game.curUI == null) {
				TrackerController.SendSceneView ("Select stage menu("+Core.Game.CurrentWorld+")");
				var UI = Core.UIs.UI.Create (Core.UIs.UID.SelectWorld, false) as WorldPlayPanel;
				Core.Game.curUI = UI;
			}
			break;
		case Core.GameState.PLAY:
			if (Core.Game.curUI == null) {

				int Seed;
                if (Core.Game.Mode == Core.PlayMode.NORMAL)
				{
                    TrackerController.SendSceneView("Normal play in world " + 
                                                    Core.Game.CurrentWorld + 
                                                    "-" + 
                                                    Core.Game.CurrentPart);
					Seed = Core.Game.GetSeed ();
				}
				else
				{
					TrackerController.SendSceneView ("Challenge in world " + Core.Game.CurrentWorld);						
					// The int overload excludes its maximum, so the seed falls in [0, int.MaxValue
					// - 1].
					Seed = UnityEngine.Random.Range (0, int.MaxValue);
				}

			    // The third argument is true only in NORMAL mode, whose seed comes from
			    // Core.Game.GetSeed rather than being random.
			    Core.UserData.Stage.CreateAllStage(Seed, 
		            5,
		            Core.Game.Mode == Core.PlayMode.NORMAL);
				var UI = Core.UIs.UI.Create (Core.UIs.UID.World, false) as PlayPanel;
				Core.Game.curUI = UI;
				// The timer is set only for time-attack games, before the stage coroutine starts.
				if(Core.Game.GameType == Core.PlayType.TIME_ATTACK) UI.SetTime ();
				StartCoroutine (Core.UserData.Stage.StartGame ());
			}
			break;
		case Core.GameState.SETTING:
			if (Core.Game.curUI == null) {
				var UI = Core.UIs.UI.Create (Core.UIs.UID.Setting, false) as SettingPanel;
				Core.Game.curUI = UI;
			}
			break;
		case Core.GameState.RESULT:
			if (Core.Game.curUI == null) {
				var UI = Core.UIs.UI.Create (Core.UIs.UID.Result, false) as EndGamePanel;
				Core.Game.curUI = UI;
			}
			break;
		default:
			break;
		}


		CheckBackButton ();

		if (Core.Game.State == Core.GameState.PLAY) {
			// Used by the mouse path. The touch path recomputes it for each finger id.
			var GUIInput = curEvent.IsPointerOverGameObject ();
            
			Core.UserData.Stage.UpdateGame ();

		    Core.GraphicLimited.RuntimeDetecter(Core.UserData.Stage.isStartGame);

            if (Input.mousePresent) {
				if (!GUIInput) {
					if (Input.GetMouseButtonDown (0)) {
					    var panel  = (PlayPanel)Core.Game.curUI;
					    // The return ends Update for this frame. A click before the panel is ready
					    // is simply dropped.
					    if (!panel.ready2Destroy) return;
						Vector2 touch = Camera.main.ScreenToWorldPoint (Input.mousePosition);
						// Layer mask 256 is 1 << 8, so only colliders on layer 8 are hit. Every
						// hit collider's block scores, not just the topmost.
						Collider2D[] hitCol = Physics2D.OverlapPointAll (touch, 256);
						if (hitCol.Length > 0) {
							foreach (Collider2D controller in hitCol) {
								if (controller != null) {
									if (controller.gameObject != null) {
										var blockMovement = controller.gameObject.GetComponent<BlockMovement> ();
										((Blocks.Obstruct.Obstruct)blockMovement.thisBlock).GainScore ();
									}
								}
							}
						}
					}
				}
			} else {
				// The touch path checks readiness before reading touches. Only the Began phase
				// counts, so a held finger scores once.
				if (((PlayPanel)Core.Game.curUI).ready2Destroy) {
					Touch[] myTouches = Input.touches;

					for (int i = 0; i < myTouches.Length; i++) {
						GUIInput = curEvent.IsPointerOverGameObject (myTouches [i].fingerId);
						if (!GUIInput && myTouches [i].phase == TouchPhase.Began) {
							Vector2 touch = Camera.main.ScreenToWorldPoint (myTouches [i].position);
							Collider2D[] hitCol = Physics2D.OverlapPointAll (touch, 256);
							if (hitCol.Length > 0) {
								foreach (Collider2D controller in hitCol) {
									if (controller != null) {
										if (controller.gameObject != null) {
											var blockMovement = controller.gameObject.GetComponent<BlockMovement> ();
											((Blocks.Obstruct.Obstruct)blockMovement.thisBlock).GainScore ();
										}
									}
								}
							}
						}
					}

				}
			}
		}
	}

	void CheckBackButton ()
	{
		// Escape is ignored entirely while the blackboard or the tutorial is active.
		if (Core.Game.black.Activated || tutor.activated) {
			return;
		}			

		// One press closes at most one thing, checked in this order: dialog, active pause UI,
		// gacha, shop, option UI, and finally the current panel.
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if (Core.Game.curDialog != null) {
				Core.Game.curDialog.Close ();
			} else if (Core.Game.curPauseUI != null && Core.Game.curPauseUI.GetActive ()) {
				Core.Game.curPauseUI.Close ();
			} else if (Core.Game.GachaUI != null) {
				Core.Game.GachaUI.Close ();
			} else if (Core.Game.shopUI != null) {
				Core.Game.shopUI.Close ();
            }else if (Core.Game.curOptionUI != null){
                Core.Game.curOptionUI.Close();
			} else if (Core.Game.curUI != null) {
				// On the menu, Escape opens a quit confirmation under the blackboard's transform
				// instead of closing the panel.
				if (Core.Game.curUI is MenuPanel) {
					var dUI = Core.UIs.UI.Create (Core.UIs.UID.Dialog, Core.Game.black.transform) as DialogPanel;
					var languageData = Core.ConfigReader.GetLanguageConfig (18, 11, 12);
					dUI.Setting (languageData [0], languageData [1], languageData [2]);
					dUI.YesEvent += QuitGame;
					dUI.NoEvent += CancelQuitGame;
				} else {
					Core.Game.curUI.Close ();
				}
			}
		}
	}

	/// <summary>
	/// Application.Quit has no effect in the editor, so only the log line shows there.
	/// </summary>
	void QuitGame ()
	{
		Debug.Log ("Exit");
		Application.Quit ();
	}

	/// <summary>
	/// Bound to the dialog's No button and does nothing, leaving the menu as it was.
	/// </summary>
	void CancelQuitGame ()
	{
	}

	/// <summary>
	/// Ends silently on a network error, on JSON that is not an object, or when the "android" entry
	/// is not a string. Otherwise it builds a bundle path from that value and passes it to
	/// NoticeSetup.
	/// </summary>
	IEnumerator NoticeCheckVersion ()
	{
		var www = new WWW ("https://news.example/game/news.json");
		yield return www;

		if (!string.IsNullOrEmpty (www.error))
			yield break;

		var json = Pritaza.MiniJSON.jsonDecode (www.text) as Hashtable;
		if (json == null)
			yield break;

		var newsVersion = json ["android"] as string;
		if (newsVersion == null)
			yield break;

		NoticeSetup ("https://cdn.example/news/" + newsVersion + "/");
	}

	/// <summary>
	/// A null name list stops setup. Each named asset is loaded from the "news" bundle and
	/// instantiated only if the load returned an object.
	/// </summary>
	void NoticeSetup (string path)
	{
		var loader = NoticeBundleLoader.New (path);
		loader.Setup (assetNames => {
			if (assetNames == null)
				return;

			for (int i = 0; i < assetNames.Length; i++) {
				loader.LoadBundle (assetNames [i], "news", obj => {
					if (obj != null)
						Instantiate (obj);
				});
			}
		});
	}
}
