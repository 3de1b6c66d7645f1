/*
 * Turns a direction vector into degrees in [0, 360); (0,-1) gives Atan2's -90, returned as 270.
 */
using UnityEngine;

namespace CoreTools {
    class Angle {
        public Angle() {
        }

        //방향벡터에서 각도 추출
        public static float GetAngleFromDirection(Vector2 dir) {
            float temp_result = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            if (temp_result < 0f) {
                temp_result = 360f + temp_result;
            }
            return temp_result;
        }
    }
}
