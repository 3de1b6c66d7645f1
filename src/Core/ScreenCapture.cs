/*
 * Renders every camera except the capture camera into a temporary render texture at the end of a
 * frame, copies the result into one shared screen-sized Texture2D, and hands it to the
 * captureEvent subscribers. TakeScreenShot runs the coroutine on InGameCollection.Startup. The
 * event is cleared after it fires, so each subscription receives only one capture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Core
{
    public class ScreenCapture
    {
        /// <summary>
        /// context: capture the screen to texture.
        /// </summary>

        /* delegate type */
        public delegate void TakeScreenEvent(Texture2D screenCap);

        /* Element Arary */
        static Texture2D screenShot = null;

        /* Static event */
        public static event TakeScreenEvent captureEvent;

        /* Creator */

        public static void Startup()
        {
            // The texture is created once, at the screen size of that moment, and is reused by
            // every later capture.
            if(screenShot) /* singleton */
                return;

            screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        }

        public static void TakeScreenShot()
        {
            InGameCollection.Startup.StartCoroutine(TakeScreen());
        }

        static IEnumerator TakeScreen()
        {
            Startup();
            /* start of capture screen */
            yield return new WaitForEndOfFrame();
            // Waiting for end of frame first means the cameras render a finished frame.
            RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
            List<Camera> cams = Camera.allCameras.ToList<Camera>();
            cams.Remove(InGameCollection.capture.captureCam);
            foreach(Camera cam in cams)
            {
                // Cameras draw into the same target in Camera.allCameras order, so later cameras
                // draw over earlier ones.
                cam.targetTexture = rt;
                cam.Render();
                cam.targetTexture = null;
            }

            RenderTexture.active = rt;
            // ReadPixels copies from the active render texture, and Apply uploads the pixels to
            // the texture.
            screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenShot.Apply();
            Camera.main.targetTexture = null;
            RenderTexture.active = null;
            Object.Destroy(rt);
            /* end capture screen */

            /* capture event */
            if(captureEvent != null)
            {
                // Handlers receive the shared texture itself, so a later capture overwrites what
                // earlier handlers were given.
                captureEvent(screenShot);
                captureEvent = null;
            }
        }
} }
