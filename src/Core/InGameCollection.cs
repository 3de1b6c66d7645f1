/*
 * Shared static state for gameplay: an on-screen debug log, prefabs, particles, materials and
 * animation controllers, plus constants for stage depth, loading and physics. Other code fills the
 * fields and reads them throughout the game; for example, GraphicCreator takes materials from
 * allMaterials by number and divides texture sizes by OnePixel.
 */
using UnityEngine;
using System.Collections.Generic;
using Dml;

namespace Core {
        internal partial class InGameCollection {
        public delegate void AddEvent();
        public static event AddEvent AddDebugEvent;
        /// <summary>
        /// Adds a line only when enableDebuger is true. It keeps the newest 10 lines by dropping
        /// the oldest, so the 11th line removes the first. It then raises AddDebugEvent so
        /// listeners can redraw.
        /// </summary>
        public static void SetDebug(string debuger) {
            if (enableDebuger == false)
                return;

            StrDebuger.Add(debuger);
            if (StrDebuger.Count > 10)
            { StrDebuger.RemoveAt(0); }

            if (AddDebugEvent != null)
            {
                AddDebugEvent();
            }
        }
        /// <summary>
        /// Off by default, so SetDebug ignores every call until this is set to true.
        /// </summary>
        public static bool enableDebuger = false;
        public static List<string> StrDebuger = new List<string>();

        // game_interface
        public const string GOOGLEPLAY_LINK = "market://details?id=com.example.star";
		public const string APPLESTORE_LINK = "https://itunes.apple.com/app/id0000000000";
		public const string GOOGLEPLAY_PUBLISHER = "market://search?q=pub:ExamplePublisher";
		public const string APPLESTORE_PUBLISHER = "itms-apps://itunes.apple.com/th/artist/example-publisher/id000000000";
        public static CaptureComponent capture;
        
        // scripts
        public static Startup Startup = null;

        // GameObject
        public static GameObject touchParticle;
        public static GameObject BoxParticle;
        public static GameObject BombParticle;
        public static GameObject StarParticle;
        public static GameObject GetStarParticle;
        public static GameObject CharWin;
        public static Texture2D TrailFX;
        public static GameObject IceWall;
        public static GameObject PowerDown;
        public static GameObject Protection;

        // material and physic material
        public static Dictionary<int, Material> allMaterials = new Dictionary<int, Material>();
        public static Dictionary<int, PhysicsMaterial2D> allMaterials2D = new Dictionary<int, PhysicsMaterial2D>();

        // static variable
        public static List<Sprite> allStageIcons = new List<Sprite>();
        public static List<Sprite> allWorldImages = new List<Sprite>();
        
        // IAP value
        public static float GameSocialArchiveScoreBase = 100f;
        public static List<ValueData> AllGems = new List<ValueData>();
        public static int CoinDiscountPercent = 0;
                
        // collection data
        public const int unlockChallengeByStar = 20;        // 20 Star unlock collect star box - challenge mode
        /// <summary>
        /// Pixels per world unit. GraphicCreator divides texture sizes by this value, so at 0 the
        /// float division gives infinite quad sizes.
        /// </summary>
        public static float OnePixel;                       // Set the one pixel
        
        // animation Resource
        public static RuntimeAnimatorController StarScoreAnimCtrl;
        public static RuntimeAnimatorController StarResultAnimCtrl;
        public static RuntimeAnimatorController GradResultAnimCtrl;

        // ui prefab
        public static GameObject MainUI;
        public static GameObject SplashUI;
        
        // const stage
        public const int AllGen = 8;                    // how many obj is available
        public const int MaxWorld = 2;                  // max world is enable
        public const int MaxPart = 50;                  // max part for each world (50 is able to play in real world)
        public const int WorldMultiply = 2;
        public const int PartMultiply = 10;
        public const float WorldStartDeep = 1f;         // world 1 start height 1 : 1, 2 : 2, 3 : 3
        public const float PartDeepMod = 0.4f;          // part increase height 0.4
        public const int CompetitiveDeepMod = 1;        // mod of generation per world

        // const load
        public const int LoadFromCurrent = 15;         // generate 15 floors instantly
        
        // obstacle data
        public const int PhysicFromCurrent = 10;
        public const float CollideDeeper = 0.01f;
        public const float playerMass = 2f;
        public const float obstructMass = 4f;
        public const float playerAngularDrag = (1 / 40f);
        public const float obstructAngularDrag = 0;
        public const float playerAngularVelocity = (1 / 40f);
        public const float obstructAngularVelocity = 0f;
        public const float DetectRange = 2f;
        
        public static GameObject LastDeep;
        public static GameObject BestDeep;

        // ============================================ 
        public static int[] World1InternalObs = { 1, 4 };
        public static int[] World1ExternalObs = { };

        public static int[] World2InternalObs = { 2, 3};
        public static int[] World2ExternalObs = { };

        public static int[] World3InternalObs = { 6 };
        public static int[] World3ExternalObs = { 1 };

        public static int[][] AllInternalType = {
            World1InternalObs,
            World2InternalObs,
            World3InternalObs
        };

        public static int[][] AllExternalType = {
            World1ExternalObs,
            World2ExternalObs,
            World3ExternalObs
        };
        // ============================================

        public const float BomberTimer = 0.5f;          // bomber timer live
        public const float PusherPower = 180f;          // pusher pusher power
    }
}
