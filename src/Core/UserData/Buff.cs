/*
 * Holds the player's timed buffs as static floor counters and applies their side effects to the
 * object registered in Stage.PlayerBlocks. The Add methods start a buff by switching the player's
 * colliders to triggers or attaching effect objects. BuffTimeRunning counts each buff down by
 * floors passed and undoes those effects at zero, and ResetBuff clears everything. Powerup and
 * protection also raise events carrying the floors remaining, and SetIceWall lays walls that
 * ResetBuff later destroys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pritaza;
using Core;
using Blocks;
using Blocks.Player;

namespace Core.UserData {

	class Buff {

		public delegate void AddEvent (int remain);
		public static event AddEvent ItemPowerupEvent;
		public static event AddEvent ItemProtectionEvent;

		public static void ResetBuff () {
			ResetBuff (true);
		}

		/// <summary>
		/// Each event is raised with 0 before its subscribers are dropped, so listeners can show
		/// the buff as ended; passing false keeps the coin percentage.
		/// </summary>
		public static void ResetBuff (bool ResetCoinPecent)  {		
			
			if (ResetCoinPecent)
				AddCoinPercent = new EV_int ();
			
			PowerupBuff = new EV_int ();
			if (Buff.ItemPowerupEvent != null)
				Buff.ItemPowerupEvent (0);
			Buff.ItemPowerupEvent = null;
			
			ProtectionBuff = new EV_int ();
			if (Buff.ItemProtectionEvent != null)
				Buff.ItemProtectionEvent (0);
			Buff.ItemProtectionEvent = null;
			
			for (int i = 0; i < IceWall.Count; i++)
				GameObject.Destroy (IceWall [i]);
			IceWall.Clear ();
			
			ReviveBuff = new EV_int ();
			ReviveProtectBuff = new EV_int ();
		}

		// buff time counting.
		public static void BuffTimeRunning (int FloorPassed) {
			if (FloorPassed <= 0)
				return;
			
			// All four counters are read before any is changed, so the 2 floors set on
			// ReviveProtectBuff when revive ends are not counted down in the same call. Example:
			// revive 1 with FloorPassed 1 gives revive 0 and protection 2. The next single floor
			// leaves 1, and the one after that releases the X freeze.
			int powerup = PowerupBuff.GetValue ();
			int protect = ProtectionBuff.GetValue ();
			int revive = ReviveBuff.GetValue ();
			int reviveProtect = ReviveProtectBuff.GetValue ();
			
			if (powerup > 0) {
				int newTime = powerup - FloorPassed;
				PowerupBuff.SetValue (newTime);
				if (ItemPowerupEvent != null)
					ItemPowerupEvent (newTime);
				if (newTime <= 0) {
					// Turns the colliders that AddPowerupBuff made triggers back into solid ones,
					// then removes the powerup effect.
					Collider2D[] col = Stage.PlayerBlocks.obj.GetComponents<Collider2D> ();
					foreach (Collider2D item in col) {
						item.isTrigger = false;
					}
					GameObject playerObj = Stage.PlayerBlocks.obj;
					ItemPowerupEvent = null;
					PlayerMovement mover = playerObj.GetComponent<PlayerMovement> ();
					mover.RemoveFX (powerupObj);
					mover.CancelForce (PlayerMovement.EmoState.IDLE);
				}
			}
			
			if (protect > 0) {
				int newTime = protect - FloorPassed;
				ProtectionBuff.SetValue (newTime);
				if (ItemProtectionEvent != null)
					ItemProtectionEvent (newTime);
				if (newTime <= 0) {
					ItemProtectionEvent = null;
					GameObject playerObj = Stage.PlayerBlocks.obj;
					playerObj.GetComponent<PlayerMovement> ().RemoveFX (protectionObj); 
				}
			}
			
			if (revive > 0) {
				int newTime = revive - FloorPassed;
				ReviveBuff.SetValue (newTime);
				if (newTime <= 0) {
					ReviveProtectBuff.SetValue (2);
					Collider2D[] col = Stage.PlayerBlocks.obj.GetComponents<Collider2D> ();
					foreach (Collider2D item in col) {
						item.isTrigger = false;
					}
					GameObject player = Stage.PlayerBlocks.obj;
					// After a revive the player stays locked horizontally until ReviveProtectBuff
					// runs out.
					player.GetComponent<Rigidbody2D> ().constraints = RigidbodyConstraints2D.FreezePositionX;
				}
			}
			
			if (reviveProtect > 0) {
				int newTime = reviveProtect - FloorPassed;
				ReviveProtectBuff.SetValue (newTime);
				if (newTime <= 0) {
					GameObject player = Stage.PlayerBlocks.obj;
					player.GetComponent<Rigidbody2D> ().constraints = RigidbodyConstraints2D.None;
					player.GetComponent<PlayerMovement> ().CancelForce (PlayerMovement.EmoState.IDLE);
				}
			}
		}

		public static bool GetCharImmune () {
			return ProtectionBuff.GetValue () > 0 || ReviveProtectBuff.GetValue () > 0;
		}

		public static bool GetCharPowerDown () {
			return ReviveBuff.GetValue() > 0 || PowerupBuff.GetValue() > 0;
		}

		public static void AddReviveBuff (int forFloor) {

			// Clears the other buffs first but keeps the coin percentage.
			ResetBuff (false);

			ReviveBuff.SetValue (forFloor);
			GameObject playerObj = Stage.PlayerBlocks.obj;

			Collider2D[] col = playerObj.GetComponents<Collider2D> ();
			foreach (Collider2D item in col) {
				item.isTrigger = true;
			}
			PlayerMovement mover = playerObj.GetComponent<PlayerMovement> ();
			mover.ForceByEvent (PlayerMovement.EmoState.POWER);
		}
		
		static GameObject powerupObj = null;
		static GameObject protectionObj = null;
		
		public static void AddPowerupBuff (int forFloor) {
			if (Stage.PlayerBlocks.obj == null)
				return;
			
			PowerupBuff.SetValue (forFloor);
			GameObject playerObj = Stage.PlayerBlocks.obj; 
            playerObj.GetComponent<Rigidbody2D>().velocity = Vector2.down * 1.0f;
			
			// Colliders become triggers, so the player passes through blocks instead of colliding
			// with them while the buff lasts.
			Collider2D[] col = playerObj.GetComponents<Collider2D> ();
			foreach (Collider2D item in col) {
				item.isTrigger = true;
			}
			PlayerMovement mover = playerObj.GetComponent<PlayerMovement> ();
			mover.ForceByEvent (PlayerMovement.EmoState.POWER);
			
			// The previous effect object is destroyed before a new one is stored, so repeated
			// pickups keep only one.
			GameObject.Destroy (powerupObj);
			powerupObj = mover.AddNewFX (InGameCollection.PowerDown);
		}
		
		public static void AddProtectionBuff (int forFloor) {
			if (Stage.PlayerBlocks.obj == null)
				return;
			
			ProtectionBuff.SetValue (forFloor);
			GameObject playerObj = Stage.PlayerBlocks.obj;
			GameObject.Destroy (protectionObj);
			protectionObj = playerObj.GetComponent<PlayerMovement> ().AddNewFX (InGameCollection.Protection);
		}
		public static EV_int AddCoinPercent = new EV_int ();
		public static EV_int PowerupBuff = new EV_int ();
		public static EV_int ProtectionBuff = new EV_int ();
		
		public static EV_int ReviveBuff = new EV_int ();
		public static EV_int ReviveProtectBuff = new EV_int ();
		static List<GameObject> IceWall = new List<GameObject> ();
		public static IEnumerator SetIceWall (int forFloor) {
			
			// Walls are laid one row per floor, downward from the player's whole-unit height, with
			// one row every 0.1 seconds.
			int startY = (int)Stage.PlayerBlocks.obj.transform.position.y;
			float scale = InGameCollection.IceWall.transform.localScale.x;
			
			for (int i = 0; i < forFloor; i++) {
				int height = startY - i;
				
				// if exist.
				if (Stage.OutsiderX.ContainsKey((-height - 1))) {
					Stage.OutsiderX[(-height - 1)].SetDeactivate();
				}
				
				GameObject createLeftObj = GameObject.Instantiate (InGameCollection.IceWall);
				createLeftObj.name = "left";
				createLeftObj.transform.position = new Vector2 (-3f, height + 0.5f);
				BoxCollider2D leftcol = createLeftObj.AddComponent<BoxCollider2D> ();
				leftcol.offset = Vector2.zero;
				// The collider size is divided by the prefab's x scale so it spans one world unit;
				// a scale of 2 gives a local size of 0.5.
				leftcol.size = Vector2.one / scale;
				IceWall.Add (createLeftObj);
				
				
				
				GameObject createRightObj = GameObject.Instantiate (InGameCollection.IceWall);
				createRightObj.name = "right";
				createRightObj.transform.position = new Vector2 (3f, height + 0.5f);
				BoxCollider2D rightcol = createRightObj.AddComponent<BoxCollider2D> ();
				rightcol.offset = Vector2.zero;
				rightcol.size = Vector2.one / scale;
				IceWall.Add (createRightObj);
				
				yield return new WaitForSeconds (0.1f);
			}
		}
	}
}
