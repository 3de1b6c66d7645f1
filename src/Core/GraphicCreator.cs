/*
 * Builds textured quad GameObjects at runtime on the "stageBG" sorting layer. Each method creates
 * a GameObject with a MeshRenderer using a material from InGameCollection.allMaterials. It then
 * fills a mesh of four vertices and two triangles with UVs covering the whole texture. Sizes come
 * either from the texture's pixel size divided by InGameCollection.OnePixel or from the main
 * camera's visible area, so OnePixel and the material dictionary must be set up before any call.
 */
using UnityEngine;

namespace Core {
    internal class GraphicCreator
    {
        /// <summary>
        /// Sizes the quad from its texture: width and height are pixels times scale, divided by
        /// OnePixel. With isTop the bottom edge sits at the origin and the quad extends upward;
        /// otherwise the top edge sits there and it extends down. Either way it is centred on x.
        /// </summary>
        public static GameObject CreatePlane(string name, int matNum, Vector2 Pos, float scale, bool isTop, int order)
        {
            // prepare mesh
            GameObject go = new GameObject(name);
            MeshRenderer mr = go.AddComponent<MeshRenderer>();
            mr.material = InGameCollection.allMaterials[matNum];
            Mesh m = go.AddComponent<MeshFilter>().mesh;

            // vector3 mesh data
            Vector3[] vertices = new Vector3[4];
            Vector2[] uv = new Vector2[4];
            int[] triangles = new int[6];

            Texture2D tex = (Texture2D)mr.material.GetTexture("_MainTex");
            // Example: a 200 by 100 texture with scale 1 and OnePixel 100 gives a 2 by 1 quad
            // spanning x from -1 to 1.
            Vector2 size = new Vector2(tex.width, tex.height) * scale / InGameCollection.OnePixel;

            if (isTop)
            {
                vertices[0] = new Vector3(-size.x / 2, size.y);
                vertices[1] = new Vector3(size.x / 2, size.y);
                vertices[2] = new Vector3(size.x / 2, 0);
                vertices[3] = new Vector3(-size.x / 2, 0);

                uv[0] = new Vector2(0, 1);
                uv[1] = new Vector2(1, 1);
                uv[2] = new Vector2(1, 0);
                uv[3] = new Vector2(0, 0);

                // The vertices run top-left, top-right, bottom-right, bottom-left. Seen from
                // negative z, both triangles wind clockwise, which Unity renders as front faces.
                triangles = new int[6] { 0, 1, 2, 0, 2, 3 };
            }
            else
            {
                vertices[0] = new Vector3(-size.x / 2, 0);
                vertices[1] = new Vector3(size.x / 2, 0);
                vertices[2] = new Vector3(size.x / 2, -size.y);
                vertices[3] = new Vector3(-size.x / 2, -size.y);

                uv[0] = new Vector2(0, 1);
                uv[1] = new Vector2(1, 1);
                uv[2] = new Vector2(1, 0);
                uv[3] = new Vector2(0, 0);

                triangles = new int[6] { 0, 1, 2, 0, 2, 3 };
            }

            m.vertices = vertices;
            m.uv = uv;
            m.triangles = triangles;
            m.RecalculateBounds();
            m.RecalculateNormals();

            // Pos sets x and y only; z is fixed at 10.
            go.transform.position = (Vector3)Pos + Vector3.forward * 10;
            mr.sortingLayerName = "stageBG";
            mr.sortingOrder = order;

            return (go);
        }

        /// <summary>
        /// Builds a strip across the full view width marking depth lv, with a label quad above its
        /// left end.
        /// </summary>
        public static GameObject CreateLineCheck(int lv, int matNum, int matNum2)
        {
            // prepare mesh
            GameObject go = new GameObject("CheckLine");
            MeshRenderer mr = go.AddComponent<MeshRenderer>();
            mr.material = InGameCollection.allMaterials[matNum];
            Mesh m = go.AddComponent<MeshFilter>().mesh;

            // vector3 mesh data
            Vector3[] vertices = new Vector3[4];
            Vector2[] uv = new Vector2[4];
            int[] triangles = new int[6];

            // Viewport x values 0 and 1 give the world x of the view's left and right edges when
            // this runs. The mesh does not follow later camera changes.
            float x1 = Camera.main.ViewportToWorldPoint(Vector2.zero).x;
            float x2 = Camera.main.ViewportToWorldPoint(Vector2.one).x;

            vertices[0] = new Vector3(x1, 0);
            vertices[1] = new Vector3(x2, 0);
            // The strip is 0.3 units thick and hangs below y = 0.
            vertices[2] = new Vector3(x2, -0.3f);
            vertices[3] = new Vector3(x1, -0.3f);

            uv[0] = new Vector2(0, 1);
            uv[1] = new Vector2(1, 1);
            uv[2] = new Vector2(1, 0);
            uv[3] = new Vector2(0, 0);

            triangles = new int[6] { 0, 1, 2, 0, 2, 3 };
            
            m.vertices = vertices;
            m.uv = uv;
            m.triangles = triangles;
            m.RecalculateBounds();
            m.RecalculateNormals();

            GameObject go2 = new GameObject("text");
            MeshRenderer mr2 = go2.AddComponent<MeshRenderer>();
            mr2.material = InGameCollection.allMaterials[matNum2];
            Mesh m2 = go2.AddComponent<MeshFilter>().mesh;

            // vector3 mesh data
            vertices = new Vector3[4];
            uv = new Vector2[4];
            triangles = new int[6];

            Texture2D tex = (Texture2D)mr2.material.GetTexture("_MainTex");
            // The label is drawn at native pixel size with no scale factor, and its bottom sits
            // 0.1 above the strip.
            Vector2 size = new Vector2(tex.width, tex.height) / InGameCollection.OnePixel;

            vertices[0] = new Vector3(0, size.y + 0.1f);
            vertices[1] = new Vector3(size.x, size.y + 0.1f);
            vertices[2] = new Vector3(size.x, 0.1f);
            vertices[3] = new Vector3(0, 0.1f);

            uv[0] = new Vector2(0, 1);
            uv[1] = new Vector2(1, 1);
            uv[2] = new Vector2(1, 0);
            uv[3] = new Vector2(0, 0);

            triangles = new int[6] { 0, 1, 2, 0, 2, 3 };

            m2.vertices = vertices;
            m2.uv = uv;
            m2.triangles = triangles;
            m2.RecalculateBounds();
            m2.RecalculateNormals();

            // The label is placed and parented while the strip is still at the origin, so it keeps
            // a local offset of (x1, 0, 5). Moving the strip afterwards carries the label along:
            // lv 3 puts the strip top at y -3 and the label bottom at y -2.9.
            go2.transform.position = new Vector3(x1, 0,  5);
            go2.transform.SetParent(go.transform);
            go.transform.position = new Vector3(0, -lv,  5);
            
            mr.sortingLayerName = "stageBG";
            // Order 5 above 4 draws the label over the strip within the same layer.
            mr.sortingOrder = 4;
            mr2.sortingLayerName = "stageBG";
            mr2.sortingOrder = 5;

            return (go);
        }

        /// <summary>
        /// Makes a background quad as tall as the main camera's visible height, with width
        /// following the texture's aspect ratio, and attaches it to the camera.
        /// </summary>
        public static GameObject CreateCameraBG(int matNum)
        {
            // prepare mesh
            GameObject go = new GameObject("CameraBG");
            MeshRenderer mr = go.AddComponent<MeshRenderer>();
            mr.material = InGameCollection.allMaterials[matNum];
            Mesh m = go.AddComponent<MeshFilter>().mesh;

            // vector3 mesh data
            Vector3[] vertices = new Vector3[4];
            Vector2[] uv = new Vector2[4];
            int[] triangles = new int[6];

            Texture2D tex = (Texture2D)mr.material.GetTexture("_MainTex");
            Vector2 v1 = Camera.main.ViewportToWorldPoint(Vector2.zero);
            Vector2 v2 = Camera.main.ViewportToWorldPoint(Vector2.one);
            // Half-width is the visible height times width over height, halved. A 10-unit-high
            // view with a 1080 by 1920 texture gives x = 2.8125, so the quad is 5.625 wide.
            float x = Mathf.Abs(v1.y - v2.y) * tex.width / tex.height / 2;

            vertices[0] = new Vector3(-x, v2.y);
            vertices[1] = new Vector3(x, v2.y);
            vertices[2] = new Vector3(x, v1.y);
            vertices[3] = new Vector3(-x, v1.y);

            uv[0] = new Vector2(0, 1);
            uv[1] = new Vector2(1, 1);
            uv[2] = new Vector2(1, 0);
            uv[3] = new Vector2(0, 0);

            triangles = new int[6] { 0, 1, 2, 0, 2, 3 };

            m.vertices = vertices;
            m.uv = uv;
            m.triangles = triangles;
            m.RecalculateBounds();
            m.RecalculateNormals();

            // Parenting makes the background follow the camera. The position set next is in world
            // space.
            go.transform.SetParent(Camera.main.transform);
            Vector3 pos = Vector2.zero;
            pos.z = 10;
            go.transform.position = pos;
            mr.sortingLayerName = "stageBG";
            // Order 0 puts it behind the check line's orders 4 and 5 in stageBG; CreatePlane's
            // order is chosen by the caller.
            mr.sortingOrder = 0;
            
            return (go);
        }
    }
}
