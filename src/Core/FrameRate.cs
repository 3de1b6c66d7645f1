using Core;
using UnityEngine;

namespace Core
{
    class FrameRate
    {
        /// <summary>
        /// context: static class count frame rate
        /// </summary>

        /* Element */
        public static float m_refreshTime = 0.5f;

        static int m_frameCounter;
        static float m_timeCounter;
        static float m_lastFramerate;

        /* Creator */

        public FrameRate() {}

        /* function */

        // frame refresh per second
        public static float rate { get { return m_lastFramerate; } }

        // get latest update
        public static void GetUpdate()
        {
            // Accumulates frames until at least m_refreshTime seconds pass, then publishes frames
            // per second over that window.
            if (m_timeCounter < m_refreshTime)
            {
                m_timeCounter += Time.deltaTime;
                m_frameCounter++;
            }
            else
            {
                // The frame that triggers publishing is not counted, e.g. 30 frames over 0.5 s
                // gives 60.
                m_lastFramerate = m_frameCounter / m_timeCounter;
                m_frameCounter = 0;
                m_timeCounter = 0f;
            }
        }
    }
}
