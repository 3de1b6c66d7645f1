/*
 * Limits how many particle effect objects exist at once, using a quality level that can only go
 * up. AddNewFX instantiates an effect prefab, first destroying the oldest tracked effects when the
 * level's cap would be exceeded, and then tracks the new one. RuntimeDetecter reads
 * FrameRate.rate, raises the level after repeated low readings, and trims the list to the new cap.
 * RemoveFX drops an object from the shared static list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Core;

namespace Core
{
    class GraphicLimited
    {
        /// <summary>
        /// context: static class manage graphic quality
        /// </summary>
        ///
        
        /* Element array */
        //------- graphic specification -------//

        static readonly float DeltaChecker = 25;
        /// <summary>
        /// Cap per level, indexed by spec 0..4; level 0 skips trimming in AddNewFX, and level 4
        /// keeps one effect.
        /// </summary>
        static readonly int[] FXMax = { -1, 20, 10, 5, 1 };
        static List<GameObject> InUseFX = new List<GameObject>();
        static int spec = 0;

        const int maxTime = 3;
        static int clearTime = 0;

        /* Creator */

        public GraphicLimited() { }

        /* function */

        // add instantiated particle
        public static void AddNewFX(GameObject refObj, Vector3 target, float zPoint)
        {
            if (FXMax[spec] == 0)
                return;

            int nowUse = InUseFX.Count;

            // check more than limit
            if (spec != 0 && nowUse > 0 && (nowUse > (FXMax[spec] - 1)))
            {
                // Trims so the count equals the cap once the new effect is added. Example: level 2
                // (cap 10) with 12 tracked gives removeCount 3; the first three (oldest) leave
                // InUseFX, and oldLst, cut down to those same three, is destroyed.
                int removeCount = nowUse - (FXMax[spec] - 1);
                List<GameObject> oldLst = InUseFX.ToList();
                Debug.Log(spec + "/" + nowUse + "/" + removeCount + "/" + (FXMax[spec] - 1));
                oldLst.RemoveRange(removeCount, (FXMax[spec] - 1));
                InUseFX.RemoveRange(0, removeCount);

                foreach (GameObject fx in oldLst)
                {
                    GameObject.Destroy(fx);
                }
            }

            GameObject newObj = GameObject.Instantiate(refObj);
            // A prefab with no ParticleComponent is destroyed at once and never tracked.
            ParticleComponent fxComponent = newObj.GetComponent<ParticleComponent>();
            if (!fxComponent)
            {
                GameObject.Destroy(newObj);
                return;
            }

            InUseFX.Add(newObj);

            fxComponent.Setting(target, zPoint);
        }

        // remove from list
        public static void RemoveFX(GameObject remover)
        {
            // Removing an object that is not in the list has no effect.
            InUseFX.Remove(remover);
        }

        // get graphic specc
        public static int GraphicSpec { get { return spec; } }

        // detect usage specc value, call from gameState run
        public static void RuntimeDetecter(bool isStart)
        {
            // Level 4 is the ceiling, so detection stops there.
            if (spec >= 4)
            {
                return;
            }

            // Frames are not judged while the black overlay is shown, time is paused, the game has
            // not started or the tutorial is active.
            if (Game.black.gameObject.activeSelf || Time.timeScale == 0 || !isStart || InGameCollection.Startup.tutor.activated)
            {
                return;
            }

            // lower than
            if (FrameRate.rate < DeltaChecker)
            {
                // The counter is not reset by good readings, so every fourth low reading raises
                // the level; FrameRate.rate only changes every refresh interval, so several calls
                // can see the same value.
                if (clearTime < maxTime)
                {
                    clearTime++;
                    return;
                }

                clearTime = 0;

                spec++;
                spec = Mathf.Clamp(spec, 0, 4);

                int nowUse = InUseFX.Count;

                // check more than limit
                if (nowUse > FXMax[spec])
                {
                    // Example: moving to level 3 (cap 5) with 8 tracked removes and destroys the 3
                    // oldest, leaving 5.
                    int removeCount = nowUse - FXMax[spec];
                    List<GameObject> oldLst = InUseFX.ToList();
                    
                    oldLst.RemoveRange(removeCount, FXMax[spec]);
                    InUseFX.RemoveRange(0, removeCount);

                    foreach (GameObject fx in oldLst)
                    {
                        GameObject.Destroy(fx);
                    }
                }
            }

        } // runtime end
    }
}
