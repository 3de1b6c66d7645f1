/*
 * Drives the in-game HUD: header labels, score and depth counters, the star row, the item button,
 * pause controls and the scripted world 1 tutorial. Awake sets music, background, FX and the
 * per-mode star counters. StartGame then runs StartThis, which replays starting stars, runs
 * tutorial steps, creates the pause button and panel and loads the bought item. In block-destroy
 * mode AddBlockDestroy advances a three-phase star counter; in time attack Update drains one star
 * per third of AllTime once SetTime has run and ready2Destroy is set. SetNewStar and RemoveStar
 * keep Game.star in step with the star animators, and InDestroy undoes the buffs, FX and touch
 * settings changed here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.UIs;
using UnityEngine.UI;
using Core;
using static Core.InGameCollection;
using UIs = Core.UIs;
using UserData = Core.UserData;
using Items = Core.Items;

public class PlayPanel : BaseUI {

    public Text StageTopic;
    public Text ScoreTopic;
    public Text FloorTopic;
    public Button itemButton;
    public Image itemImage;
    public Text itemFloorRemain;
    public Transform ScoreLocate;
    public Transform DeepLocate;
    public Transform PauseLocate;

    public GameObject Star;
    public Animator[] AllStars;
    public Animator[] AllNumbers;
    public Image[] reverseAllStars;
    public Text[] BlockStars;
    /// <summary>
    /// Original x of each time-attack star, captured in Awake so the shake in Update swings around
    /// it instead of drifting.
    /// </summary>
    private float[] xPos = new float[3];
    /// <summary>
    /// Current star phase, 1 to 3; 4 means all phases are over. Star arrays are indexed with phase
    /// - 1 or 3 - phase.
    /// </summary>
    private int phase = 1;

    #region tutorial displayer

    private TutorialComponent tutor;

    #endregion

    #region checker delta time
    public bool UseChecker;
    public Text DeltaTimeChecker;
    #endregion

    #region Time attack mode
    public bool ready2Destroy;
    /// <summary>
    /// Gate for the time-attack countdown in Update; set by SetTime and toggled by StopTime and
    /// ResumeTime.
    /// </summary>
    private bool isTime;
    /// <summary>
    /// Whole time-attack budget in seconds, split evenly across the three stars.
    /// </summary>
    private float AllTime;
    /// <summary>
    /// Seconds spent in the current third; -1 marks the countdown as finished.
    /// </summary>
    private float curTime;
    #endregion

    #region Block Destroy mode
    /// <summary>
    /// Blocks to destroy per star phase, computed once in Awake.
    /// </summary>
    private int oneBlockDestroy;

    /// <summary>
    /// Counts one destroyed block. In block-destroy mode it also ticks the current phase label down
    /// and, when the running total reaches phase * oneBlockDestroy, awards a star and opens the
    /// next phase. With oneBlockDestroy 7, stars come at totals 7, 14 and 21.
    /// </summary>
    public void AddBlockDestroy() {
        Game.BlockDestroy++;
        if(Game.GameType != PlayType.BLOCK_DESTROYER || Game.BlockDestroy == -1) {
            return;
        }

        if (phase <= 3) {
            int index = phase - 1;
            // The label holds the blocks still needed in this phase and is parsed back on every
            // call, so it must stay an integer string.
            BlockStars[index].text = (int.Parse(BlockStars[index].text) - 1).ToString();
            AllNumbers[index].PlayInFixedTime("BlockDestroyerSetNumber", 0,0);

            if (Game.BlockDestroy >= 0 && Game.BlockDestroy >= phase * oneBlockDestroy) {
                BlockStars[phase-1].gameObject.SetActive(false);
                phase++;
                index = phase - 1;
                SetNewStar(true);
                if (phase <= 3) {
                    BlockStars[index].text = oneBlockDestroy.ToString();
                    BlockStars[index].gameObject.SetActive(true);
                }

                if (phase > 3) {
                    // Once all three phases are done the total is negated, so it no longer passes
                    // the >= 0 test above.
                    Game.BlockDestroy *= -1;
                }
            }
        }
    }

    #endregion

    // Use this for initialization
    void Awake() {
        if (UseChecker) {
            DeltaTimeChecker.gameObject.SetActive(true);
        }
        // Tutorial component taken from Startup; StartThis, runItem and OnApplicationFocus all use
        // it.
        tutor = InGameCollection.Startup.tutor;

        #region Setting Add on Canvas Size
        // The add-on canvas is pinned to its parent's centre at a fixed 768 by 1366 size.
        RectTransform adds = AddOnCanvas.GetComponent<RectTransform>();
        adds.anchorMin = Vector2.one * 0.5f;
        adds.anchorMax = Vector2.one * 0.5f;
        adds.sizeDelta = new Vector2(768,1366);
        adds.localScale = Vector3.one;
        adds.localPosition = Vector2.zero;
        #endregion

        #region Check in stage meny and set BG
        // Normal stages use the theme song and stage background; every other mode uses the
        // challenge song and background.
        if (Game.Mode == PlayMode.NORMAL) {
            MusicAndSound.PlayMusic(Game.CurrentTheme.data.themeSong);
            BG.sprite = Game.StageBG;
        } else {
            MusicAndSound.PlayMusic(InGameCollection.Startup.ChallengeSong);
            BG.sprite = Game.ChallengeBG;
        }
        #endregion

        #region Build Topic
        UIs.UI.Create(ID.ScoreNumber, ScoreLocate);
        UIs.UI.Create(ID.DeepNumber, DeepLocate);
        #endregion

        // The star row only appears in normal mode; SetNewStar and RemoveStar do nothing while it
        // is hidden.
        if (Game.Mode == PlayMode.NORMAL) {
            Star.SetActive(true);
        }

        #region BlockDestroy
        if (Game.GameType == PlayType.BLOCK_DESTROYER) {
            // Integer arithmetic: depth 3 gives 24 / 3 - 1 = 7 blocks per star, depth 4 gives 32 /
            // 3 - 1 = 9.
            oneBlockDestroy = Game.GetDeep() * (4 * 2) / 3 - 1;
            BlockStars[phase - 1].text = oneBlockDestroy.ToString();
            BlockStars[phase - 1].gameObject.SetActive(true);
        }
        #endregion

        #region TimeAttack
        else if (Game.GameType == PlayType.TIME_ATTACK) {
            // In time attack the star holder is greyed and the three reverse stars drain instead.
            Star.GetComponent<Image>().color = Color.gray;

            xPos[0] = reverseAllStars[0].rectTransform.localPosition.x;
            xPos[1] = reverseAllStars[1].rectTransform.localPosition.x;
            xPos[2] = reverseAllStars[2].rectTransform.localPosition.x;
        }
        #endregion

        #region FX On
        switch (Game.Mode) {
            case PlayMode.NORMAL:
                // The FX is set up with 100, the same number InDestroy passes to FrontFX.Remove.
                Camera.main.gameObject.AddComponent<FXMorningLight>().Setting(100);
                break;
            case PlayMode.ENDLESS:

                break;
        }
        #endregion

        SetModeHeader();
        // On touch-only devices multi-touch is enabled and touches stop being simulated as mouse
        // input; InDestroy restores both.
        if (!Input.mousePresent) {
            Input.multiTouchEnabled = true;
            Input.simulateMouseWithTouches = false;
        }
    }
    /// <summary>
    /// Shows the item in shop slot 0, treating "+" and "-" as no item. Item 0 is passive: it
    /// applies a 100 coin-percent buff at once and leaves the button disabled, while other ids make
    /// it usable. The icon name comes from column 3 of the item's shop config row.
    /// </summary>
    private void SetItem() {
        string item = Items.Shop.GetBoughtItem(0);

        if (item != "+" && item != "-") {
            itemImage.gameObject.SetActive(true);

            int itemID = int.Parse(item);
            if (itemID == 0) {
                itemButton.interactable = false;
                UserData.Buff.AddCoinPercent.SetValue(100);
            } else {
                itemButton.interactable = true;
            }
            string[] getfrom = ConfigReader.GetItemShopData(itemID);

            itemImage.sprite = Resources.Load<Sprite>("Images/UIs/Shop/UseItems/" + getfrom[3]);
        }
    }
    /// <summary>
    /// Runs on an item button press or key 0. When getTutorState() is 4 and tutorState is 1 (set by
    /// StartThis), it grants a free 10-floor powerup and advances the tutorial; otherwise it
    /// consumes the item bought in slot.
    /// </summary>
    public void runItem(int slot) {
        if (Game.getTutorState() == 4 && Game.tutorState == 1) {
            Game.setTutorState2NextState();

            UserData.Buff.AddPowerupBuff(10);
            itemButton.interactable = false;
            itemImage.gameObject.SetActive(false);
            tutor.ForceClear();
        } else {
            string item = Items.Shop.GetBoughtItem(slot);

            if (item != "+" && item != "-") {
                itemFloorRemain.gameObject.SetActive(true);
                // Items 1 and 2 are floor-limited buffs whose remaining count reaches
                // remainItemBuff through the buff events; item 3 pulls the player back and raises
                // an ice wall.
                switch (int.Parse(item)) {
                    case 1:
                        UserData.Buff.AddPowerupBuff(10);
                        UserData.Buff.ItemPowerupEvent += remainItemBuff;
                        itemFloorRemain.text = "10";
                        break;
                    case 2:
                        UserData.Buff.AddProtectionBuff(20);
                        UserData.Buff.ItemProtectionEvent += remainItemBuff;
                        itemFloorRemain.text = "20";
                        break;
                    case 3:
                        if (Game.isDie) {
                            // break only leaves the switch, so the button below is still disabled.
                            break;
                        }

                        Vector3 go = UserData.Stage.PlayerBlocks.obj.transform.position;
                        // now is x shifted by half the stage width; below -0.5 snaps x to -1, at
                        // or past mSize + 0.5 snaps x to 1. With mSize 6, x -4 gives now -1, so x
                        // becomes -1; x 3.6 gives 6.6, so x becomes 1.
                        float now = go.x + UserData.Stage.mSize / 2f;
                        if (now < -0.5f) {
                            go.x = -1;
                        } else if (now >= UserData.Stage.mSize + 0.5f) {
                            go.x = 1;
                        }
                        // The player is also moved to the current physics line.
                        go.y = -UserData.Stage.CurrentPhysicLine;


                        UserData.Stage.PlayerBlocks.obj.transform.position = go;
                        StartCoroutine(UserData.Buff.SetIceWall(10));
                        // A player that was out of stage is marked back in and starts blinking.
                        if (UserData.Stage.outOfStage) {
                            UserData.Stage.outOfStage = false;
                            ((PlayerMovement)UserData.Stage.PlayerBlocks.movement).Set2Blink();
                        }
                        break;
                }

                itemButton.interactable = false;
                itemImage.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Buff event callback: shows floors left and hides the counter at 0 or below; ignored after
    /// death.
    /// </summary>
    private void remainItemBuff(int remain) {
        if (Game.isDie) {
            return;
        }
        itemFloorRemain.text = remain.ToString();
        if(remain <= 0) {
            itemFloorRemain.gameObject.SetActive(false);
        }
    }
    private void SetModeHeader() {

        // Seven strings: 0-3 are the per-type stage suffixes, 4 the endless title, 5 the score
        // label and 6 the floor label.
        string[] getStage = ConfigReader.GetLanguageConfig(34, 35, 36, 37, 38, 39, 40);
        ScoreTopic.text = getStage[5];
        FloorTopic.text = getStage[6];
        if (Game.Mode == PlayMode.ENDLESS) {
            StageTopic.text = getStage[4];
        } else {
            switch (Game.GameType) {
                case PlayType.CLASSIC_STAGE:
                    // World 2, part 3 reads "2-3 " followed by the suffix for the type.
                    StageTopic.text = Game.CurrentWorld + "-" + Game.CurrentPart + " " + getStage[0];
                    break;
                case PlayType.TIME_ATTACK:
                    StageTopic.text = Game.CurrentWorld + "-" + Game.CurrentPart + " " + getStage[1];
                    break;
                case PlayType.BLOCK_DESTROYER:
                    StageTopic.text = Game.CurrentWorld + "-" + Game.CurrentPart + " " + getStage[2];
                    break;
                case PlayType.STAR_HIDING:
                    StageTopic.text = Game.CurrentWorld + "-" + Game.CurrentPart + " " + getStage[3];
                    break;
            }
        }
    }
    /// <summary>
    /// Replays the starting stars one per second, without sound or particles since isNew is false.
    /// </summary>
    private IEnumerator ShowStar() {
        if (Star.activeSelf) {           
            for (int i = 0; i < Game.startStar; i++) {
                SetNewStar(false);
                yield return new WaitForSeconds(1);
            }
        }       
    }
    public void StartGame() {
        StartCoroutine(StartThis());
    }
    /// <summary>
    /// Steps run in order: starting stars in parallel, tutorial prompts, pause setup, item setup,
    /// then the part 4 follow-ups. Because the part 2 tutorial yields here, the pause button and
    /// item appear only after it ends.
    /// </summary>
    IEnumerator StartThis() {
        StartCoroutine(ShowStar());

        #region Tutorial
        if (Game.CurrentWorld == 1 && Game.CurrentPart == 1) {
            if (Game.getTutorState() == TutorState.INTRO && Game.tutorState == 0) {
                Game.isTutorState = true;

                tutor.reset();
                tutor.Turn(true);
                tutor.MoveToObj(UserData.Stage.ObstructBlocks[0].obj.transform);
                tutor.TurnGodHand(true);
            }
        } else if(Game.CurrentWorld == 1 && Game.CurrentPart == 2 && isTime) {
            if (Game.getTutorState() == TutorState.GO_AFTER_CHOOSE && Game.tutorState == 0) {
                Game.isTutorState = true;
                tutor.Turn(true);
                tutor.MoveTo(Star.transform);
                tutor.TurnGodHand(false);
                // Waits nine tenths of the first star's period, 28.8 s when AllTime is 96; the
                // timer then freezes for 2 s and curTime resets so the first star gets its full
                // period again.
                yield return new WaitForSeconds(AllTime / 3f *9 /10);
                StopTime();
                yield return new WaitForSeconds(2);
                ResumeTime();
                curTime = 0;
                tutor.Clear();

                Game.tutorState = 1;
            }
        } else if(Game.CurrentWorld == 1 && Game.CurrentPart == 4) {
        if (Game.getTutorState() == TutorState.GO_AFTER_FREE_ITEM && Game.tutorState == 0) {
                Game.isTutorState = true;
                tutor.Turn(true);
                tutor.MoveTo(BlockStars[0].transform);
                tutor.TurnGodHand(false);
                yield return new WaitForSeconds(3);
                tutor.Clear();
                tutor.reset(); 
               
                tutor.Turn(true);
                tutor.MoveToObj(UserData.Stage.ObstructBlocks[0].obj.transform);
                tutor.TurnGodHand(true);
                Game.tutorState = 1;
            }
        }


        // This step raises tutorState to 1, the value runItem checks, and shows item 1's icon on a
        // usable button.
        if (Game.getTutorState() == 4 && Game.tutorState == 0) {
            Game.tutorState++;
            itemButton.interactable = true;
            itemImage.gameObject.SetActive(true);
            string[] getfrom = ConfigReader.GetItemShopData(1);
            itemImage.sprite = Resources.Load<Sprite>("Images/UIs/Shop/UseItems/" + getfrom[3]);
           
            Game.isTutorState = true;
            tutor.Turn(true);
            tutor.MoveTo(itemButton.transform);
            tutor.TurnGodHand(true);
        }
        #endregion
        // The pause button and pause panel both get a reference back to this panel, the button
        // also holds the panel object, and the panel starts hidden.
        pause = (PauseButton)UIs.UI.Create(ID.Pause, PauseLocate);
        pause.pp = this;
        pauseButtonComponent = pause.GetComponent<Button>();

        #region Setting Pause Panel
        pauseP = (PausePanel)UIs.UI.Create(ID.PausePanel, true);
        pauseP.pp = this;
        pause.pause = pauseP.gameObject;
        pauseP.gameObject.SetActive(false);
        pauseP._Startup = false;
        #endregion 

        SetItem();

        // Part 4 follow-up: waits while tutorState is 1, at 2 points at the second obstruct block
        // and sets 3, waits while 3, and at 4 shows a last pointer and sets 5.
        if (Game.CurrentWorld == 1 && Game.CurrentPart == 4 && Game.getTutorState() == TutorState.GO_AFTER_FREE_ITEM) {
            while(Game.tutorState == 1) {
                yield return new WaitForEndOfFrame();
            }
            if (Game.tutorState == 2) {
                tutor.Turn(true);
                tutor.MoveTo(BlockStars[0].transform);
                tutor.TurnGodHand(false);
                yield return new WaitForSeconds(3);
                tutor.Clear();
                tutor.reset();

                tutor.Turn(true);
                tutor.MoveToObj(UserData.Stage.ObstructBlocks[1].obj.transform);
                tutor.TurnGodHand(true);
                Game.tutorState = 3;
            }

            while (Game.tutorState == 3) {
                yield return new WaitForEndOfFrame();
            }
            if (Game.tutorState == 4) {
                tutor.Turn(true);
                tutor.MoveTo(BlockStars[0].transform);
                tutor.TurnGodHand(false);
                yield return new WaitForSeconds(3);
                tutor.Clear();
                tutor.reset();

                Game.tutorState = 5;
            }
        }
    }

    // Update is called once per frame
    void Update() {
        // Key 0 mirrors an item button press, only while the button is active and usable.
        if (Input.GetKeyDown(KeyCode.Alpha0) && itemButton.interactable && itemButton.IsActive()) {
            runItem(0);
        }

        if (UseChecker) {
            DeltaTimeChecker.text = FrameRate.rate.ToString("f3");
        }

        // curTime -1 stops this after the third star.
        if (isTime && ready2Destroy && curTime != -1) {
            curTime += Time.deltaTime;
            // p is the fraction left of the current third. AllTime 96 and curTime 8 give p = 1 -
            // 8/32 = 0.75, so 24 is shown.
            float p = 1 - (curTime / (AllTime / 3f));
            reverseAllStars[phase - 1].fillAmount = p;
            float number = (p * (AllTime / 3f));
            if (number <= 1) {
                // Labels run opposite to the stars: phase 1 uses label 2, phase 3 uses label 0.
                // Below one second one decimal is shown.
                BlockStars[3 - phase].text = number.ToString("f1");
            } else {
                BlockStars[3 - phase].text = ((int)number).ToString();
            }

            #region Do Waving
            Vector3 waveTest = reverseAllStars[phase - 1].rectTransform.localPosition;
            float xp = xPos[phase - 1];

            // Shake width and speed grow as time runs out: at p 0.5 the width is 5 and the speed
            // 75, so x swings within 2.5 of its start.
            float shakeWidth = (1 - p) * 10;

            float spfast = 30 * ((1 - p) * 5);

            waveTest.x = xp + Mathf.PingPong(Time.time * spfast, shakeWidth) - shakeWidth / 2;
            reverseAllStars[phase - 1].rectTransform.localPosition = waveTest;
            #endregion
            if (curTime > AllTime / 3f) {
                BlockStars[3 - phase].gameObject.SetActive(false);
                reverseAllStars[phase - 1].rectTransform.localPosition = waveTest;
                // Subtracting one third carries the overshoot into the next phase instead of
                // dropping it.
                curTime -= AllTime / 3f;
                phase++;
                RemoveStar();
                if (phase > 3) {
                    // Stopping here keeps index phase - 1 = 3 from being used on the next frame.
                    curTime = -1;
                } else {
                    BlockStars[3 - phase].gameObject.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Awards the next star: the count in Game.star picks the animator, so stars fill left to
    /// right, and nothing happens with the row hidden or three stars set. New stars also get sound
    /// 11 and, below graphic spec 4, a particle.
    /// </summary>
    public void SetNewStar(bool isNew) {
        int idx = Game.star.GetValue();
        if (!Star.activeSelf) {
            return;
        } else if (idx >= 3) {
            return;
        }

        if (AllStars[idx].runtimeAnimatorController == null) {
            AllStars[idx].runtimeAnimatorController = InGameCollection.StarScoreAnimCtrl;
        }

        AllStars[idx].Play("CreateStar");
        AllStars[idx].SetBool("isNew", isNew);
        if (isNew) {
            MusicAndSound.PlaySound(11);
            if (GraphicLimited.GraphicSpec < 4) {
                GraphicLimited.AddNewFX(InGameCollection.GetStarParticle, AllStars[idx].transform.position, -2);
            }
        }

        if (Game.GameType == PlayType.BLOCK_DESTROYER) {
            Game.ChangeStarText(idx, "1");
        }

        Game.star.SetValue(idx + 1);
    }
    /// <summary>
    /// Takes back a star on each time-attack phase change. idx = 4 - phase runs after phase was
    /// bumped, so phases 2, 3 and 4 remove stars 2, 1 and 0.
    /// </summary>
    public void RemoveStar() {
        if (!Star.activeSelf) {
            return;
        } else if (Game.star.GetValue() == 0) {
            return;
        }
        int idx = 4 - phase;

        if (AllStars[idx].runtimeAnimatorController == null) {
            AllStars[idx].runtimeAnimatorController = InGameCollection.StarScoreAnimCtrl;
        }

        AllStars[idx].Play("RemoveStar");
        MusicAndSound.PlaySound(12);

        Game.ChangeStarText(idx, "0");

        Game.star.SetValue(Game.star.GetValue() - 1);
    }
    #region Add On move to Score
    public Transform AddOnCanvas;
    #endregion

    #region PauseButtons 
    public Button pauseButtonComponent;
    private PauseButton pause;
    private PausePanel pauseP;
    #endregion

    #region Disable for Pause and destroy
    public override void InDestroy()
    {
        UserData.Buff.ResetBuff();
        switch (Game.Mode)
        {
            case PlayMode.NORMAL:
                Core.FrontFX.FrontFX.Remove(100);
                break;
            case PlayMode.ENDLESS:

                break;
        }
        Input.multiTouchEnabled = false;
        Input.simulateMouseWithTouches = true;
    }
    /// <summary>
    /// The back action opens the pause panel unless the pause button is disabled.
    /// </summary>
    public override void Close()
    {
        if (!pauseButtonComponent.interactable)
        {
            return;
        }
        pause.CallPausePanel();
    }

    /// <summary>
    /// Unity calls this on focus gain and loss, and status is not read, so either shows the pause
    /// panel. It is skipped during a tutorial, fade or revive, before the pause button exists or
    /// the game starts, and while out of stage.
    /// </summary>
    public void OnApplicationFocus(bool status)
    {
        if (tutor.activated || Game.black.gameObject.activeSelf || Game.curPauseUI == null || pause == null ||
            Game.curRevive != null || !UserData.Stage.isStartGame || UserData.Stage.outOfStage)
        {
            return;
        }

        pauseP.gameObject.SetActive(true);
    }
    #endregion

    #region Time attack Func
    /// <summary>
    /// Total time is 32 s per unit of depth: depth 3 gives AllTime 96, so each star lasts 32 s and
    /// label 2 shows 32; (int)AllTime / 3 is integer division.
    /// </summary>
    public void SetTime()
    {
        isTime = true;
        AllTime = Core.Game.GetDeep() * (4 * 2) * 4f;

        BlockStars[3 - phase].text = ((int)AllTime / 3).ToString("n0");
        BlockStars[3 - phase].gameObject.SetActive(true);
    }
    /// <summary>
    /// Only in time attack do these change the Update gate, freezing curTime while stopped.
    /// </summary>
    public void StopTime()
    {
        if (Game.GameType == PlayType.TIME_ATTACK)
        {
            isTime = false;
        }
    }
    public void ResumeTime()
    {
        if (Game.GameType == PlayType.TIME_ATTACK)
        {
            isTime = true;
        }
    }
    #endregion
}
