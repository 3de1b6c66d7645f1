/*
 * Keeps purchased items as one encoded string in PlayerPrefs under "BuyItem". Once decoded,
 * character 0 is the slot count and each later character holds a slot's item id, with '-' meaning
 * empty. GetBoughtItem reads one slot, CanBuyItem compares the price with the gold balance, and
 * BuyItem takes the gold and writes the id. Prices come from field 5 of
 * ConfigReader.GetItemShopData.
 */
using Core.Items;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Items
{
    /// <summary>
    /// context: Shop Item Buy-Sell mechanics
    /// </summary>
    class Shop
    {
        // Key to get/set
        const string Key = "BuyItem";

        /* Creator */
        public Shop() { }

        // Buy Carry Item
        /// <summary>
        /// reserved
        /// </summary>
        public static bool BuyCarryItem(int slot, int itemID)
        {
            // Always returns false.
            return false;
        }

        // Set all empty for reset origin
        public static void SetAllSlotEmpty()
        {
            // With one slot the stored text is "1-".
            int maxSlot = 1;
            string empty = maxSlot.ToString();
            for(int i = 0; i < maxSlot; i++)
            {
                empty += "-";
            }
            string crypto = Dml.Utils.encode(empty, true);
            PlayerPrefs.SetString(Key, crypto);
            PlayerPrefs.Save();
        }

        // Get bought item id
        public static string GetBoughtItem(int slot)
        {
            if(!PlayerPrefs.HasKey(Key))
                SetAllSlotEmpty();

            string data = PlayerPrefs.GetString(Key);
            string decode = Dml.Utils.decode(data, true) as string;

            // A slot past the stored data returns "+"; with "1-", slot 0 reads "-" and slot 1
            // returns "+".
            if(slot + 1 >= decode.Length)
                return "+";

            return decode[slot + 1].ToString();
        }

        /// <summary>
        /// buy the item check
        /// </summary>
        public static bool CanBuyItem(int itemID)
        {
            if(!PlayerPrefs.HasKey(Key))
                SetAllSlotEmpty();

            string data = PlayerPrefs.GetString(Key);
            string decode = Dml.Utils.decode(data, true) as string;

            // Only the price is checked here; the decoded slot data is not used, and int.Parse
            // throws if field 5 is not an integer.
            int price = int.Parse(Core.ConfigReader.GetItemShopData(itemID)[5]);
            double curBalance = Game.Gold.GetValue();

            if (curBalance < price)
                return false;

            return true;
        }

        // Buy
        public static bool BuyItem(int slot, int itemID)
        {
            // Reads the stored string directly, without the HasKey setup done by the other
            // readers.
            string data = PlayerPrefs.GetString(Key);
            string decode = Dml.Utils.decode(data, true) as string;

            if(slot + 1 >= decode.Length)
                return false;

            int price = int.Parse(Core.ConfigReader.GetItemShopData(itemID)[5]);
            double curBalance = Game.Gold.GetValue();

            if(curBalance < price)
                return false;

            // Gold is taken before the slot string is saved.
            Game.AddGold(-price);

            // last code of remove
            decode = decode.Remove(slot + 1, 1);
            // Remove then Insert swaps the slot's single character for the id's digits; e.g. "1-"
            // with slot 0 and id 3 becomes "13".
            decode = decode.Insert(slot + 1, itemID.ToString());
            data = Dml.Utils.encode(decode, true);
            PlayerPrefs.SetString(Key, data);
            PlayerPrefs.Save();

            return true;
        }
    }
}
