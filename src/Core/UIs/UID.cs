// UI prefab ids: the keys of Resources/AllConfigs/UIConfig, read by ConfigReader.GetUIRef. The
// classes below are names used in different places for the same ids; one prefab has one id in all
// of them. Id 9 (StagePlayButton) is loaded from the theme folder.
namespace Core.UIs {
    public static class UID { public const int Blackboard = 1, Menu = 2, Setting = 4, World = 14, Result = 21, SelectWorld = 30, Dialog = 35; }

    public static class UIType { public const int GOLD_AMOUNT = 3, PLAY = 14, MENU_BUTTON = 19, CHOICE_BUTTON = 37, GEM_AMOUNT = 38, ITEM_SHOP = 40; }

    public static class UIIndex { public const int InGameGainScore = 34; }

    public static class UIList { public const int BASE_GOLD = 3, SHOP_SLOT = 32, BASE_GEM = 38; }
}

namespace Core {
    partial class InGameCollection {
        public static class ID {
            public const int Setting = 4, ScoreNumber = 11, DeepNumber = 12, Pause = 13, PausePanel = 15, SettingMusicToggle = 16,
                SettingSoundToggle = 17, SettingVibrateToggle = 18, Menu = 19, SettingMoreGame = 20, Shop = 31;
        }

        public static class UIRef {
            public const int Golds = 3, ShopButton = 5, SettingButton = 6, ArchriveButton = 7, ScoreUsButton = 8, WorldButton = 10,
                Fade = 14, PauseMenu = 19, MusicPause = 22, SoundPause = 23, VibratePause = 24, Fade2 = 30, Gems = 38, GeneralItemShop = 40;
        }
    }
}
