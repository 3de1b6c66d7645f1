/*
 * Reports whether a pointer is in the given touch phase this frame, treating the left mouse button
 * as the pointer whenever a mouse is present.
 */
using UnityEngine;

namespace Core
{
    public class Pointer
    {
        /// <summary>
        /// context: Get pointer helper TouchPhase; check included.
        /// </summary>

        /* Creator */

        public static bool GetPhase(TouchPhase phase, int id)
        {
            // With a mouse, id is ignored, Moved is true whenever the button is held even if it
            // does not move, and any other phase returns false.
            if (Input.mousePresent)
            {
                switch (phase)
                {
                    case TouchPhase.Began:
                        if (Input.GetMouseButtonDown(0))
                            return true;
                        break;
                    case TouchPhase.Ended:
                        if (Input.GetMouseButtonUp(0))
                            return true;
                        break;
                    case TouchPhase.Moved:
                        if (Input.GetMouseButton(0))
                            return true;
                        break;
                }
            }
            else
            {
                // On touch devices id is an index into the current touches and must be below
                // Input.touchCount.
                Touch t = Input.GetTouch(id);
                if (t.phase == phase)
                {
                    InGameCollection.SetDebug(t.phase.ToString() + "/" + Input.touchCount);
                    return true;
                }
            }

            return false;
        }
} }
