/*
 * Tracks front-layer effects under an integer layer key, one effect per key, and builds textured
 * quads for them on the frontFX sorting layer. BaseFrontFX is the MonoBehaviour for effects; it
 * forwards Unity's Update and OnDestroy to hooks that subclasses override.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

namespace Core.FrontFX {
	class FrontFX {

		public static Dictionary<int, BaseFrontFX> FrontFXInUse = new Dictionary<int, BaseFrontFX> ();

		/// <summary>
		/// Returns false and keeps the existing entry when the layer is taken, so a second effect
		/// never replaces the first.
		/// </summary>
		public static bool Setting (BaseFrontFX data, int layer) {
			if (FrontFXInUse.ContainsKey (layer))
				return false;
			FrontFXInUse.Add (layer, data);
			return true;
		}
		
		public static void Remove (int layer) {
			// Indexing throws KeyNotFoundException if the layer was never registered.
			GameObject.Destroy (FrontFXInUse [layer]);
			FrontFXInUse.Remove (layer);
		}
		
		public static MeshFilter CreatePlane (string name, Vector2 centerPos, Texture2D image, int layer) {
			
			GameObject baseObject = new GameObject (name);
			MeshRenderer renderer = baseObject.AddComponent<MeshRenderer> ();
			renderer.material = new Material (InGameCollection.allMaterials [19]);
			renderer.material.SetTexture ("_MainTex", image);
			MeshFilter filter = baseObject.AddComponent<MeshFilter> ();
			Mesh meshCreated = filter.mesh;
			
			// make square by sprite.
			Vector3[] vertices = new Vector3[4];
			Vector2[] uv = new Vector2[4];
			int[] triangles = new int[6];
			Color[] colors = new Color[4];
			// Quad size is the image size in pixels divided by OnePixel.
			Vector2 size = new Vector2 (image.width / InGameCollection.OnePixel, image.height / InGameCollection.OnePixel);
			// Corners run top-left, top-right, bottom-right, bottom-left around the origin, so
			// centerPos becomes the quad's center; a 2x1 size gives corners at (±1, ±0.5).
			vertices [0] = new Vector3 (-size.x / 2, size.y / 2);
			vertices [1] = new Vector3 (size.x / 2, size.y / 2);
			vertices [2] = new Vector3 (size.x / 2, -size.y / 2);
			vertices [3] = new Vector3 (-size.x / 2, -size.y / 2);
			uv [0] = new Vector2 (0, 1);
			uv [1] = new Vector2 (1, 1);
			uv [2] = new Vector2 (1, 0);
			uv [3] = new Vector2 (0, 0);
			triangles = new int[]{ 0, 1, 2, 0, 2, 3 };
			colors [0] = Color.white;
			colors [1] = Color.white;
			colors [2] = Color.white;
			colors [3] = Color.white;
			meshCreated.vertices = vertices;
			meshCreated.uv = uv;
			meshCreated.triangles = triangles;
			meshCreated.colors = colors;
			meshCreated.RecalculateBounds ();
			meshCreated.RecalculateNormals ();
			
			
			baseObject.transform.position = centerPos;
			renderer.sortingLayerName = "frontFX";
			// The sorting order reuses the layer key, so higher keys draw on top within frontFX.
			renderer.sortingOrder = layer;
			
			return filter;
		}

	}

	public class BaseFrontFX : MonoBehaviour {

		public void Destroy () {
			GameObject.Destroy (this.gameObject);
		}

		void Update () {
			InUpdate ();
		}

		/// <summary>
		/// Effects override this for per-frame work; the base does nothing.
		/// </summary>
		public virtual void InUpdate () {
		}

		public void OnDestroy () {
			InDestroy ();
		}

		public virtual void InDestroy () {
		}
	}
}
