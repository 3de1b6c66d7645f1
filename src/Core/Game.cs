using UnityEngine;
using FontImageX;
using Pritaza;
using Core.UIs;

namespace Core {
    /// <summary>
    /// The game's state, the values of the current run, and the saved progress and settings.
    /// </summary>
    public static class Game {
        // panels
        public static BlackPanel black;
        public static BaseUI curUI;
        public static BaseUI curOptionUI;
        public static PausePanel curPauseUI;
        public static DialogPanel curDialog;
        public static ChoicePanel curRevive;
        public static ShopPanel shopUI;
        public static GachaponResult GachaUI;
        public static FontImage font;

        // flow
        public static GameState State;
        public static PlayMode Mode;
        // Stage.SetPlayType sets it for every stage; the challenge plays the plain kind.
        public static PlayType GameType = PlayType.CLASSIC_STAGE;
        public static int CurrentWorld = 1;
        public static int CurrentPart = 1;
        public static bool isDie;
        public static bool MoveWorldMenu;
        public static int tempStar4Unlock = -1;
        public static bool AddChar;
        public static int tutorState;
        public static bool isTutorState;
        public static int BlockDestroy;

        // theme of the current world, set by SetTheme
        public static ThemeData CurrentTheme;
        public static Sprite StageBG;
        public static Sprite ChallengeBG;

        // run values
        public static EV_int Score = new EV_int();
        public static EV_int Deep = new EV_int();
        public static EV_int star = new EV_int();
        public static int startStar;
        // One character per star slot: "1" collected, "0" not.
        public static string starText = "000";
        // Row of each star block still to place; -1 for none.
        public static int[] starLine = new int[] { -1, -1, -1 };

        public static event System.Action ChangeScore;
        public static event System.Action ChangeDeep;
        public static event System.Action ChangeChar;
        public static event System.Action ChangeGold;
        public static event System.Action ChangeGem;
        public static event System.Action AddPhysicEvent;

        public static void Change4Score() {
            if (ChangeScore != null) ChangeScore();
        }

        public static void Change4Deep() {
            if (ChangeDeep != null) ChangeDeep();
        }

        public static void Change4Char() {
            if (ChangeChar != null) ChangeChar();
        }

        public static void ChangeStarText(int index, string value) {
            starText = starText.Remove(index, 1).Insert(index, value);
        }

        public static void RunPhysicEvent() {
            if (AddPhysicEvent != null) AddPhysicEvent();
        }

        public static void ResetPhysicEvent() {
            AddPhysicEvent = null;
        }

        // Only the blocks listen per stage; the counters' and the shop's events stay.
        public static void ResetStageEvent() {
            AddPhysicEvent = null;
        }

        // currency
        public static EV_int Gold = new EV_int();
        public static EV_int Gem = new EV_int();

        // A negative value spends. The saved balance is the base, so a spend is right even before
        // a counter has loaded it.
        public static void AddGold(int value) {
            Gold.SetValue(PlayerPrefs.GetInt("Gold", 0) + value);
            PlayerPrefs.SetInt("Gold", Gold.GetValue());
            PlayerPrefs.Save();
            if (ChangeGold != null) ChangeGold();
        }

        public static void AddGem(int value) {
            Gem.SetValue(PlayerPrefs.GetInt("Gem", 0) + value);
            PlayerPrefs.SetInt("Gem", Gem.GetValue());
            PlayerPrefs.Save();
            if (ChangeGem != null) ChangeGem();
        }

        public static void LoadGold() {
            Gold.SetValue(PlayerPrefs.GetInt("Gold", 0));
            if (ChangeGold != null) ChangeGold();
        }

        public static void LoadGem() {
            Gem.SetValue(PlayerPrefs.GetInt("Gem", 0));
            if (ChangeGem != null) ChangeGem();
        }

        // settings: 1 on, 0 off
        public static int MusicOn = 1;
        public static int SoundOn = 1;
        public static int VibrateOn = 1;

        public static void LoadSettingToggle() {
            MusicOn = PlayerPrefs.GetInt("Music", 1);
            SoundOn = PlayerPrefs.GetInt("Sound", 1);
            VibrateOn = PlayerPrefs.GetInt("Vibrate", 1);
        }

        public static void SetMusic(bool mute) {
            MusicOn = mute ? 0 : 1;
            PlayerPrefs.SetInt("Music", MusicOn);
            PlayerPrefs.Save();
            MusicAndSound.TurnMusic(mute);
        }

        public static void SetSound(bool on) {
            SoundOn = on ? 1 : 0;
            PlayerPrefs.SetInt("Sound", SoundOn);
            PlayerPrefs.Save();
        }

        public static void SetVibrate(bool on) {
            VibrateOn = on ? 1 : 0;
            PlayerPrefs.SetInt("Vibrate", VibrateOn);
            PlayerPrefs.Save();
        }

        public static void LoadLanguage() {
            ConfigReader.SetLanguage(PlayerPrefs.GetInt("Language", 0));
        }

        public static void SetLanguage(int select) {
            PlayerPrefs.SetInt("Language", select);
            PlayerPrefs.Save();
            ConfigReader.SetLanguage(select);
        }

        // worlds
        public static int getWorldChoose() {
            return PlayerPrefs.GetInt("WorldChoose", 1);
        }

        public static void setWorldChoose(int world) {
            PlayerPrefs.SetInt("WorldChoose", world);
            PlayerPrefs.Save();
        }

        public static bool GetUnlockWorld(int world) {
            return world == 1 || PlayerPrefs.GetInt("World" + world, 0) == 1;
        }

        public static int GetUnlockWorldCoinCost(int world) {
            return (world - 1) * 5000;
        }

        public static int GetUnlockWorldGemCost(int world) {
            return (world - 1) * 50;
        }

        public static bool SetWorldUnlockByCoin(int world) {
            int cost = GetUnlockWorldCoinCost(world);
            if (Gold.GetValue() < cost) return false;
            AddGold(-cost);
            PlayerPrefs.SetInt("World" + world, 1);
            PlayerPrefs.Save();
            return true;
        }

        public static bool SetWorldUnlockByGem(int world) {
            int cost = GetUnlockWorldGemCost(world);
            if (Gem.GetValue() < cost) return false;
            AddGem(-cost);
            PlayerPrefs.SetInt("World" + world, 1);
            PlayerPrefs.Save();
            return true;
        }

        // Loads the current world's theme: block data and song, play backgrounds, the stage
        // materials (4 pipe, 6 way, 7 floor, 14 pole floor) and the six stage icons (0 locked,
        // then one per stage kind as StagePlayButton picks them).
        public static void SetTheme() {
            string theme = ConfigReader.GetThemeData(CurrentWorld);
            GameObject themePrefab = Resources.Load<GameObject>("Prefabs/Themes/" + theme);
            CurrentTheme = (themePrefab != null) ? themePrefab.GetComponent<ThemeData>() : null;
            StageBG = Resources.Load<Sprite>("Images/InPlay/" + theme + "/StageBG");
            ChallengeBG = Resources.Load<Sprite>("Images/InPlay/" + theme + "/ChallengeBG");
            InGameCollection.allMaterials[4] = Resources.Load<Material>("Materials/" + theme + "/PipeMat");
            InGameCollection.allMaterials[6] = Resources.Load<Material>("Materials/" + theme + "/WayMat");
            InGameCollection.allMaterials[7] = Resources.Load<Material>("Materials/" + theme + "/FloorMat");
            InGameCollection.allMaterials[14] = Resources.Load<Material>("Materials/" + theme + "/PoleFloorMat");
            InGameCollection.allStageIcons.Clear();
            for (int i = 0; i < 6; i++)
                InGameCollection.allStageIcons.Add(Resources.Load<Sprite>("Images/UIs/SelectPlay/" + theme + "/stage" + i));
        }

        // story stages
        // Stage length in chunks of 8 rows: world 1 starts at 1, each part adds 0.4.
        public static int GetDeep() {
            return (int)(InGameCollection.WorldStartDeep * CurrentWorld + InGameCollection.PartDeepMod * CurrentPart);
        }

        public static int GetSeed() {
            return CurrentWorld * 1000 + CurrentPart;
        }

        // A stage opens once the one before it has been cleared, which is when its best depth is
        // saved.
        public static bool GetEnableNonEndless(int world, int part) {
            return part == 1 || PlayerPrefs.GetInt("Best" + world + "-" + (part - 1), -1) != -1;
        }

        public static int GetNonEndlessStar(int world, int part) {
            return PlayerPrefs.GetInt("Star" + world + "-" + part, 0);
        }

        public static string GetNonEndlessStarCode() {
            return PlayerPrefs.GetString("StarCode" + CurrentWorld + "-" + CurrentPart, "000");
        }

        // Only the star stages have star blocks: their pending stars sit at a quarter, a half and
        // three quarters of the stage's rows.
        public static void SetNonEndlessStar() {
            bool hasBlocks = GameType == PlayType.CLASSIC_STAGE || GameType == PlayType.STAR_HIDING;
            for (int i = 0; i < 3; i++)
                starLine[i] = (hasBlocks && starText[i] != '1') ? GetDeep() * 8 * (i + 1) / 4 : -1;
        }

        public static int GetNonEndlessLastDeep() {
            return PlayerPrefs.GetInt("Last" + CurrentWorld + "-" + CurrentPart, -1);
        }

        public static int GetNonEndlessBestDeep() {
            return PlayerPrefs.GetInt("Best" + CurrentWorld + "-" + CurrentPart, -1);
        }

        // Coins are credited here with the coin buff, before the play panel's destroy resets it.
        public static void ApplyNonEndlessScore(bool updateScore) {
            string stage = CurrentWorld + "-" + CurrentPart;
            PlayerPrefs.SetInt("Last" + stage, Deep.GetValue());
            if (updateScore) {
                PlayerPrefs.SetInt("Best" + stage, System.Math.Max(GetNonEndlessBestDeep(), Deep.GetValue()));
                if (star.GetValue() > GetNonEndlessStar(CurrentWorld, CurrentPart)) {
                    PlayerPrefs.SetInt("Star" + stage, star.GetValue());
                    PlayerPrefs.SetString("StarCode" + stage, starText);
                }
                AddGold((int)(Score.GetValue() * (100 + UserData.Buff.AddCoinPercent.GetValue()) / 100f));
            }
            PlayerPrefs.Save();
        }

        public static bool Get2NextStage(bool apply) {
            bool hasNext = Mode == PlayMode.NORMAL && CurrentPart < InGameCollection.MaxPart;
            if (hasNext && apply)
                CurrentPart++;
            return hasNext;
        }

        public static void UpdateDieCollect() {
            PlayerPrefs.SetInt("Die", PlayerPrefs.GetInt("Die", 0) + 1);
            PlayerPrefs.Save();
        }

        // Reports world 1's star mastery, as the world select does.
        public static void CheckArchrivement() {
            if (CurrentWorld != 1) return;
            int stars = 0;
            for (int part = 1; part <= InGameCollection.MaxPart; part++)
                stars += GetNonEndlessStar(1, part);
            GameSocial.UpdateAchievementHelper("com.selderio.star.candymastery",
                InGameCollection.GameSocialArchiveScoreBase * stars / (InGameCollection.MaxPart * 3), (bool success) => { });
        }

        // challenge mode
        public static int GetEndlessLastDeep() {
            return PlayerPrefs.GetInt("EndlessLast" + CurrentWorld, -1);
        }

        public static int GetEndlessBestDeep() {
            return GetEndlessBestDeep(CurrentWorld);
        }

        public static int GetEndlessBestDeep(int world) {
            return PlayerPrefs.GetInt("EndlessBest" + world, -1);
        }

        public static void ApplyEndlessScore() {
            PlayerPrefs.SetInt("EndlessLast" + CurrentWorld, Deep.GetValue());
            PlayerPrefs.SetInt("EndlessBest" + CurrentWorld, System.Math.Max(GetEndlessBestDeep(), Deep.GetValue()));
            PlayerPrefs.Save();
            AddGold((int)(Score.GetValue() * (100 + UserData.Buff.AddCoinPercent.GetValue()) / 100f));
        }

        // characters: the first one is owned from the start
        public static int useCharID;

        public static void GetCharSave() {
            useCharID = PlayerPrefs.GetInt("UseChar", 0);
        }

        public static void SelectChar(int id) {
            useCharID = id;
            PlayerPrefs.SetInt("UseChar", id);
            PlayerPrefs.Save();
        }

        // 0 not owned, 1 owned, 2 the one in use, which leads the menu's character row.
        public static int GetCharState(int id) {
            if (id != 0 && PlayerPrefs.GetInt("Char" + id, 0) == 0) return 0;
            return id == useCharID ? 2 : 1;
        }

        public static bool CheckCanBuyChar(int id, ValueType priceType) {
            if (priceType == ValueType.COIN)
                return Gold.GetValue() >= int.Parse(ConfigReader.GetCharConfig(id, new string[] { "price" })[0]);
            return Gem.GetValue() >= int.Parse(ConfigReader.GetCharConfig(id, new string[] { "gem" })[0]);
        }

        // NONE is free: the gachapon prize.
        public static bool AddNewChar(int id, ValueType priceType) {
            if (priceType != ValueType.NONE) {
                if (!CheckCanBuyChar(id, priceType)) return false;
                if (priceType == ValueType.COIN)
                    AddGold(-int.Parse(ConfigReader.GetCharConfig(id, new string[] { "price" })[0]));
                else
                    AddGem(-int.Parse(ConfigReader.GetCharConfig(id, new string[] { "gem" })[0]));
            }
            PlayerPrefs.SetInt("Char" + id, 1);
            PlayerPrefs.Save();
            AddChar = true;
            return true;
        }

        // The saved first-purchase mark of gem pack i; the shop offers the first-time bonus while
        // it differs from the remote "FirstTime" value.
        public static string GetFirstTimeSave(int i) {
            return PlayerPrefs.GetString("FirstTime" + i, string.Empty);
        }

        // tutorials: the first-run track 0..5 and the challenge track 0..3
        public static int getTutorState() {
            return PlayerPrefs.GetInt("Tutor", 0);
        }

        public static void setTutorState2NextState() {
            PlayerPrefs.SetInt("Tutor", getTutorState() + 1);
            PlayerPrefs.Save();
        }

        public static int getTutorState2() {
            return PlayerPrefs.GetInt("Tutor2", 0);
        }

        public static void setTutor2Go() {
            PlayerPrefs.SetInt("Tutor2", getTutorState2() + 1);
            PlayerPrefs.Save();
        }

        // The player's touch effect, sized by the hit's strength.
        public static void CreateTouchFXs(Vector2 point, float strength) {
            GameObject fx = GameObject.Instantiate(InGameCollection.touchParticle);
            fx.transform.position = point;
            fx.GetComponent<GroundTouchComponent>().Setting(strength);
        }
    }
}
