using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// context: store data value of sound
    /// </summary>

    [System.Serializable]
    public class SoundData
    {
        public string name;
        /// <summary>
        /// Several clips may share one name.
        /// </summary>
        public List<AudioClip> Sounds = new List<AudioClip>();
    }
}
