/*
 * An obstruction block that, when it goes off, pushes everything inside its trigger area away from
 * its center. Scoring needs TutorSet to pass, pays three points per cell and then triggers the
 * push; as a trap the block stays hidden until touched. The player is handled separately: an
 * immune player is only shown as suppressed, otherwise pushed and shown as pushed. The push sign
 * is a textured quad child kept over the first local cell.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using Core.FrontFX;
using Core.UserData;
using Pritaza;
using Blocks.Obstruct;

	public class Pusher : Obstruct {

		public GameObject pushSign;

		public Pusher (int blockID, Vector2 locate, ObstructAddOn addon) : base(blockID, locate, addon) {
			
		}

		public override void GainScore ()
		{
			if (alreadyDestroy || !TutorSet())
				return;

			MusicAndSound.PlaySound (16);
			
			// Three points per cell, so 2 cells add 6.
			int score = StartLocate.Count * 3;
			
			if (GraphicLimited.GraphicSpec < 3) {
				InGameGainScore PopUp = Core.UIs.UI.Create (Core.UIs.UIIndex.InGameGainScore, false) as InGameGainScore;
				PopUp.Setting (themeBlockID, obj.transform.position, score, 3f);
			}
			
			Game.Score.SetValue (Game.Score.GetValue () + score);
			Game.Change4Score ();
			if (Game.curUI as PlayPanel != null)
				(Game.curUI as PlayPanel).AddBlockDestroy();
            Destroy(false);
		}
		
		public override void Destroy (bool instant)
		{
			if (instant) {
				InDestroy (instant);
				return;
			}
			
			// Once a trap has fired and touched is set, later non-instant destroys are ignored; an
			// instant one still runs.
			if (touched || alreadyDestroy)
				return;

			if (AddOn == ObstructAddOn.FREE || AddOn == ObstructAddOn.TRAP) {
			        MusicAndSound.PlaySound(4);
			        InDestroy (instant);
			} else {
			        Destroy ();
			}
		}
		
		public override void Touch ()
		{
			if (touched || alreadyDestroy)
				return;
			
			if (AddOn == ObstructAddOn.TRAP) {
				MusicAndSound.PlaySound(5);
                    pushSign.SetActive(true);
                    // Destroy must run before touched is set, because Destroy returns early once
                    // touched is true; swapping these two lines would skip the push.
                    Destroy();
                    touched = true;
			}
		}
		
		public void Destroy ()
		{
			if (touched || alreadyDestroy)
				return;
			
			Vector2 ObstructionCenter = obj.transform.position;
			float ObstructionRotate = obj.transform.eulerAngles.z;
			List<GameObject> hits = GetColliderInTrigger (ObstructionRotate, true);
			foreach (GameObject hit in hits) {
				if (hit.layer == 9) { // player layer, applied only for character.
					// Immune players get no force, only the Suppress state and sound 23.
					if (Buff.GetCharImmune ()) {
						hit.GetComponent<PlayerMovement> ().SetByEvent (PlayerMovement.EmoState.Suppress);
						MusicAndSound.PlaySound (23);
						continue;
					} else {
						Rigidbody2D rigid = hit.GetComponent<Rigidbody2D> ();
						// The force points from the pusher's center to the hit and is scaled to
						// PusherPower: a center at (0,0) and a hit at (3,4) give (0.6,0.8) times
						// PusherPower.
						Vector2 getDirection = ((Vector2)hit.transform.position - ObstructionCenter).normalized * InGameCollection.PusherPower;
						rigid.AddForce (getDirection);
						hit.GetComponent<PlayerMovement> ().SetByEvent (PlayerMovement.EmoState.PUSHED);
						MusicAndSound.PlaySound (22);
					}
				} else {
					// Other objects are pushed the same way, with no immunity check.
					Rigidbody2D rigid = hit.GetComponent<Rigidbody2D> ();
					Vector2 getDirection = ((Vector2)hit.transform.position - ObstructionCenter).normalized * InGameCollection.PusherPower;
					rigid.AddForce (getDirection);
				}
			}
			
			InDestroy (false);
		}

		public override void LocalUpdate ()
		{
			if (pushSign == null)
				return;
			// Keeps the sign over the first local cell, at z -1 so it draws in front.
			Vector3 locate = LocalLocate [0];
			locate.z = -1f;
			pushSign.transform.localPosition = locate;
		}
		
		public void createPushSign ()
		{
			if (pushSign != null)
				return;
			
			pushSign = new GameObject ("Push");
			MeshRenderer myRender = pushSign.AddComponent<MeshRenderer> ();
			myRender.sharedMaterial = InGameCollection.allMaterials [17];
			MeshFilter filter = pushSign.AddComponent<MeshFilter> ();
			Mesh signMesh = filter.mesh;
			
			Vector3[] vertices = new Vector3[4];
			Vector2[] uv = new Vector2[4];
			int[] triangles = new int[6];
			
			Texture2D text = myRender.material.GetTexture ("_MainTex") as Texture2D;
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
			
            this.pushSign.transform.SetParent(obj.transform);
			Vector3 locate = new Vector3 (0, 0, -1);
            this.pushSign.transform.localPosition = locate;
			
			myRender.sortingLayerName = "ingame";
			myRender.sortingOrder = 20;
			// Trap signs start hidden until Touch reveals them.
			if (AddOn == ObstructAddOn.TRAP) {
                this.pushSign.SetActive(false);
			} 
		}
	}
