/*
 * Builds a world's play screen: menu, currency and shop widgets, one stage button per part with
 * the star total, and challenge and leaderboard buttons gated by a star threshold. Awake does the
 * setup and drives the tutorial pointer. SetTutorial runs at fade end or when the item shop's back
 * event fires, and may open the tutorial dialog whose yes leads to NextTutorialChallenge. SignIn,
 * ShowRequireDialog and LeaderBoard share curStar for the star gate.
 */
using Core.UIs;
using UnityEngine;
using UnityEngine.UI;

public class WorldPlayPanel : BaseUI
{
    public Transform MenuLocate, ShopLocate, GemLocate, CoinLocate, StageStorage;
    public ScrollRect sc4Tutor;
    public Text starScore, ChallengeText, bestFloor;
    public Image rankingButtonImage;
    public Sprite[] platformRanking;

    public GameObject UnlockObj;
    public Text UnlockChallenge;
    public Button comPlay, comLead;
    public Animator comUnlock;

    /// <summary>
    /// Sum of stars earned over all parts of the current world, filled in by Awake.
    /// </summary>
    int curStar;

    public Text endlessMode, storyMode;

    MenuButton exit;

    void Awake()
    {
        Core.MusicAndSound.PlayMusic(Core.InGameCollection.Startup.TitleSong);

        endlessMode.text = Core.ConfigReader.GetLanguageConfig(new int[] { 27 })[0];

        storyMode.text = Core.ConfigReader.GetWorldName(Core.Game.CurrentWorld);

        bestFloor.text = Core.ConfigReader.GetLanguageConfig(new int[] { 28 })[0];

        exit = UI.Create(UIType.MENU_BUTTON, MenuLocate) as MenuButton;

        var gold = UI.Create(UIType.GOLD_AMOUNT, CoinLocate) as GoldPanel;
        gold.SetBG(true);

        var gem = UI.Create(UIType.GEM_AMOUNT, GemLocate) as GemPanel;
        gem.SetBG(true);

        var shop = UI.Create(Core.InGameCollection.UIRef.ShopButton, ShopLocate) as ShopButton;
        shop.type = 0;
        shop.select = 1;

        curStar = 0;
        int maxStar = 0;
        // Each part can give up to 3 stars, so 10 parts make a maximum of 30 and a label like
        // 17/30.
        for (int i = 0; i < Core.InGameCollection.MaxPart; i++)
        {
            StagePlayButton temp = UI.Create(9, StageStorage) as StagePlayButton;
            temp.panel = this;
            curStar += temp.Setting(Core.Game.CurrentWorld, i + 1);
            maxStar += 3;
            // In world 1 before any tutorial, the tutorial hand points at the first stage and
            // vertical scrolling is locked.
            if ((i == 0) && (Core.Game.getTutorState() == Core.TutorState.NONE) && (Core.Game.CurrentWorld == 1))
            {
                Core.InGameCollection.Startup.tutor.Turn(true);
                Core.InGameCollection.Startup.tutor.MoveTo(temp.transform);
                Core.InGameCollection.Startup.tutor.TurnGodHand(true);
                sc4Tutor.vertical = false;
            }
        }

        starScore.text = curStar + "/" + maxStar;
        if (curStar >= Core.InGameCollection.unlockChallengeByStar)
        {
            if ((Core.Game.CurrentWorld == 1) && (Core.Game.getTutorState2() == 0))
            {
                Core.Game.setTutor2Go();
            }


            // tempStar4Unlock holds the star total from the previous visit. The unlock animation
            // plays only if that total was under the threshold, meaning the gate was crossed since
            // then, and -1 skips it. UnlockObj is moved three parents up before animating;
            // otherwise it is hidden.
            if ((Core.Game.tempStar4Unlock < Core.InGameCollection.unlockChallengeByStar) && (Core.Game.tempStar4Unlock != -1))
            {
                UnlockObj.transform.SetParent(UnlockObj.transform.parent.parent.parent);
                comUnlock.enabled = true;
                comUnlock.Play("UnlockCompetitveMode");
            }
            else
            {
                UnlockObj.SetActive(false);
            }

            comPlay.GetComponent<Animator>().Play("curiusButton");
            comPlay.interactable = true;
            comLead.interactable = true;
        }
        else
        {
            UnlockChallenge.text = Core.InGameCollection.unlockChallengeByStar.ToString();
        }
        // Stored for the comparison on the next visit.
        Core.Game.tempStar4Unlock = curStar;

        if (Core.Game.CurrentWorld == 1)
        {
            // Reports progress as the base score scaled by the star share, e.g. a base of 100 with
            // 15 of 30 stars gives 50. The result callback is ignored.
            Pritaza.GameSocial.UpdateAchievementHelper(
                "com.selderio.star.candymastery",
                Core.InGameCollection.GameSocialArchiveScoreBase * curStar / maxStar,
                (bool success) =>
                {
                }
            );

            if ((Core.Game.getTutorState2() == Core.TutorState2.CLEAR_STAGE_PLS_CHAL) && (Core.Game.curDialog == null))
            {
                comLead.interactable = false;
                comPlay.interactable = true;
                Core.InGameCollection.Startup.tutor.Turn(true);
                Core.InGameCollection.Startup.tutor.MoveTo(comPlay.transform);
                Core.InGameCollection.Startup.tutor.TurnGodHand(true);
            }
        }

        // If the fade-in is still running, SetTutorial waits for its end; otherwise Awake does not
        // call it.
        if (!Core.Game.black.CheckEndFade())
        {
            Core.Game.black.FadeEnd += new BlackPanel.ChangeEvent(SetTutorial);
        }

        int tempDeep = Core.Game.GetEndlessBestDeep(Core.Game.CurrentWorld);
        // -1 means no best depth yet, so a language string replaces the number.
        if (tempDeep == -1)
        {
            ChallengeText.text = Core.ConfigReader.GetLanguageConfig(new int[] { 8 })[0];
        }
        else
        {
            ChallengeText.text = tempDeep.ToString();
        }

        // The leaderboard stays disabled while a sign-in is in progress. When no sign-in is
        // running, a signed-out player has it disabled, and a signed-in one keeps the star gate
        // and the tutorial's choice.
        if (Core.AdsSetting.LoginingGameSocial)
        {
            comLead.interactable = false;
        }
        else
        {
            SignIn();
        }
    }

    public void SetAfterItemShop(ItemShopPanel itemShop)
    {
        // Lets the tutorial dialog show once the player backs out of the item shop.
        itemShop.AddBackEvent += new ItemShopPanel.AddEvent(SetTutorial);
    }

    public void SetTutorial()
    {
        if ((Core.Game.CurrentWorld == 1) && (Core.Game.getTutorState2() == Core.TutorState2.UNLOCK_STAGE_BUTTON))
        {
            // The dialog uses language entries 15 and 11 and a fixed button. Accepting it moves
            // the tutorial pointer to the challenge play button.
            DialogPanel yesnoUI = UI.Create(UID.Dialog, Core.Game.black.transform) as DialogPanel;

            yesnoUI.Set2FixButton();
            var tutorString = Core.ConfigReader.GetLanguageConfig(new int[] { 15, 11 });
            yesnoUI.Setting(tutorString[0], tutorString[1], string.Empty);
            yesnoUI.YesEvent += new DialogPanel.AddEvent(NextTutorialChallenge);

            sc4Tutor.vertical = false;
        }


    }

    public void SignIn()
    {
        if (Pritaza.GameSocial.IsAuthenticated())
        {
            // Index 1 of platformRanking shows when authenticated, index 0 otherwise.
            rankingButtonImage.sprite = platformRanking[1];
            comLead.interactable = comLead.interactable && curStar >= Core.InGameCollection.unlockChallengeByStar;
        }
        else
        {
            rankingButtonImage.sprite = platformRanking[0];
            comLead.interactable = false;
        }
    }

    public void NextTutorialChallenge()
    {
        Core.Game.setTutor2Go();
        comLead.interactable = false;
        comPlay.interactable = true;
        Core.InGameCollection.Startup.tutor.Turn(true);
        Core.InGameCollection.Startup.tutor.MoveTo(comPlay.transform);
        Core.InGameCollection.Startup.tutor.TurnGodHand(true);
    }

    public void ShowRequireDialog()
    {
        Core.MusicAndSound.RunButtonFX();

        DialogPanel yesnoUI = UI.Create(UID.Dialog, Core.Game.black.transform) as DialogPanel;

        var tutorString = Core.ConfigReader.GetLanguageConfig(new int[] { 6, 11 });
        // Fills the first language string with the remaining count, e.g. a threshold of 20 and 14
        // stars insert "/star6".
        int starsNeeded = Core.InGameCollection.unlockChallengeByStar - curStar;
        yesnoUI.Setting(string.Format(tutorString[0], "/star" + starsNeeded), tutorString[1], string.Empty);
        yesnoUI.YesEvent += new DialogPanel.AddEvent(QuitUnlock);
    }

    public void QuitUnlock()
    {
    }

    public void Play()
    {
        Core.MusicAndSound.RunButtonFX();
        // Endless mode is set before the item shop opens.
        Core.Game.Mode = Core.PlayMode.ENDLESS;
        UI.Create(UIType.ITEM_SHOP, true);
    }

    public void LeaderBoard()
    {
        // The leaderboard screen opens only once the star gate is met, even if the button is
        // enabled.
        if (curStar >= Core.InGameCollection.unlockChallengeByStar)
        {
            UI.Create(43, Core.Game.black.transform);
        }
    }

    public override void Close()
    {
        // Closing goes through the menu button created in Awake.
        exit.GotoMenu();
    }
}
