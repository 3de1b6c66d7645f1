/*
 * Static helpers that drive the main camera's CameraMovement, adding the component if the camera
 * lacks it. A shared counter, high, holds the target level: ToLevel sets it, AddLevel offsets it,
 * ToReset zeroes it and GetCurLevel reads it. SetTarget leaves it unchanged.
 */
using UnityEngine;

namespace Core.UserData
{
    class LockCamera
    {
        static int high = 0;

        public static int GetCurLevel()
        {
            return high;
        }

        public static void SetTarget(Transform target)
        {
            var cam = Camera.main.GetComponent<CameraMovement>();
            if (cam == null)
            {
                cam = Camera.main.gameObject.AddComponent<CameraMovement>();
            }
            cam.set2target(target);
        }

        public static void ToLevel(int lv, float speed)
        {
            var cam = Camera.main.GetComponent<CameraMovement>();
            if (cam == null)
            {
                cam = Camera.main.gameObject.AddComponent<CameraMovement>();
            }
            high = lv;
            cam.set2Level(high, speed);
        }

        public static void AddLevel(int lv, float speed)
        {
            var cam = Camera.main.GetComponent<CameraMovement>();
            if (cam == null)
            {
                cam = Camera.main.gameObject.AddComponent<CameraMovement>();
            }
            // This is a relative step: from level 2, AddLevel(-1, s) moves to level 1.
            high += lv;
            cam.set2Level(high, speed);
        }

        public static void ToReset()
        {
            var cam = Camera.main.GetComponent<CameraMovement>();
            if (cam == null)
            {
                cam = Camera.main.gameObject.AddComponent<CameraMovement>();
            }
            cam.Reset();
            // Zeroed together with the camera reset so that GetCurLevel matches the camera.
            high = 0;
        }
    }
}
