using UnityEngine;

namespace Core
{
    /// <summary>
    /// context: store data of value
    /// </summary>

    [System.Serializable]
    public class ValueData
    {
        public bool isOnline;
        public ShopSlot slot;
        public string productID;
        public string productName;
        public Sprite item;
        /// <summary>
        /// Kept as display text, not a number.
        /// </summary>
        public string price;
    }
}
