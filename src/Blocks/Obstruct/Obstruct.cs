/*
 * Builds and runs one grid-shaped obstacle piece. Each UpdateBlock call adds a grid cell, matches
 * the whole cell set to a shape in the current theme, and rebuilds the quad mesh, UV mapping and
 * polygon collider from that match. The piece starts kinematic and registers itself in the stage's
 * ObstructBlocks and in the physics event, and TurnRigidOn turns it dynamic once the physics line
 * nears its top row. GainScore asks TutorSet whether the tutorial allows this piece, then removes
 * it through InDestroy. GetColliderInTrigger gathers other pieces overlapping this piece's cells,
 * which Bomber uses for its blast.
 */
using Core;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CoreTools;
using UserData = Core.UserData;

//障礙物
namespace Blocks.Obstruct
{
    public class Obstruct : Unit
    {
        /// <summary>
        /// Variant flag: Touch marks only TRAP pieces, and Bomber branches on it to decide how it
        /// is destroyed.
        /// </summary>
        public ObstructAddOn AddOn;
        /// <summary>
        /// Index of the matched shape in the theme's block list, or -1 when the cells match none;
        /// also passed to the score popup.
        /// </summary>
        public int themeBlockID;
        /// <summary>
        /// Cell offsets from the tool's center, one per StartLocate entry and in the same order;
        /// refilled on every successful rebuild and used to place overlap boxes and bomb signs.
        /// </summary>
        public List<Vector2> LocalLocate = new List<Vector2>();
        /// <summary>
        /// Key under which the piece is stored in ObstructBlocks; the tutorial also tests it.
        /// </summary>
        public int id;

        private Rigidbody2D rigid;
        public bool isFreeze;
        /// <summary>
        /// Grid cells of the piece in insertion order, without duplicates. Order matters:
        /// GetMatchBlock compares it index by index with a theme shape, so cells must arrive in the
        /// shape's own order.
        /// </summary>
        public List<Vector2> StartLocate = new List<Vector2>();

        /// <summary>
        /// Set once by the delayed InDestroy path; blocks scoring, touching and a second delayed
        /// destroy.
        /// </summary>
        public bool alreadyDestroy;
        /// <summary>
        /// Grid row of the first cell, kept until the piece turns dynamic, then -1. Cells added
        /// later never change it.
        /// </summary>
        private int topLine = -1;
        /// <summary>
        /// Set by Touch on TRAP pieces; a touched piece can no longer be scored.
        /// </summary>
        public bool touched;

        /// <summary>
        /// -1 means the rigidbody is already dynamic; Bomber's blast skips pieces whose line is
        /// anything else.
        /// </summary>
        public int line { get { return topLine; } }

        /// <summary>
        /// The piece is added to ObstructBlocks before any mesh exists, with a kinematic body so it
        /// stays put until TurnRigidOn runs. Layer 8 is the layer GetColliderInTrigger searches.
        /// The final UpdateBlock call adds the first cell and draws it.
        /// </summary>
        public Obstruct(int blockID, Vector2 locate,ObstructAddOn addon)
        {
            id = blockID;
            AddOn = addon;
            obj = new GameObject(id + "-" + this.GetType().ToString() + "(" + AddOn.ToString() + ")");
            UserData.Stage.ObstructBlocks.Add(blockID, this);
            movement = obj.AddComponent<BlockMovement>();
            mesh = obj.AddComponent<MeshFilter>().mesh;
            collide = obj.AddComponent<PolygonCollider2D>();
            collide.sharedMaterial = InGameCollection.allMaterials2D[0];
            MeshRenderer meshRender = obj.AddComponent<MeshRenderer>();
            meshRender.sortingLayerName = "ingame";
            obj.layer = 8;
            rigid = obj.AddComponent<Rigidbody2D>();
            rigid.mass = InGameCollection.obstructMass;
            rigid.angularDrag = InGameCollection.obstructAngularDrag;
            rigid.angularVelocity = InGameCollection.obstructAngularVelocity;
            rigid.isKinematic = true;
            topLine = (int)locate.y;
            // The subscription stays until TurnRigidOn activates the body or the piece is destroyed.
            Game.AddPhysicEvent += TurnRigidOn;
            
            UpdateBlock(blockID, locate);
        }

        /// <summary>
        /// Adds one more cell to this piece and rebuilds mesh and collider for the whole cell set.
        /// </summary>
        public void UpdateBlock(Vector2 locate)
        {
            UpdateBlock(id, locate);
        }

        /// <summary>
        /// Shifts the cells so the smallest x and y become 0, and stores the bounding size in max.
        /// It then looks for a theme shape with the same cell count whose cells match in the same
        /// order, with the theme's y negated. Example: cells (3,5),(4,5) shift to (0,0),(1,0), so
        /// max is (2,1); a theme shape (0,0),(1,0) matches and startUV gets (0,1) and (0.5,1). With
        /// no match it returns null and sets themeBlockID to -1.
        /// </summary>
        Material GetMatchBlock(ref List<Vector2> startUV, ref Vector2 max)
        {
            List<Vector2> doTurnlocals = new List<Vector2>();
            var minX = StartLocate.Min(mm => mm.x);
            var minY = StartLocate.Min(mm => mm.y);
            foreach (var v in StartLocate)
                doTurnlocals.Add(new Vector2(v.x - minX, v.y - minY));
            var maxX = doTurnlocals.Max(mm => mm.x) + 1;
            var maxY = doTurnlocals.Max(mm => mm.y) + 1;
            max.x = maxX;
            max.y = maxY;
            var index = -1;
            foreach (var block in Game.CurrentTheme.data.blocks)
            {
                // Cleared for each candidate because a partial match leaves entries behind before
                // its break.
                startUV.Clear();
                var c = 0;
                if (block.locates.Count != doTurnlocals.Count)
                    continue;
                for (int i=0; i < block.locates.Count; ++i )
                {
                    
                    // Theme shapes store y as zero or negative, hence the sign flip; the
                    // comparison is by index, not as a set.
                    if ((int)doTurnlocals[i].x == (int)block.locates[i].x &&
                        (int)doTurnlocals[i].y == -(int)block.locates[i].y)
                    {
                        // Since theme y is zero or negative, 1 + y/maxY counts down from the top
                        // edge of the texture, giving each cell's top-left UV corner.
                        startUV.Add(new Vector2(block.locates[i].x / maxX, 1 + block.locates[i].y / maxY));
                        c++;
                    }
                    else break;
                }
                // Only an unbroken run over every cell counts as a match; a break leaves c short.
                if (c == doTurnlocals.Count)
                {
                    index = Game.CurrentTheme.data.blocks.IndexOf(block);
                    break;
                }
            }
            themeBlockID = index;
            return index == -1 ? null : Game.CurrentTheme.data.blocks[index].material;
        }

        /// <summary>
        /// Rebuilds the whole piece: one textured quad per cell plus collider segments for each
        /// exposed edge, handed to ObstructTool via SetPair. Bottom and left edges are pulled
        /// inward by C, while top and right edges lie on the cell border. Example for a single cell
        /// at local (0,0) with no neighbours: the segments outline the square from (-0.5+C, -0.5+C)
        /// to (0.5, 0.5).
        /// </summary>
        void UpdateBlock(int blockID, Vector2 locate)
        {
            float C = InGameCollection.CollideDeeper;
            // Re-adding a known cell only redraws the piece.
            if (!StartLocate.Contains(locate))
                StartLocate.Add(locate);
            mesh.Clear();
            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<Color> colors = new List<Color>();
            List<int> triangles = new List<int>();

            movementVertices.Clear();
            ObstructTool tools = new ObstructTool(StartLocate, UserData.Stage.mSize);

            List<Vector2> startUV = new List<Vector2>();
            Vector2 max = new Vector2();
            Material m = GetMatchBlock(ref startUV, ref max);
            // With no theme match, the mesh and movementVertices stay cleared, and the collider,
            // LocalLocate, position and LocalUpdate are left untouched.
            if(m == null)
                return;
            obj.GetComponent<MeshRenderer>().sharedMaterial = m;
            LocalLocate.Clear();
            for (int i = 0; i < StartLocate.Count; i++)
            {
                Vector2 pos = StartLocate[i];
                // Offset of cell i from the tool's center; mesh, collider and LocalLocate all use
                // these local coordinates, and the GameObject is later moved to tools.position.
                Vector2 locals = tools.blockPoints[i] - tools.center;
                LocalLocate.Add(locals);
                // Neighbour flags, true when that neighbour is not a cell of this piece, lies
                // outside the board's x range or sits below row 0; rows are not capped from above.
                // Indices: 0 (-1,-1), 1 (0,-1), 2 (+1,-1), 3 (+1,0), 4 (+1,+1), 5 (0,+1), 6
                // (-1,+1), 7 (-1,0). The neighbour at pos.y-1 controls the edge drawn at local
                // y+0.5, so lower grid rows lie upward in local space.
                bool[] adjcois = new bool[8];
                Vector2 tempPos = new Vector2(pos.x - 1, pos.y - 1);
                {
                    if (StartLocate.IndexOf(tempPos) == -1 || tempPos.x < 0 || tempPos.x >= UserData.Stage.mSize || tempPos.y < 0)
                        adjcois[0] = true;
                }
                tempPos = new Vector2(pos.x + 1, pos.y - 1);
                {
                    if (StartLocate.IndexOf(tempPos) == -1 || tempPos.x < 0 || tempPos.x >= UserData.Stage.mSize || tempPos.y < 0)
                        adjcois[2] = true;
                }
                tempPos = new Vector2(pos.x + 1, pos.y + 1);
                {
                    if (StartLocate.IndexOf(tempPos) == -1 || tempPos.x < 0 || tempPos.x >= UserData.Stage.mSize || tempPos.y < 0)
                        adjcois[4] = true;
                }
                tempPos = new Vector2(pos.x - 1, pos.y + 1);
                {
                    if (StartLocate.IndexOf(tempPos) == -1 || tempPos.x < 0 || tempPos.x >= UserData.Stage.mSize || tempPos.y < 0)
                        adjcois[6] = true;
                }
                tempPos = new Vector2(pos.x, pos.y - 1);
                {
                    if (StartLocate.IndexOf(tempPos) == -1 || tempPos.x < 0 || tempPos.x >= UserData.Stage.mSize || tempPos.y < 0)
                        adjcois[1] = true;
                }
                tempPos = new Vector2(pos.x + 1, pos.y);
                {
                    if (StartLocate.IndexOf(tempPos) == -1 || tempPos.x < 0 || tempPos.x >= UserData.Stage.mSize || tempPos.y < 0)
                        adjcois[3] = true;
                }
                tempPos = new Vector2(pos.x, pos.y + 1);
                {
                    if (StartLocate.IndexOf(tempPos) == -1 || tempPos.x < 0 || tempPos.x >= UserData.Stage.mSize || tempPos.y < 0)
                        adjcois[5] = true;
                }
                tempPos = new Vector2(pos.x - 1, pos.y);
                {
                    if (StartLocate.IndexOf(tempPos) == -1 || tempPos.x < 0 || tempPos.x >= UserData.Stage.mSize || tempPos.y < 0)
                        adjcois[7] = true;
                }
                bool[] outerLine = new bool[4];
                if ((adjcois[0] && adjcois[1] && adjcois[7]) || (adjcois[0] && !adjcois[1] && !adjcois[7])) outerLine[0] = true;
                if ((adjcois[1] && adjcois[2] && adjcois[3]) || (!adjcois[1] && adjcois[2] && !adjcois[3])) outerLine[1] = true;
                if ((adjcois[3] && adjcois[4] && adjcois[5]) || (!adjcois[3] && adjcois[4] && !adjcois[5])) outerLine[2] = true;
                if ((adjcois[5] && adjcois[6] && adjcois[7]) || (!adjcois[5] && adjcois[6] && !adjcois[7])) outerLine[3] = true;

                //upLine
                if (adjcois[0] && adjcois[1] && adjcois[7])
                    tools.SetPair(new Vector2(locals.x - 0.5f + C, locals.y + 0.5f), new Vector2(locals.x + 0.5f, locals.y + 0.5f));
                else if (adjcois[0] && !adjcois[1] && !adjcois[7])
                    tools.SetPair(new Vector2(locals.x - 0.5f, locals.y + 0.5f), new Vector2(locals.x - 0.5f + C, locals.y + 0.5f));
                else if (adjcois[1])
                    tools.SetPair(new Vector2(locals.x - 0.5f, locals.y + 0.5f), new Vector2(locals.x + 0.5f, locals.y + 0.5f));
                //rightLine
                if (adjcois[3] && adjcois[4] && adjcois[5])
                    tools.SetPair(new Vector2(locals.x + 0.5f, locals.y - 0.5f + C), new Vector2(locals.x + 0.5f, locals.y + 0.5f));
                else if (!adjcois[3] && adjcois[4] && !adjcois[5])
                    tools.SetPair(new Vector2(locals.x + 0.5f, locals.y - 0.5f + C), new Vector2(locals.x + 0.5f, locals.y - 0.5f));
                else if (adjcois[3])
                    tools.SetPair(new Vector2(locals.x + 0.5f, locals.y - 0.5f), new Vector2(locals.x + 0.5f, locals.y + 0.5f));
                //down
                if (adjcois[5] && adjcois[6] && adjcois[7])
                {
                    // Lower side, lower-left corner and left side are all open: the bottom and
                    // left edges are both inset by C and meet at (x-0.5+C, y-0.5+C).
                    tools.SetPair(new Vector2(locals.x - 0.5f + C, locals.y - 0.5f + C),
                        new Vector2(locals.x + 0.5f, locals.y - 0.5f + C));
                    tools.SetPair(new Vector2(locals.x - 0.5f + C, locals.y - 0.5f + C),
                        new Vector2(locals.x - 0.5f + C, locals.y + 0.5f));
                }
                else if (!adjcois[5] && adjcois[6] && !adjcois[7])
                {
                    // Only the diagonal at index 6 is open while both sides are filled, so two
                    // segments of length C trace the inner corner notch.
                    tools.SetPair(new Vector2(locals.x - 0.5f + C, locals.y - 0.5f),
                        new Vector2(locals.x - 0.5f + C, locals.y - 0.5f + C));

                    tools.SetPair(new Vector2(locals.x - 0.5f, locals.y - 0.5f + C),
                        new Vector2(locals.x - 0.5f + C, locals.y - 0.5f + C));
                }
                else if (adjcois[5] && !adjcois[7])
                    tools.SetPair(new Vector2(locals.x + 0.5f, locals.y - 0.5f + C), new Vector2(locals.x - 0.5f, locals.y - 0.5f + C));
                else if (!adjcois[5] && adjcois[7])
                    tools.SetPair(new Vector2(locals.x - 0.5f + C, locals.y - 0.5f), new Vector2(locals.x - 0.5f + C, locals.y + 0.5f));


                //make block mesh
                int tempVerticesC = vertices.Count;

                // Quad corners in order top-left, top-right, bottom-right, bottom-left; the
                // triangles (0,1,2) and (0,2,3) wind clockwise, which Unity renders as
                // front-facing.
                vertices.Add(new Vector3(locals.x - 0.5f, locals.y + 0.5f, -0.22222222f));
                vertices.Add(new Vector3(locals.x + 0.5f, locals.y + 0.5f, -0.22222222f));
                vertices.Add(new Vector3(locals.x + 0.5f, locals.y - 0.5f, -0.22222222f));
                vertices.Add(new Vector3(locals.x - 0.5f, locals.y - 0.5f, -0.22222222f));

                // One cell spans 1/max.x across and 1/max.y down from its top-left UV, so with max
                // (2,1) the first cell maps to u 0..0.5 and v 1..0.
                uvs.Add(startUV[i]);
                uvs.Add(startUV[i] + new Vector2(1 / max.x, 0));
                uvs.Add(startUV[i] + new Vector2(1 / max.x, -1f / max.y));
                uvs.Add(startUV[i] + new Vector2(0, -1f / max.y));
                colors.Add(Color.white);
                colors.Add(Color.white);
                colors.Add(Color.white);
                colors.Add(Color.white);
                triangles.Add(tempVerticesC);
                triangles.Add(tempVerticesC + 1);
                triangles.Add(tempVerticesC + 2);
                triangles.Add(tempVerticesC);
                triangles.Add(tempVerticesC + 2);
                triangles.Add(tempVerticesC + 3);
            }
            mesh.vertices = vertices.ToArray();
            mesh.uv = uvs.ToArray();
            mesh.colors = colors.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();

            // The outline comes from every SetPair segment gathered for all cells above.
            collide.points = tools.GetPolyPair();

            // movementVertices is empty here after the clear above, and a new empty color list is
            // passed.
            movement.setting(this, mesh, movementVertices, new List<Color>());
            obj.transform.position = new Vector3(tools.position.x, tools.position.y, 10);

            // Subclass hook, run only after a successful rebuild.
            LocalUpdate();
        }

        public virtual void LocalUpdate()
        {

        }

        public void TurnRigidOn()
        {
            if (topLine != -1 && topLine < UserData.Stage.CurrentPhysicLine + InGameCollection.PhysicFromCurrent)
            {
                rigid.isKinematic = false;
                UserData.Stage.gatherHigh.Add(topLine);
                topLine = -1;
                Game.AddPhysicEvent -= TurnRigidOn;
            }
        }

        /// <summary>
        /// Score equals the cell count. The checks short-circuit, so TutorSet, which can advance
        /// the tutorial step, runs only for pieces still eligible. The popup appears only when
        /// GraphicSpec is below 3, and the piece then goes through the delayed InDestroy path.
        /// </summary>
        public virtual void GainScore()
        {
            if (touched || alreadyDestroy || !TutorSet())
                return;
            MusicAndSound.PlaySound(16);
            int gainScore = StartLocate.Count;
            if (GraphicLimited.GraphicSpec < 3)
            {
                var scorePopup = Core.UIs.UI.Create(Core.UIs.UIIndex.InGameGainScore, false) as InGameGainScore;
                scorePopup.Setting(themeBlockID, obj.transform.position, gainScore, 1);
            }

            Game.Score.SetValue(Game.Score.GetValue() + gainScore);
            Game.Change4Score();

            if (Game.curUI is PlayPanel)
                ((PlayPanel)(Game.curUI)).AddBlockDestroy();
            InDestroy(false);
        }

        /// <summary>
        /// Returns whether this piece may be scored at the current tutorial step, and advances
        /// Game.tutorState when the expected piece is scored. With no tutorial (-1), state 5 or
        /// above, or any world/part/state not listed below, it allows every piece.
        /// </summary>
        public bool TutorSet()
        {
            int mstate = Game.getTutorState();
            int tutorTutorState = Game.tutorState;
            if (mstate == -1 || mstate >= 5)
                return true;
            if (Game.CurrentWorld == 1 && Game.CurrentPart == 1 && mstate == TutorState.INTRO)
            {
                // Step 0 accepts only the piece with id 0 and moves to step 1; step 1 refuses all;
                // step 2 accepts only the stage's tutorBlock, moves to step 3 and clears the
                // tutorial overlay. Later steps allow all.
                if (tutorTutorState == 0)
                {
                    if (this.id != 0)
                        return false;
                    Game.tutorState = 1;
                }
                else if (tutorTutorState == 1)
                {
                    return false;
                }
                else if (tutorTutorState == 2)
                {
                    if (this != UserData.Stage.tutorBlock) return false;
                    Game.tutorState = 3;
                    InGameCollection.Startup.tutor.Clear();
                }
            }
            else if (Game.CurrentWorld == 1 && Game.CurrentPart == 2 && mstate == TutorState.GO_AFTER_CHOOSE)
            {
                if (tutorTutorState == 0)
                    return false;
            }
            else if (Game.CurrentWorld == 1 && Game.CurrentPart == 4 && mstate == TutorState.GO_AFTER_FREE_ITEM)
            {
                // Steps 0, 2 and 4 refuse every piece; step 1 accepts only the piece stored under
                // key 0 and step 3 only the one under key 1, each moving to the next step. Steps
                // above 4 allow all.
                if (tutorTutorState == 0)
                    return false;
                if (tutorTutorState == 1)
                {
                    if (this != UserData.Stage.ObstructBlocks[0]) return false;
                    Game.tutorState = 2;
                }
                else if (tutorTutorState == 2)
                {
                    return false;
                }
                else if (tutorTutorState == 3)
                {
                    if (this != UserData.Stage.ObstructBlocks[1]) return false;
                    Game.tutorState = 4;
                }
                else if (tutorTutorState == 4)
                {
                    return false;
                }
            }

            return true;
        }


        public virtual void Destroy(bool instant)
        {
            InDestroy(instant);
        }

        /// <summary>
        /// Only an untouched, live TRAP piece is marked; other variants ignore touches here.
        /// </summary>
        public virtual void Touch()
        {
            if (alreadyDestroy || touched || AddOn != ObstructAddOn.TRAP)
                return;
            touched = true;
        }

        public void InDestroy(bool instant)
        {
            // Instant removal drops the piece from the stage. The delayed path only removes the
            // collider and leaves the dictionary entry in place. Either way the piece stops waiting
            // for the physics line.
            Game.AddPhysicEvent -= TurnRigidOn;
            // The instant path has no alreadyDestroy guard, so it also removes a piece already
            // destroyed the delayed way.
            if (instant)
            {
                UnityEngine.Object.Destroy(obj);
                UserData.Stage.ObstructBlocks.Remove(id);
            }
            else
            {
                if (alreadyDestroy)
                    return;
                alreadyDestroy = true;
                GraphicLimited.AddNewFX(InGameCollection.BoxParticle, obj.transform.position, -2);
                UnityEngine.Object.Destroy(collide);
                movement.destroyObj();
                // A StarCertify piece whose GetStar is false plays an extra sound when destroyed.
                if(this is StarCertify)
                {
                    if(!((StarCertify)this).GetStar)
                        MusicAndSound.PlaySound(13);
                }
            }
        }

        /// <summary>
        /// Places a DetectRange-sized box rotated by angle at each cell's world position and
        /// collects overlapping colliders on layer 8, plus layer 9 when addPlayer is set. The
        /// piece's own collider is dropped from each result, Union removes repeated colliders, and
        /// the final loop keeps each GameObject once.
        /// </summary>
        public List<GameObject> GetColliderInTrigger(float angle, bool addPlayer)
        {
            var lists = new List<GameObject>();
            var colliders = new List<Collider2D>();
            var pos = (Vector2)obj.transform.position;
            foreach (var local in LocalLocate)
            {
                List<Collider2D> colliderC;
                if (addPlayer)
                    colliderC = Physics2D.OverlapBoxAll(local + pos, Vector2.one * InGameCollection.DetectRange, angle, (1 << 8) | (1 << 9)).ToList();
                else
                    colliderC = Physics2D.OverlapBoxAll(local + pos, Vector2.one * InGameCollection.DetectRange, angle, 1 << 8).ToList();
                colliderC.Remove(collide);

                colliders = colliders.Union(colliderC).ToList();
            }
            foreach (var collider in colliders)
            {
                GameObject go = collider.gameObject;
                if (lists.IndexOf(go) == -1)
                    lists.Add(go);
            }
            return lists;
        }
    }
}
