/*
 * Moves the main camera vertically, either easing to a level's height at a set speed or following
 * a target downward. An assigned target overrides level moves until Reset clears it.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    int Go2Level;
    bool moving;
    Transform target;
    float sp, farFloor;

    public bool getTarget
    {
        get
        {
            return target != null;
        }
    }

    public void set2target(Transform setTarget)
    {
        target = setTarget;
    }

    public void set2Level(int Level, float speed)
    {
        if (target != null)
        {
            return;
        }

        // Levels map to negative heights, so level 3 aims at y = -3. Asking for the current goal
        // again does not restart movement.
        if (Go2Level != -Level)
        {
            moving = true;
            Go2Level = -Level;
            sp = speed;
        }
    }

    void Update()
    {
        if (!moving && (target == null))
        {
            return;
        }

        if (target == null)
        {
            // Steps toward the goal by speed times frame time and clamps on arrival. From y 0
            // toward -2 at speed 4 with a 0.1 s frame, the camera goes to -0.4.
            float tempSp = sp * Time.deltaTime;
            float tempY = Camera.main.transform.position.y;
            if (tempY > Go2Level)
            {
                tempY -= tempSp;
                if (tempY < Go2Level)
                {
                    tempY = Go2Level;
                }
            }
            else if (tempY < Go2Level)
            {
                tempY += tempSp;
                if (tempY > Go2Level)
                {
                    tempY = Go2Level;
                }
            }

            var tempPos = Camera.main.transform.position;
            tempPos.y = tempY;
            Camera.main.transform.position = tempPos;

            if (tempY == Go2Level)
            {
                moving = false;
            }
        }
        else
        {
            var p = target.position.y;
            // farFloor keeps the lowest target height below 0, so the camera only moves when the
            // target reaches a new low. It then lands halfway between this object's y and that
            // low.
            if (p >= farFloor)
            {
                return;
            }

            if (p >= 0)
            {
                return;
            }

            farFloor = p;
            var tempDis = Mathf.Lerp(transform.position.y, farFloor, 0.5f);

            var tempPos = Camera.main.transform.position;
            tempPos.y = tempDis;
            Camera.main.transform.position = tempPos;
        }
    }

    public void Reset()
    {
        target = null;
        var tempPos = Camera.main.transform.position;
        tempPos.y = 0;
        Camera.main.transform.position = tempPos;
        farFloor = 0;
    }
}
