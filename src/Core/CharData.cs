using UnityEngine;

namespace Core
{
    /// <summary>
    /// context: store data control character
    /// </summary>

    [System.Serializable]
    public class CharData
    {
        /// <summary>
        /// -1 marks an unset character.
        /// </summary>
        public int id = -1;
        public string folder;
        public Sprite icon;
        public Sprite item;
        public GameObject prefabs;
    }
}
