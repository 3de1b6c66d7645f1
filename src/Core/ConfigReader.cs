/*
 * Reads game settings from encoded text files under Resources and returns the values stored for
 * requested keys. Each reader loads a TextAsset and passes its text with a list of key names to
 * GetConfigData, then unloads the asset and returns or converts the matching values. Language
 * state is shared between calls: SetLanguage stores the chosen index and the language file path,
 * and GetLanguageConfig, GetWorldName and GetGachaponData read them later, so SetLanguage should
 * run before those. Character readers combine the list file CharConfig with one file per
 * character, and they build CharData entries from each character's folder of sprites and prefabs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dml;

namespace Core {
        public class ConfigReader {
        /// <summary>
        /// Index of the chosen language. It stays 0 until SetLanguage runs and is added to the end
        /// of per-language keys, such as "1name0" for world 2.
        /// </summary>
        private static int LanguageSelect = 0;
        /// <summary>
        /// Value read from LanguageSetting for the chosen index. Here it is only handed back by
        /// GetLanguageResourceString.
        /// </summary>
        private static string LanguageLoader = string.Empty;
        /// <summary>
        /// Resources path of the language text file, built by SetLanguage. It is empty until then.
        /// </summary>
        private static string LanguageFile = string.Empty;
        /// <summary>
        /// Key names in the language file, looked up by position: GetLanguageConfig(16) asks for
        /// "CharBuyTop". The trailing numbers count from one, so each is one above the index a
        /// caller passes.
        /// </summary>
        private static readonly string[] LanguageConfigName = new string[] { 
            "SettingLanguage",
            "Continue",
            "TopicUnlockWorldCant",
            "ContentUnlockWorldCant",
            "TopicUnlockWorldCan",
            "ContentUnlockWorldCan",
            "TopicUnlockModeCant",
            "ContentUnlockModeCant",
            "NeverPlay",
            "Unlock",
            "Buy",
            "OK",
            "Cancel",
            "IAPSuccess",
            "IAPFail",
            "UnlockWorld1Challenge",
            "CharBuyTop",                       // 17
            "CharBuyContent",
            "ExitMenuContent",
            "RestartButton",

            "ReviveButton",                     // 21
            "ReviveByAdsButton",
            "ReviveTop",
            "ReviveContent",
            "TimeUp",

            "ReplaceBuyDetail",                 // 26
            "CantBuyDetail",
            "Challenge",
            "BestFloor",
            "SelectBoosters",
            "Stage",
            "Shop",
            "Select",
            "Selected",

            "CollectStarMode",                  // 35
            "TimeAttackMode",
            "DestroyerMode",
            "HiddenStarMode",
            "ChallengeMode",
            "Score",
            "Floor",

            "RestartTopic",                     // 42
            "RestartButton",
            "ResurrectTopic",
            "WatchAdResurrect",
            "WatchAd",

            "GainChar",                         // 47
            "1DayNotify",
            "3DayNotify",
            "5DayNotify"
        };

        public static void SetLanguage(int select) {
            LanguageSelect = select;

            // The setting file maps each language index, written as a decimal string key, to a
            // value for that language.
            TextAsset langConfig = Resources.Load("AllConfigs/LanguageSetting") as TextAsset;

            LanguageLoader = ConfigReader.GetConfigData(langConfig.text, new string[]{
                LanguageSelect.ToString()
            })[0];
            // Language files use the same index, so select 2 reads AllConfigs/Language2.
            LanguageFile = "AllConfigs/Language" + select.ToString();

            // Because the asset is unloaded after parsing, the next call loads the file again.
            Resources.UnloadAsset(langConfig);
        }

        public static int GetLanguageSelect {
            get {
                return (LanguageSelect);
            }
        }

        public static string GetLanguageResourceString() {
            return (LanguageLoader);
        }

        /// <summary>
        /// Turns topic numbers into key names through LanguageConfigName, then reads them all in
        /// one pass over the language file. Results keep the order of the arguments, and a key
        /// missing from the file gives null. An index outside the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string[] GetLanguageConfig(params int[] topics) {
            string[] topicNames = new string[topics.Length];
            for (int i = 0; i < topics.Length; i++) {
                topicNames[i] = LanguageConfigName[topics[i]];
            }

            TextAsset langConfig = Resources.Load(LanguageFile) as TextAsset;

            string[] result = ConfigReader.GetConfigData(langConfig.text, topicNames);

            Resources.UnloadAsset(langConfig);

            return (result);
        }

        /// <summary>
        /// CharConfig maps each character id, as a string key, to its folder name under
        /// Prefabs/Chars.
        /// </summary>
        public static string GetCharFolder(int charID) {
            TextAsset charConfig = Resources.Load("AllConfigs/CharConfig") as TextAsset;

            string result = ConfigReader.GetConfigData(charConfig.text, new string[]{
                charID.ToString()
            })[0];

            Resources.UnloadAsset(charConfig);

            return (result);
        }

        public static GameObject GetCharForUse(int charID) {
            // The prefab is expected at Prefabs/Chars/<folder>/char, the same path GetAllCharData
            // uses.
            return (Resources.Load<GameObject>("Prefabs/Chars/" + GetCharFolder(charID) + "/char"));
        }

        /// <summary>
        /// Builds one CharData per character listed in CharConfig, in id order from 0 to total - 1,
        /// with sprites and prefab loaded from that character's folder.
        /// </summary>
        public static List<CharData> GetAllCharData() {
            List<CharData> AllDatas = new List<CharData>();

            // read total set
            TextAsset charConfig = Resources.Load("AllConfigs/CharConfig") as TextAsset;
            int total = int.Parse(ConfigReader.GetConfigData(charConfig.text, new string[] { "total" })[0]);

            // make topics
            string[] topics = new string[total];
            // The keys are "0", "1" and so on, so the single GetConfigData pass returns folders
            // indexed by id.
            for (int i = 0; i < total; i++) {
                topics[i] = i.ToString();
            }

            string[] charFolders = ConfigReader.GetConfigData(charConfig.text, topics);

            int sel = 0;
            foreach (string sFol in charFolders) {
                CharData t = new CharData();

                t.folder = sFol;
                // The id is the position in CharConfig, so it matches the number in the
                // per-character file AllConfigs/Char<id>.
                t.id = sel;
                t.icon = Resources.Load<Sprite>("Prefabs/Chars/" + sFol + "/icon_char");
                t.item = Resources.Load<Sprite>("Prefabs/Chars/" + sFol + "/item_char");
                t.prefabs = Resources.Load<GameObject>("Prefabs/Chars/" + sFol + "/char");

                AllDatas.Add(t);

                sel++;
            }

            Resources.UnloadAsset(charConfig);

            return (AllDatas);
        }

        /// <summary>
        /// Loads characters the same way as GetAllCharData, then groups them by the "rank" value in
        /// each AllConfigs/Char&lt;id&gt; file. With c2s true the order is C, B, A, S; with false
        /// it is S, A, B, C. Within a rank, characters keep id order.
        /// </summary>
        public static List<CharData> GetAllCharDataByOrder(bool c2s) {
            List<CharData> sortedData = new List<CharData>();

            Dictionary<string, List<CharData>> collectorData = new Dictionary<string, List<CharData>>();

            // read total set
            TextAsset charConfig = Resources.Load("AllConfigs/CharConfig") as TextAsset;
            int total = int.Parse(ConfigReader.GetConfigData(charConfig.text, new string[] { "total" })[0]);

            // make topics
            string[] topics = new string[total];
            for (int i = 0; i < total; i++) {
                topics[i] = i.ToString();
            }

            string[] charFolders = ConfigReader.GetConfigData(charConfig.text, topics);

            int sel = 0;
            foreach (string sFol in charFolders) {
                CharData t = new CharData();

                t.folder = sFol;
                t.id = sel;
                t.icon = Resources.Load<Sprite>("Prefabs/Chars/" + sFol + "/icon_char");
                t.item = Resources.Load<Sprite>("Prefabs/Chars/" + sFol + "/item_char");
                t.prefabs = Resources.Load<GameObject>("Prefabs/Chars/" + sFol + "/char");

                // Each character's own file is loaded and parsed here, so one call reads
                // CharConfig plus total more files.
                string rank = GetCharConfig(sel, new string[]{
                    "rank"
                })[0];

                if (!collectorData.ContainsKey(rank))
                { collectorData.Add(rank, new List<CharData>()); }

                collectorData[rank].Add(t);

                sel++;
            }

            // Only these four ranks are copied out; characters with any other rank value are
            // grouped but not returned.
            string[] ranks = new string[] { "C", "B", "A", "S" };
            if (!c2s) { ranks = new string[] { "S", "A", "B", "C" }; }

            // collect by rank order
            for (int i = 0; i < ranks.Length; i++) {
                // The dictionary indexer needs every listed rank to appear in at least one
                // character file; a rank with no character raises KeyNotFoundException.
                sortedData.AddRange(collectorData[ranks[i]]);
            }

            Resources.UnloadAsset(charConfig);

            return (sortedData);
        }

        /// <summary>
        /// Reads the given keys from the character's own file, AllConfigs/Char&lt;id&gt;, and
        /// returns them in the order requested.
        /// </summary>
        public static string[] GetCharConfig(int id, string[] topics) {
            TextAsset config = Resources.Load("AllConfigs/Char" + id.ToString()) as TextAsset;
            string[] result = ConfigReader.GetConfigData(config.text, topics);

            Resources.UnloadAsset(config);

            return (result);
        }

        public static int GetTotalGoldData() {
            TextAsset coinConfig = Resources.Load("AllConfigs/CoinConfig") as TextAsset;

            // The "total" key holds how many coin packs there are. int.Parse throws if the value
            // is absent or not a whole number.
            int total = int.Parse(ConfigReader.GetConfigData(coinConfig.text, new string[] { "total" })[0]);

            Resources.UnloadAsset(coinConfig);

            return (total);
        }

        public static string[] GetGoldData(int GoldID) {
            TextAsset coinConfig = Resources.Load("AllConfigs/CoinConfig") as TextAsset;

            // Pack n is stored under the keys "n", "nprice" and "nimage". GoldID 2 returns the
            // values of "2", "2price" and "2image", in that order.
            string[] result = ConfigReader.GetConfigData(coinConfig.text, new string[] { GoldID.ToString(), (GoldID + "price"), (GoldID + "image") });

            Resources.UnloadAsset(coinConfig);

            return (result);
        }

        public static int GetGemRecieve(int GemID) {
            TextAsset gemConfig = Resources.Load("AllConfigs/GemConfig") as TextAsset;

            // The key is the gem id itself, and its value is parsed as the amount received.
            int result = int.Parse(ConfigReader.GetConfigData(gemConfig.text, new string[] { GemID.ToString() })[0]);

            Resources.UnloadAsset(gemConfig);

            return (result);
        }

        /// <summary>
        /// Iterator over the gem packs. total is written to the returner before the first item,
        /// then each step yields the values for "&lt;i&gt;id" and "&lt;i&gt;image". The asset is
        /// unloaded only when the caller moves past the last item.
        /// </summary>
        public static IEnumerator GetGemShopData(RemoteIAPController returner) {
            TextAsset gemConfig = Resources.Load("AllConfigs/GemConfig") as TextAsset;

            int total = int.Parse(ConfigReader.GetConfigData(gemConfig.text, new string[] { "total" })[0]);

            returner.total = total;
            for (int i = 0; i < total; i++) {
                // The whole file is decoded and parsed again for each pack, since GetConfigData
                // works on one text per call.
                string[] use = ConfigReader.GetConfigData(gemConfig.text, new string[] { (i.ToString() + "id"), (i.ToString() + "image") });

                yield return use;
            }

            Resources.UnloadAsset(gemConfig);
        }

        public static string GetThemeData(int world) {
            TextAsset themeConfig = Resources.Load("AllConfigs/ThemeConfig") as TextAsset;

            // World numbers start at 1 but theme keys start at "0", so world 1 reads key "0".
            string result = ConfigReader.GetConfigData(themeConfig.text, new string[] { (world - 1).ToString() })[0];

            Resources.UnloadAsset(themeConfig);

            return (result);
        }

        public static string GetWorldName(int world) {
            TextAsset themeConfig = Resources.Load("AllConfigs/ThemeConfig") as TextAsset;

            // The key joins the world index, "name" and the language, so world 2 under language 1
            // reads "1name1".
            string result = ConfigReader.GetConfigData(themeConfig.text, new string[] { ((world - 1).ToString() + "name" + LanguageSelect.ToString()) })[0];

            Resources.UnloadAsset(themeConfig);

            return (result);
        }

        /// <summary>
        /// UIConfig maps a UI id to a prefab name. Id 9 loads from the theme folder of
        /// Game.CurrentWorld; every other id loads from Prefabs/UIs.
        /// </summary>
        public static GameObject GetUIRef(int UIid) {
            TextAsset uiConfig = Resources.Load("AllConfigs/UIConfig") as TextAsset;

            string result = ConfigReader.GetConfigData(uiConfig.text, new string[] { UIid.ToString() })[0];

            Resources.UnloadAsset(uiConfig);

            GameObject pre = null;

            // UI 9 has a separate prefab per world theme, so its path includes the value
            // GetThemeData returns for the current world.
            if (UIid == 9) {
                // get select play des
                string theme = GetThemeData(Game.CurrentWorld);

                pre = Resources.Load<GameObject>("Images/UIs/SelectPlay/" + theme + "/Prefabs/" + result);
            } else {
                pre = Resources.Load<GameObject>("Prefabs/UIs/" + result);
            }

            return (pre);
        }

        public static int GetTotalItemShop() {
            TextAsset itemConfig = Resources.Load("AllConfigs/ItemConfig") as TextAsset;

            int total = int.Parse(ConfigReader.GetConfigData(itemConfig.text, new string[]{
                "total"
            })[0]);

            Resources.UnloadAsset(itemConfig);

            return (total);
        }

        /// <summary>
        /// Returns null when id is not below the "total" count. Otherwise it returns six values for
        /// the item, in the order name, desc0, desc1, shop, play, price; id 1 reads "1name" through
        /// "1price".
        /// </summary>
        public static string[] GetItemShopData(int id) {
            TextAsset itemConfig = Resources.Load("AllConfigs/ItemConfig") as TextAsset;

            // total
            int total = int.Parse(ConfigReader.GetConfigData(itemConfig.text, new string[]{
                "total"
            })[0]);

            // The asset is unloaded on this early return as well as on the normal path.
            if (id >= total) { Resources.UnloadAsset(itemConfig); return (null); }

            string[] topics = new string[] {
                id + "name",
                id + "desc0",
                id + "desc1",
                id + "shop",
                id + "play",
                id + "price"
            };
            
            string[] result = ConfigReader.GetConfigData(itemConfig.text, topics);

            Resources.UnloadAsset(itemConfig);

            return (result);
        }

        public static int GetTotalGachapon() {
            TextAsset gachaponConfig = Resources.Load("AllConfigs/GachaPonConfig") as TextAsset;

            int total = int.Parse(ConfigReader.GetConfigData(gachaponConfig.text, new string[]{
                "total"
            })[0]);

            Resources.UnloadAsset(gachaponConfig);

            return (total);
        }

        /// <summary>
        /// Follows the same pattern as GetItemShopData, but the name key adds the language index,
        /// so id 3 under language 1 reads "3name1".
        /// </summary>
        public static string[] GetGachaponData(int id) {
            TextAsset gachaponConfig = Resources.Load("AllConfigs/GachaPonConfig") as TextAsset;

            // total
            int total = int.Parse(ConfigReader.GetConfigData(gachaponConfig.text, new string[]{
                "total"
            })[0]);

            if (id >= total) { Resources.UnloadAsset(gachaponConfig); return (null); }

            string[] topics = new string[] {
                id + "name" + LanguageSelect,
                id + "price",
                id + "gem",
                id + "rank",
                id + "image"
            };

            string[] result = ConfigReader.GetConfigData(gachaponConfig.text, topics);

            Resources.UnloadAsset(gachaponConfig);

            return (result);
        }

        /// <summary>
        /// The decoded text holds entries of the form name = "value". Characters up to '=' form the
        /// name, with spaces removed. After that, characters outside quotes are skipped, the first
        /// quote opens the value and the next quote closes it. On close, the value goes to the
        /// first matching slot in topics and parsing goes back to reading a name. For example,
        /// total = "5" fills the "total" slot with "5". Keys never found stay null, and a repeated
        /// name in the file overwrites the earlier value.
        /// </summary>
        private static string[] GetConfigData(string data, string[] topics) {
            // decode data
            data = Utils.decode(data, true);

            // string that collect current data
            string currentLoadName = string.Empty;
            string CollectData = string.Empty;

            // read operator
            bool read_name = true;              // read name - true, read data - false
            bool inside_bracket = false;        // read data - check inside bracket - true

            // create a result array
            string[] result = new string[topics.Length];

            System.Text.Encoding utf8 = System.Text.Encoding.UTF8;

            // run a char
            for (int i = 0; i < data.Length; i++) {
                string c = data[i].ToString();

                // there is a \r = 13 or \n = 10
                byte[] bytes = utf8.GetBytes(c);
                // Line breaks are dropped in both modes, so entries may span lines but a value
                // cannot hold a real newline; the two-character sequence \n becomes a newline when
                // the value is stored. Checking bytes[0] is enough, because UTF-8 multi-byte
                // characters never start with byte 10 or 13.
                if (bytes[0] == 13 || bytes[0] == 10) { continue; }

                if (read_name) {
                    if (c != "=") {
                        currentLoadName += c;
                    } else {
                        // is the same name - remove " " and get the name
                        currentLoadName = currentLoadName.Replace(" ", string.Empty);

                        // update flag
                        read_name = false;
                        inside_bracket = false;
                        CollectData = string.Empty;
                    }
                } else {
                    // A value cannot contain a quote, because the second quote always ends it.
                    if (c == "\"") {
                        if (!inside_bracket) {
                            inside_bracket = true;
                        } else {
                            // check which name it before
                            for (int j = 0; j < topics.Length; j++) {
                                if (currentLoadName.Equals(topics[j])) {
                                    result[j] = CollectData.Replace("\\n", "\n");
                                    // Breaking here fills only the first slot when the same key is
                                    // requested twice; later duplicates in topics stay null.
                                    break;
                                }
                            }

                            // reset
                            read_name = true;
                            currentLoadName = string.Empty;
                        }
                    } else {
                        if (inside_bracket) {
                            CollectData += c;
                        }
                    }
                }
            }

            return (result);
        }
    }
}
