/*
 * Flies a star from its spawn point to a UI target along a cubic Bezier curve over one second and
 * draws a tapered ribbon mesh behind it. Setting must run first: it registers the star in
 * moveStar, fixes the start point and derives the first control point. Update then advances time,
 * recomputes the target's world point, moves the star and rebuilds the trail through GenerateTrail
 * and GeneratePair. On arrival it reports a new star to PlayPanel, hands the trail to
 * RemoveTrailComponent on graphics specs below 4, and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using CoreTools;
using Core;

/// <summary>
/// 移動星星至左上角動畫
/// </summary>
public class StarSignComponent : MonoBehaviour {

    private GameObject target;
    private Vector3 startPoint;
    private bool isLeft;
    private Vector2 firstControlPoint = Vector2.zero;
    private Vector3 pos = new Vector3();
    private GameObject Trail;
    private Mesh TrailMesh;
    /// <summary>
    /// allPart sets the curve step between trail samples (1/30 of the path); trailPart caps how
    /// many samples are taken each frame.
    /// </summary>
    private static int allPart = 30;
    private static int trailPart = 15;
    private Material TrailMat;

    /// <summary>
    /// Elapsed seconds and flight duration; their ratio is the curve parameter.
    /// </summary>
    private float[] time = { 0, 1 };
    private bool FreeTrail;
    /// <summary>
    /// Half-width of the trail at its head; it tapers toward the tail.
    /// </summary>
    private float fat = 1.5f;

    public void Setting(GameObject setTarget) {
        Core.UserData.Stage.moveStar.Add(gameObject);
        target = setTarget;
        startPoint = transform.position;

        Vector2 TargetPos = target.GetComponent<RectTransform>().rect.center;
        Vector3 xPos = Camera.main.transform.position;
        if (startPoint.x < xPos.x) {
            isLeft = true;
        }

        // The first control point lies 5 units from the start, directly away from the camera
        // position, so the path first bows outward.
        Vector2 dir = xPos - startPoint;
        dir.Normalize();
        dir *= 5;

        firstControlPoint = (Vector2)startPoint - dir;
    }

    private void Update () {
        if (!((PlayPanel)Core.Game.curUI).ready2Destroy) {
            Destroy(gameObject);
            return;
        }
        if ((time[0] >= time[1])) {

            if (Game.curUI is PlayPanel) {
                ((PlayPanel)Game.curUI).SetNewStar(true);
            }

            if (GraphicLimited.GraphicSpec < 4) {
                Trail.AddComponent<RemoveTrailComponent>().Setting(TrailMat);
            }
            // Marks the trail as handed off so OnDestroy leaves it for RemoveTrailComponent.
            FreeTrail = true;

            Destroy(gameObject);
        } else {
            // The target is resolved every frame, so the path follows a UI element that moves or
            // resizes.
            Vector2 TargetPos = target.GetComponent<RectTransform>().rect.center;
            Vector3 targetPoint = target.GetComponent<RectTransform>().TransformPoint(TargetPos);
            
            time[0] += Time.deltaTime;

            Vector2 EndVec = (isLeft) ? (Vector2.left * 5) : (Vector2.right * 5);
            // The middle control point is the start–target midpoint pushed 5 units toward the side
            // of the screen the star started on.
            Vector2 xCenter = Vector2.Lerp(startPoint, targetPoint, 0.5f) + EndVec;
            Vector2[] xPoints = {
                startPoint,
                firstControlPoint,
                xCenter,
                targetPoint,
            };

            float xPer = time[0] / time[1];
            pos = Curve.GetBezierPoint(xPer, xPoints, 0, 4);
            pos.z = transform.position.z;

            transform.position = pos;

            GenerateTrail(xPoints, xPer);
        }
    }

    /// <summary>
    /// Samples up to trailPart points around the current parameter. They start 3 steps ahead
    /// (trailPart / 4 is 3 in integer division) and step back 1/30 each, so at scaleTime 0.5 they
    /// run from 0.6 down to about 0.133. Sampling stops below 0, so the trail is shorter early in
    /// the flight.
    /// </summary>
    private void GenerateTrail(Vector2[] allPoint, float scaleTime) {
        if (GraphicLimited.GraphicSpec == 4) {
            return;
        }

        #region 首次建置
        if (Trail == null) {
            Trail = new GameObject("Trail");

            TrailMesh = Trail.AddComponent<MeshFilter>().mesh;
            MeshRenderer xMs = Trail.AddComponent<MeshRenderer>();
            TrailMat =  new Material(InGameCollection.allMaterials[18]);
            xMs.material = TrailMat;
            xMs.sortingLayerName = "FX";
            xMs.sortingOrder = 6;
        }
        #endregion

        List<Vector3> allPoints = new List<Vector3>();
        List<Vector3> TPoints = new List<Vector3>();

        for (int i = 0; i < trailPart; ++i) {
            int xI = -(trailPart / 4) + i;
            float xS = scaleTime - xI / (float)allPart;
            if (xS < 0) {
                break;
            }
            // The point one step earlier gives the local direction used to place the two edge
            // vertices.
            Vector2 xP1 = Curve.GetBezierPoint(xS - 1f / allPart, allPoint, 0, allPoint.Length);
            Vector2 xP2 = Curve.GetBezierPoint(xS, allPoint, 0, allPoint.Length);
            allPoints.Add(xP2);
            TPoints.AddRange(GeneratePair(i, xP2, xP1));
        }

        // At least two samples (four vertices) are needed for one quad; with fewer, the previous
        // mesh is kept.
        if (TPoints.Count < 4) {
            return;
        }

        TrailMesh.Clear();
        Vector3[] AllVertices = TPoints.ToArray();
        Vector2[] AllUV = new Vector2[AllVertices.Length];
        // n vertex pairs form n-1 quads of two triangles each, which is 6(n-1) indices, equal to 3
        // times (2n-2).
        int[] Triangles = new int[3 * (AllVertices.Length - 2)];

        #region UV generate
        int xNum = TPoints.Count / 2;

        int xTriNum = 0;
        int xUV = 0;

        // Each pass writes the UVs of pair i-1 and the two triangles between pairs i-1 and i; the
        // last pass also writes the final pair at v=1. With 4 pairs, v runs 0.25, 0.5, 0.75, 1.
        for (int i = 1; i < xNum; ++i) {

            AllUV[xUV] = new Vector2(0, i / (float)xNum);
            xUV += 1;
            AllUV[xUV] = new Vector2(1, i / (float)xNum);
            xUV += 1;

            if (i == xNum - 1) {
                AllUV[xUV] = new Vector2(0, 1);
                xUV += 1;
                AllUV[xUV] = new Vector2(1, 1);
                xUV += 1;
            }

            Triangles[xTriNum] = (i - 1) * 2;
            xTriNum += 1;
            Triangles[xTriNum] = (i - 1) * 2 + 1;
            xTriNum += 1;
            Triangles[xTriNum] = (i - 1) * 2 + 2;
            xTriNum += 1;

            Triangles[xTriNum] = (i - 1) * 2 + 2;
            xTriNum += 1;
            Triangles[xTriNum] = (i - 1) * 2 + 1;
            xTriNum += 1;
            Triangles[xTriNum] = (i - 1) * 2 + 3;
            xTriNum += 1;
        }
        #endregion

        #region Mesh Setting
        TrailMesh.vertices = AllVertices;
        TrailMesh.uv = AllUV;
        TrailMesh.triangles = Triangles;
        TrailMesh.RecalculateBounds();
        TrailMesh.RecalculateNormals();
        #endregion
    }

    /// <summary>
    /// Returns two edge vertices at now, offset perpendicular to the motion from last by a
    /// half-width that shrinks with cur: 1.5 at sample 0 down to 0.1 at sample 14. The angle is
    /// treated as degrees; the +90 side is added first, which keeps each pair in the order the
    /// triangle winding expects.
    /// </summary>
    private List<Vector3> GeneratePair(int cur, Vector3 now, Vector3 last) {
        Vector3 xP = now - last;
        float xAngle = Angle.GetAngleFromDirection(xP);
        List<Vector3> Points = new List<Vector3>();
        float xAngle1 = xAngle - 90;
        xAngle1 *= Mathf.Deg2Rad;
        float xAngle2 = xAngle + 90;
        xAngle2 *= Mathf.Deg2Rad;

        Vector3 add1 = new Vector3();
        float dis = (fat * (trailPart - cur)) / trailPart;
        add1.x = now.x + Mathf.Cos(xAngle1) * dis;
        add1.y = now.y + Mathf.Sin(xAngle1) * dis;

        Vector3 add2 = new Vector3();
        add2.x = now.x + Mathf.Cos(xAngle2) * dis;
        add2.y = now.y + Mathf.Sin(xAngle2) * dis;

        Points.Add(add2);
        Points.Add(add1);

        return Points;
    }

    /// <summary>
    /// The trail is a separate object, so it is destroyed with the star unless Update has already
    /// handed it to RemoveTrailComponent.
    /// </summary>
    private void OnDestroy() {
        if (!FreeTrail) {
            Destroy(Trail);
        }
    }
}
