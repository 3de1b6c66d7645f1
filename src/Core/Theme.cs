/*
 * Serializable data for a theme: its folder, its block visuals and its song, where each BlockData
 * pairs cell positions with an image, a material and a score color.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// context: store data for theme
    /// </summary>

    [System.Serializable]
    public class Theme
    {
        public string folder = string.Empty;
        public List<BlockData> blocks = new List<BlockData>();
        public AudioClip themeSong = null;
    }

    [System.Serializable]
    public class BlockData
    {
        public List<Vector2> locates;
        public Texture2D image;
        public Material material;
        /// <summary>
        /// The score color is black unless it is set.
        /// </summary>
        public Color ScoreColor = Color.black;
    }
}
