/*
 * Maps grid cells of an obstruction to cell-centre points and rebuilds its outline from edge
 * segments. The midpoint of the points' bounding box becomes both center and position. Callers
 * register edges with SetPair, then GetPolyPair chains them end to end into an ordered vertex
 * list, removing the pairs it uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CoreTools {
    public class ObstructTool {
        
        Vector2 mCenter;
        Vector2 mPosition;

        Vector2[] mBlockPoints;
        
        List<PairPoints> mPairs = new List<PairPoints>();
        
        public ObstructTool(List<Vector2> BlockLocates, int StageSize) {
            float HalfStageSize = StageSize / 2f;
            Vector2 MinPoint = new Vector2(int.MaxValue, int.MaxValue);
            Vector2 MaxPoint = new Vector2(int.MinValue, int.MinValue);
    
            mBlockPoints = new Vector2[BlockLocates.Count];
            
            for (int i = 0; i < BlockLocates.Count; i++) {
                Vector2 sourcePoint = BlockLocates[i];
                // With StageSize 4, cell (0,0) becomes (-1.5, -0.5): x is centred on the stage,
                // and y is moved to the cell centre and negated.
                Vector2 convertPoint = new Vector2(sourcePoint.x - HalfStageSize + 0.5f, -(sourcePoint.y + 0.5f));
                
                if(convertPoint.x < MinPoint.x) 
                    MinPoint.x = convertPoint.x;
                if (convertPoint.x > MaxPoint.x) 
                    MaxPoint.x = convertPoint.x;
                
                if(convertPoint.y < MinPoint.y) 
                    MinPoint.y = convertPoint.y;
                if (convertPoint.y > MaxPoint.y) 
                    MaxPoint.y = convertPoint.y;

                mBlockPoints[i] = convertPoint;
            }

            float x = (MinPoint.x + MaxPoint.x) / 2;
            float y = (MinPoint.y + MaxPoint.y) / 2;
            
            mCenter = new Vector2(x,y);
            mPosition = new Vector2(x,y);
        }

        public Vector2 center {
            get => mCenter;
        }
        
        public Vector2 position {
            get => mPosition;
        }

        public Vector2[] blockPoints {
            get => mBlockPoints;
        }

        public void SetPair(Vector2 p0, Vector2 p1) {
            PairPoints newPair = new PairPoints();
            newPair.p0 = p0;
            newPair.p1 = p1;

            // Only an identical ordered pair is skipped; the same edge given as (p1, p0) is stored
            // again.
            if (!mPairs.Exists(pair => pair.p0 == p0 && pair.p1 == p1)) {
                mPairs.Add(newPair);
            }
        }

        /// <summary>
        /// Needs at least one pair, because mPairs[0] is read directly. It keeps appending the far
        /// end of a pair that touches the last point, so A-B, B-C, C-A yields A,B,C,A.
        /// </summary>
        public Vector2[] GetPolyPair() {
            List<Vector2> resultList = new List<Vector2>();

            PairPoints firstPair = mPairs[0];
            resultList.Add(firstPair.p0);
            resultList.Add(firstPair.p1);

            Vector2 lastPoint = resultList[resultList.Count-1];
            
            mPairs.Remove(firstPair);

            while (mPairs.Count > 0) {
                PairPoints connectPair = mPairs.FirstOrDefault(pair => lastPoint == pair.p0 || lastPoint == pair.p1);
                
                if (connectPair != null) {
                    if (lastPoint == connectPair.p0) {
                        resultList.Add(connectPair.p1);
                    }
                    else if(lastPoint == connectPair.p1) {
                        resultList.Add(connectPair.p0);
                    }

                    lastPoint = resultList[resultList.Count - 1];
                    mPairs.Remove(connectPair);
                }
                else {
                    // Pairs that never connect stay in mPairs.
                    break;
                }

            }

            // Drops the repeated start point of a closed loop, so A,B,C,A becomes A,B,C; this also
            // happens when the chain stopped early.
            resultList.Remove(resultList[resultList.Count-1]);

            return resultList.ToArray();
        }
        
        public class PairPoints {
            public Vector2 p0;
            public Vector2 p1;
        }
    }
}
