/*
 * An obstruction block carrying a star sign; scoring it collects that star. GainScore plays a
 * particle effect, marks the star as collected and adds four points per cell. It then hands the
 * sign to a StarSignComponent aimed at a star in the play panel before removing the block.
 * GainScore expects createStarSign to have set the star ID and built the sign.
 */
using UnityEngine;
using Core;
using Blocks.Obstruct;

	public class StarCertify : Obstruct {

		public GameObject starSign;
		public bool GetStar;
		/// <summary>
		/// Stays -1 until createStarSign sets it; while it is -1, scoring collects no star.
		/// </summary>
		int StarID = -1;

		public StarCertify (int blockID, Vector2 locate, ObstructAddOn addon) : base(blockID, locate, addon) {
			
		}

		public override void GainScore ()
		{
			if (touched || alreadyDestroy || !TutorSet())
				return;

			// effect.
			GraphicLimited.AddNewFX (InGameCollection.StarParticle, obj.transform.position, -2f);

			if (StarID != -1) {
                Game.ChangeStarText(StarID, "1");
                GetStar = true;
			}
			
			MusicAndSound.PlaySound (16);
			
			// Four points per cell, so 3 cells add 12.
			int score = StartLocate.Count * 4;
			
			if (GraphicLimited.GraphicSpec < 3) {
				InGameGainScore PopUp = Core.UIs.UI.Create (Core.UIs.UIIndex.InGameGainScore, false) as InGameGainScore;
				PopUp.Setting (themeBlockID, obj.transform.position, score, 4f);
			}
			
			Game.Score.SetValue (Game.Score.GetValue () + score);
			Game.Change4Score ();
			// In star-hiding mode the sign was hidden at creation and is shown only now.
			if (Game.GameType == PlayType.STAR_HIDING)
				starSign.SetActive (true);

			if (Game.curUI as PlayPanel != null) {
				(Game.curUI as PlayPanel).AddBlockDestroy();

				// The target is the panel star at the index given by Game.star's current value.
				// The sign is detached from the block so it is no longer the block's child when
				// InDestroy runs.
				GameObject star = (Game.curUI as PlayPanel).AllStars [Game.star.GetValue ()].gameObject;
				this.starSign.transform.SetParent (null);
				starSign.AddComponent<StarSignComponent> ().Setting(star);
				
			}
            InDestroy(false);
		}

		public override void LocalUpdate ()
		{
			if (starSign == null)
				return;
			Vector3 locate = LocalLocate [0];
			locate.z = -1f;
			starSign.transform.localPosition = locate;
		}

		public void createStarSign (int id)
		{
			if (starSign != null)
				return;
            this.StarID = id;
            // The star's starLine entry is set to -1 as soon as its sign is created.
            Game.starLine [id] = -1;
            starSign = new GameObject ("Sign" + StarID);
			MeshRenderer myRender = starSign.AddComponent<MeshRenderer> ();
			myRender.material = InGameCollection.allMaterials [13];
			MeshFilter filter = starSign.AddComponent<MeshFilter> ();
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
			
			this.starSign.transform.SetParent (obj.transform);
			Vector3 locate = new Vector3 (0, 0, -1);
			this.starSign.transform.localPosition = locate;
			
			myRender.sortingLayerName = "FX";
			myRender.sortingOrder = 5;
			if (Game.GameType == PlayType.STAR_HIDING)
				this.starSign.SetActive (false);
		}
	}
