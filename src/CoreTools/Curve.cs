 /*
  * Evaluates a Bezier curve at t by de Casteljau recursion over count control points starting at
  * index.
  */
 using UnityEngine;

 namespace CoreTools {
     class Curve {
         public Curve() {
         }
         //전달받은 값으로 베지어곡선 생성
         public static Vector2 GetBezierPoint(float t, Vector2[] controlPoints, int index, int count)
         {
             if (count == 1)
                 return controlPoints[index];
             var P0 = GetBezierPoint(t, controlPoints, index, count - 1);
             var P1 = GetBezierPoint(t, controlPoints, index + 1, count - 1);
             // Points (0,0),(2,0),(0,2), count 3, t 0.5: P0 (1,0), P1 (1,1), result (1,0.5).
             return new Vector2((1 - t) * P0.x + t * P1.x, (1 - t) * P0.y + t * P1.y);
         }
     }
 }
