/*
 * Result screen shown when a stage ends. Awake plays a sound by star count, moves a surviving
 * player's blocks into the panel or shows the fail view, and picks the button layout. It also
 * works out the coin total to hand out. WaitStart reveals the stars and grade while Update counts
 * the score up and sends coins to the gold display as floating "+N" labels in chunks. Each label
 * is added on arrival to a displayed total kept apart from the real gold. Restart and Next start a
 * fade and hook a callback that removes the player blocks and the current UI, leading back to play
 * or to world select and the item shop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core;
using Core.UIs;
using UserData = Core.UserData;

public class EndGamePanel : BaseUI {
    /// <summary>
    /// Sound ids played as the first, second and third star are earned.
    /// </summary>
    static int[] ResultStar = new int[]{ 18, 19, 20};

    public RectTransform GradCanvas;
    public Transform MenuLocate;
    public Transform restartButtrans;
    public GameObject NextEnabler;

    public Animator[] Stars;
    public Animator Grad;
    /// <summary>
    /// Animation state for one flying label. showTime counts down the pop, then moveTime counts
    /// down the flight. timeRemain keeps the full flight length as the divisor, and gold is the
    /// amount added on arrival.
    /// </summary>
    public class Gold {
        public Transform trans;
        public Vector3 startPos;
        public int gold;

        public float showTime;
        public float maxShowTime;
        public float moveTime;
        public float timeRemain;
        public float maxSize;
        public bool isActive = true;
    }

    /// <summary>
    /// Score units released as coins per second, and world units per second a small label flies.
    /// </summary>
    int TimeOfScore = 100;
    float SpeedMovement = 7.5f;

    public List<Gold> Add2Golds = new List<Gold> ();
    public GameObject[] allGrads;
    public Transform GoldLocate;
    public GameObject AddGoldOriginal;

    public GameObject targetChar;

    public GameObject Fail;
    public GameObject Win;

    public GameObject BGGrad;

    public Text ScoreTopic;
    public Text Score;

    bool isStart;
    int remainScore;
    GoldPanel goldSet;
    MenuButton exit;

    bool showStar = true;

    /// <summary>
    /// Running coin total shown in the gold panel, which Set2Fake detached from the real gold
    /// value.
    /// </summary>
    long CurFakeGold = 0;

    int ScoreStartTime = 0;

    float ScoreTime = 0;

    /// <summary>
    /// Index 0 is elapsed count-up time; index 1 is its length in seconds, score / 100.
    /// </summary>
    float[] alltime = new float[2];

    public void Awake ()
    {
        ScoreTopic.text = ConfigReader.GetLanguageConfig (39) [0];
        goldSet = Core.UIs.UI.Create (UIType.GOLD_AMOUNT, GoldLocate) as GoldPanel;
        goldSet.Set2Fake ();
        GradCanvas.localPosition = Vector3.zero;
        
        Debug.Log (Game.star.GetValue() + "<<<<<<<<<<<<<<<<<<");

        switch (Game.star.GetValue()) {
        case 0:
            MusicAndSound.PlaySound (15);
            break;
        case 1:
            MusicAndSound.PlaySound (24);
            break;
        case 2:
            MusicAndSound.PlaySound (25);
            break;
        case 3:
            MusicAndSound.PlaySound (26);
            break;
        }

        MusicAndSound.StopMusic ();


        // Scaled to 2 divided by MainUI's scale so the blocks show at twice size whatever the UI
        // scale. Physics is turned off so they stay in place.
        if (!Game.isDie && UserData.Stage.PlayerBlocks.obj != null) {
            UserData.Stage.PlayerBlocks.SetSortLayer ("ui");
            UserData.Stage.PlayerBlocks.obj.transform.SetParent (targetChar.transform);
            UserData.Stage.PlayerBlocks.obj.GetComponent <Rigidbody2D> ().simulated = false;
            UserData.Stage.PlayerBlocks.obj.transform.localPosition = 100 * Vector3.up;
            Vector3 newScale = UserData.Stage.PlayerBlocks.obj.transform.localScale;
            newScale.x = 2f / InGameCollection.MainUI.transform.localScale.x;
            newScale.y = 2f / InGameCollection.MainUI.transform.localScale.y;
            UserData.Stage.PlayerBlocks.obj.transform.localScale = newScale;
        } else {
            Fail.SetActive (true);
            Win.SetActive (false);
        }



        showStar = Game.Mode == PlayMode.NORMAL;
                

        if (!showStar) {
            BGGrad.SetActive (false);
        } else {
            TrackerController.SendEvent ("story_cleared", "story" + Game.CurrentWorld.ToString ("00") + "-" + Game.CurrentPart.ToString ("00"), Game.star.GetValue () + "_star", 0L);
        }
        // Without a next stage, the menu button moves halfway toward the restart button and the
        // restart button moves halfway toward the next slot, closing the gap.
        if (!Game.isDie && Game.Get2NextStage (false)) {
            NextEnabler.SetActive (true);
        } else {
            MenuLocate.position = Vector3.Lerp (MenuLocate.position, restartButtrans.position, 0.5f);
            restartButtrans.position = Vector3.Lerp (NextEnabler.transform.position, restartButtrans.position, 0.5f);
        }

        if (Game.curOptionUI != null)
            Game.curOptionUI.Destroy ();

        if (Game.curPauseUI != null)
            Game.curPauseUI.Destroy ();

        exit = Core.UIs.UI.Create (UIType.MENU_BUTTON, MenuLocate) as MenuButton;

        // Applies the coin bonus: a score of 200 with AddCoinPercent 25 gives 250 coins to hand
        // out.
        remainScore = (int)(Core.Game.Score.GetValue () * (100 + Core.UserData.Buff.AddCoinPercent.GetValue ()) / 100f);

        if (Game.Mode == PlayMode.ENDLESS)
            UserData.Stage.ClearStage (true);

        CurFakeGold = 0;
        goldSet.ChangeFakeGold (CurFakeGold);

        alltime [0] = 0;
        // A score of 250 gives 2.5 seconds for the shown score to reach its final value.
        alltime [1] = ((float)Game.Score.GetValue ()) / TimeOfScore;

        if (Game.CurrentWorld == 1 && Game.CurrentPart == 1) {
            Pritaza.GameSocial.UpdateAchievementHelper ("com.selderio.star.firsttime", InGameCollection.GameSocialArchiveScoreBase, (bool success) => {});
        }

        StartCoroutine (WaitStart ());
    }

    /// <summary>
    /// The chunk is a random 8 to 15, since integer Random.Range excludes its top, capped at what
    /// is left. A chunk of 12 waits 0.12 seconds, so coins flow at about 100 per second.
    /// </summary>
    void GetNextScoreTime ()
    {
        ScoreStartTime = Random.Range (8, 16);
        if (ScoreStartTime > remainScore)
            ScoreStartTime = remainScore;

        ScoreTime = ((float)ScoreStartTime) / TimeOfScore;


    }

    /// <summary>
    /// Starts the count after 0.3 seconds, then shows each star 0.35 seconds apart, assigning the
    /// controller before each Play. allGrads is indexed by star count, so it needs an entry for
    /// every count awarded, zero included.
    /// </summary>
    IEnumerator WaitStart ()
    {
        yield return new WaitForSeconds (0.3f);
        isStart = true;

        if (showStar) {
            for (int i = 0; i < 3; ++i) {
                yield return new WaitForSeconds (0.35f);
                Stars [i].runtimeAnimatorController = InGameCollection.StarResultAnimCtrl;
                if (Game.star.GetValue () >= (i + 1)) {
                    Stars [i].Play ("StarGet");
                    MusicAndSound.PlaySound (ResultStar [i]);
                    GraphicLimited.AddNewFX (InGameCollection.GetStarParticle, Stars [i].transform.position, -2);
                } else {
                    Stars [i].Play ("StarFail");
                }
            }

            yield return null;
            allGrads [Game.star.GetValue ()].SetActive (true);
            Grad.runtimeAnimatorController = InGameCollection.GradResultAnimCtrl;
            Grad.Play ("Grad");
        }

    }

    void Update ()
    {
        if (!isStart)
            return;

        alltime [0] += Time.deltaTime;

        if (remainScore > 0) {

            // Mathf.Lerp clamps, so the shown score stops at the raw score once alltime[0] passes
            // alltime[1]. The bonus shows only in the gold total.
            Score.text = Mathf.Lerp (0, Game.Score.GetValue (), alltime [0] / alltime [1]).ToString ("n0");

            // Zero means no chunk is pending, so a new one is drawn.
            if (ScoreStartTime == 0) {
                GetNextScoreTime ();
            }

            ScoreTime -= Time.deltaTime;

            if (ScoreTime <= 0) {
                remainScore -= ScoreStartTime;

                // Copies the template at a random offset of up to 1.5 units sideways and up to 0.2
                // units down.
                GameObject newGoldx = Instantiate (AddGoldOriginal, new Vector3 (Random.Range (-1.5f, 1.5f), Random.Range (-0.2f, 0)) + AddGoldOriginal.transform.position, Quaternion.identity, transform);

                newGoldx.SetActive (true);

                newGoldx.GetComponent <Text> ().text = "+" + ScoreStartTime.ToString ();

                Gold newGold = new Gold ();
                newGold.trans = newGoldx.transform;
                newGold.startPos = newGold.trans.position;

                // Chunks below 14 pop to 2.5 times size over 0.15 seconds and fly at 7.5 units per
                // second. Chunks of 14 and 15 pop to 3 times size over 0.3 seconds and fly at 4.
                if (ScoreStartTime < 14) {
                    newGold.maxSize = 1.5f;

                    newGold.showTime = 0.15f;

                    newGold.timeRemain = Vector2.Distance (newGold.startPos, GoldLocate.position) / SpeedMovement;
                } else {
                    newGold.maxSize = 2f;
                    newGold.showTime = 0.3f;
                    newGold.timeRemain = Vector2.Distance (newGold.startPos, GoldLocate.position) / (SpeedMovement - 3.5f);
                }

                newGold.gold = ScoreStartTime;

                newGold.moveTime = newGold.timeRemain;
                newGold.maxShowTime = newGold.showTime;



                Add2Golds.Add (newGold);

                ScoreStartTime = 0;

                MusicAndSound.PlaySound (14);
            }

        }

        foreach (Gold g in Add2Golds) {
            if (!g.isActive)
                continue;

            if (g.showTime >= 0) {
                g.showTime -= Time.deltaTime;
                // PingPong over 0 to 2 rises to 1 and falls back. Scale therefore goes from 1 to 1
                // + maxSize at half time and back to 1.
                g.trans.localScale = Vector2.one * (1 + Mathf.PingPong ((1 - g.showTime / g.maxShowTime) * 2, 1) * g.maxSize);
                if (g.showTime <= 0) {
                    g.trans.localScale = Vector2.one;
                }
            } else {
                g.moveTime -= Time.deltaTime;

                // t runs from 0 to 1 as moveTime falls to 0, so the label reaches the gold display
                // exactly on arrival.
                g.trans.position = Vector3.Lerp (g.startPos, GoldLocate.position, 1 - g.moveTime / g.timeRemain);

                if (g.moveTime <= 0) {
                    Destroy (g.trans.gameObject);

                    CurFakeGold += g.gold;

                    goldSet.ChangeFakeGold (CurFakeGold);
                    // Finished labels stay in the list and are skipped, since removing them would
                    // break the foreach.
                    g.isActive = false;
                }
            }
        }
    }

    /// <summary>
    /// From tutorial state 3 on, the fade leads to world select and the item shop; before that it
    /// replays. set2Next stays false, so the same stage is kept.
    /// </summary>
    public void Restart ()
    {
        UserData.Stage.ClearStage (false);


        if (Game.getTutorState () >= 3) {
            Game.black.FadeChange += Wait4Shop;
            Game.State = GameState.SELECT_WORLD;
            MusicAndSound.isMusicFadeOut = true;

            AdsSetting.SetInterstitialAds (Core.UIs.UI.GetUIBG(UIType.ITEM_SHOP));
        } else {
            Game.black.FadeChange += WaitDestroy;
            Game.State = GameState.PLAY;

            if (Game.Mode == PlayMode.NORMAL)
                AdsSetting.SetInterstitialAds (Core.UIs.UI.GetUIBG(UIType.PLAY), Game.StageBG);
            else
                AdsSetting.SetInterstitialAds (Core.UIs.UI.GetUIBG(UIType.PLAY), Game.ChallengeBG);
        }

     }

    /// <summary>
    /// Takes the same routes as Restart but keeps the stage. set2Next makes the fade callback
    /// advance with Get2NextStage(true).
    /// </summary>
    public void Next ()
    {
        if (Game.getTutorState () >= 3) {
            Game.black.FadeChange += Wait4Shop;
            Game.State = GameState.SELECT_WORLD;
            MusicAndSound.isMusicFadeOut = true;
            AdsSetting.SetInterstitialAds (Core.UIs.UI.GetUIBG(UIType.ITEM_SHOP));
        } else {
            Game.black.FadeChange += WaitDestroy;
            Game.State = GameState.PLAY;
            if (Game.Mode == PlayMode.NORMAL)
                AdsSetting.SetInterstitialAds (Core.UIs.UI.GetUIBG(UIType.PLAY), Game.StageBG);
            else
                AdsSetting.SetInterstitialAds (Core.UIs.UI.GetUIBG(UIType.PLAY), Game.ChallengeBG);
        }
        if (Game.curOptionUI != null)
            Game.curOptionUI.Destroy ();

        if (Game.curPauseUI != null)
            Game.curPauseUI.Destroy ();
        set2Next = true;

    }

    bool set2Next = false;

    /// <summary>
    /// Runs when the fade changes. It drops the player blocks, advances if Next was pressed and
    /// destroys the current UI, then waits for the fade to end before opening the item shop.
    /// </summary>
    void Wait4Shop ()
    {
        if (UserData.Stage.PlayerBlocks != null) {
            Destroy (UserData.Stage.PlayerBlocks.obj);
            UserData.Stage.PlayerBlocks = null;
        }

        if (set2Next) {
            Game.Get2NextStage (true);
        }

        if (Game.curUI != null)
            Game.curUI.Destroy ();
        
        Game.black.FadeEnd += createItemShop;
    }

    void createItemShop ()
    {
        ItemShopPanel panel = Core.UIs.UI.Create (UIType.ITEM_SHOP, true) as ItemShopPanel;

       
        // A WorldPlayPanel present by now is handed the shop panel.
        if (Game.curUI is WorldPlayPanel) {
            (Game.curUI as WorldPlayPanel).SetAfterItemShop (panel);
        }
    }

    void WaitDestroy ()
    {
        if (UserData.Stage.PlayerBlocks != null) {
            Destroy (UserData.Stage.PlayerBlocks.obj);
            UserData.Stage.PlayerBlocks = null;
        }

        if (set2Next) {
            Game.Get2NextStage (true);
        }

        if (Game.curUI != null)
            Game.curUI.Destroy ();
    }

    #region implemented abstract members of BaseUI

    /// <summary>
    /// The back action goes through the menu button.
    /// </summary>
    public override void Close ()
    {
        exit.GotoMenu ();
    }

    #endregion

    public void ShareFacebook ()
    {
        Pritaza.Native.ShareLinkToFacebook ("https://play.google.com/apps/testing/com.selderio.star");
    }



    public GameObject ShareButton;
}
