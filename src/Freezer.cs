/*
 * An obstruction block that, when it goes off, recolors the blocks inside its trigger area blue
 * and gives them another physics material. Scoring pays two points per occupied cell and then
 * destroys the block. As a trap it stays hidden until touched; touching it starts the movement
 * countdown and reveals its sign. The sign is a textured quad child that LocalUpdate keeps over
 * the first local cell.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using Blocks.Obstruct;

	public class Freezer : Obstruct {

		public GameObject FreezeSign;

		public Freezer (int blockID, Vector2 locate, ObstructAddOn addon) : base(blockID, locate, addon) {
			
		}

		public override void GainScore ()
		{
			if (alreadyDestroy)
				return;

			MusicAndSound.PlaySound (16);
			
			// Two points per cell, so a block covering 3 cells adds 6.
			int score = StartLocate.Count * 2;
			
			if (GraphicLimited.GraphicSpec < 3) {
				InGameGainScore PopUp = Core.UIs.UI.Create (Core.UIs.UIIndex.InGameGainScore, false) as InGameGainScore;
				PopUp.Setting (themeBlockID, obj.transform.position, score, 2f);
			}
			
			Game.Score.SetValue (Game.Score.GetValue () + score);
			Game.Change4Score ();
			if (Game.curUI as PlayPanel != null)
				(Game.curUI as PlayPanel).AddBlockDestroy();
            Destroy(false);
		}
		
		public override void Destroy (bool instant)
		{
			// An instant destroy skips the alreadyDestroy check and plays no sound.
			if (instant) {
				InDestroy (instant);
				return;
			}
			
			if (alreadyDestroy)
			    return;

			// FREE and TRAP blocks just vanish with a sound, OBSTRUCTION first applies the freeze,
			// and any other add-on does nothing here.
			if (AddOn == ObstructAddOn.FREE || AddOn == ObstructAddOn.TRAP) {
			        MusicAndSound.PlaySound(4);
			        InDestroy (instant);
			}
			else if (AddOn == ObstructAddOn.OBSTRUCTION) {
			        Destroy ();
			}
		}
		
		public override void Touch ()
		{
			if (alreadyDestroy)
				return;

			if (AddOn == ObstructAddOn.TRAP) {
                touched = true;
                MusicAndSound.PlaySound(5);
                movement.setCountdownTime();
				Destroy ();
				// The sign was hidden at creation for traps and is revealed only after the freeze.
				FreezeSign.SetActive (true);
			}
		}

		public override void LocalUpdate ()
		{
			if (FreezeSign == null)
				return;
			Vector3 locate = LocalLocate [0];
			// A z of -1 keeps the sign in front of the block.
			locate.z = -1f;
			FreezeSign.transform.localPosition = locate;
		}
		
		public void Destroy ()
		{
			if (alreadyDestroy)
				return;
			
			float z = obj.transform.eulerAngles.z;
			// Every block caught in the trigger at the current rotation gets 2D physics material 1
			// on both its collider and rigidbody, and all of its vertex colors are set to blue.
			List<GameObject> hitBlocks = GetColliderInTrigger (z, false);
			foreach (GameObject block in hitBlocks) {
				BlockMovement movement = block.GetComponent<BlockMovement> ();
				Rigidbody2D rigid = block.GetComponent<Rigidbody2D> ();
                Mesh mesh = movement.thisBlock.mesh;
				PolygonCollider2D poly = movement.thisBlock.collide;
				poly.sharedMaterial = InGameCollection.allMaterials2D [1];
				rigid.sharedMaterial = InGameCollection.allMaterials2D [1];
				Color[] colors = mesh.colors;
				for (int i = 0; i < colors.Length; i++) {
					colors [i] = Color.blue;
				}
				mesh.colors = colors;
			}
			
			InDestroy (false);
		}

		public void createFreezeSign ()
		{
			if (FreezeSign != null)
				return;
			
			FreezeSign = new GameObject ("Freeze");
			MeshRenderer myRender = FreezeSign.AddComponent<MeshRenderer> ();
			myRender.sharedMaterial = InGameCollection.allMaterials [22];
			MeshFilter filter = FreezeSign.AddComponent<MeshFilter> ();
			Mesh signMesh = filter.mesh;
			
			Vector3[] vertices = new Vector3[4];
			Vector2[] uv = new Vector2[4];
			int[] triangles = new int[6];
			
			Texture2D text = myRender.material.GetTexture ("_MainTex") as Texture2D;
			// The quad size is the texture size divided by OnePixel, centered on the sign's
			// origin.
			Vector2 size = new Vector2 ((float)text.width, (float)text.height) / InGameCollection.OnePixel;
			
			// Set up game object with mesh;
			vertices [0] = new Vector3 (-size.x, size.y) / 2f;
			vertices [1] = new Vector3 (size.x, size.y) / 2f;
			vertices [2] = new Vector3 (size.x, -size.y) / 2f;
			vertices [3] = new Vector3 (-size.x, -size.y) / 2f;
			
			uv [0] = new Vector2 (0, 1);
			uv [1] = new Vector2 (1, 1);
			uv [2] = new Vector2 (1, 0);
			uv [3] = new Vector2 (0, 0);
			
			triangles = new int[] { 0, 1, 2, 0, 2, 3 };
			
			signMesh.vertices = vertices;
			signMesh.uv = uv;
			signMesh.triangles = triangles;
			signMesh.RecalculateBounds ();
			signMesh.RecalculateNormals ();
			
			FreezeSign.transform.SetParent (obj.transform);
			Vector3 locate = new Vector3 (0, 0, -1);
			FreezeSign.transform.localPosition = locate;
			
			myRender.sortingLayerName = "ingame";
			myRender.sortingOrder = 20;
			// Trap signs start hidden until Touch reveals them.
			if (AddOn == ObstructAddOn.TRAP) {
				FreezeSign.SetActive (false);
			} 
		}
	}
