/*
 * Scrolls a trail material's vertical texture offset from 0 to 1 over one second, then destroys
 * its own GameObject; a null material destroys it at once.
 */
using UnityEngine;

public class RemoveTrailComponent : MonoBehaviour {
    private Material mat;
    private bool end;
    private float[] time = new float[] { 0, 1 };

    public void Setting (Material setMat) {
        mat = setMat;
    }

    private void Update () {
        if (end) {
            Destroy(gameObject);
        }

        if (mat == null) {
            Destroy(gameObject);
            return;
        }

        time[0] += Time.deltaTime;
        float xPer = time[0] / time[1];

        Vector2 xVec = Vector2.zero;
        xVec.y = Mathf.Lerp(0, 1, xPer);

        mat.mainTextureOffset = xVec;

        if (time[0] > time[1]) {
            end = true;
        }
    }
}
