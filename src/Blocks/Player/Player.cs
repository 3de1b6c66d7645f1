/*
 * Builds the player character from the selected character prefab and gives it a Rigidbody2D tuned
 * from InGameCollection and a PlayerMovement. It registers itself as Stage.PlayerBlocks so other
 * code, such as Buff, can reach it. Callers can then move it to a floor, change its sort layer or
 * destroy it.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Core;
using Core.UserData;

namespace Blocks.Player {
	public class Player : Unit {
		
		public Player (int matNumber, float scale) : base()
		{
			obj = GameObject.Instantiate (ConfigReader.GetCharForUse (Game.useCharID));
			obj.name = "Player";

			Stage.PlayerBlocks = this;

			collide = obj.GetComponent<PolygonCollider2D> ();
			Vector3 lo = new Vector3 (0f, 3f, 10f);
			obj.transform.position = lo;
			Rigidbody2D rigid = obj.AddComponent<Rigidbody2D> ();
			rigid.mass = InGameCollection.playerMass;
			rigid.angularDrag = InGameCollection.playerAngularDrag;
			rigid.angularVelocity = InGameCollection.playerAngularVelocity;
			movement = obj.AddComponent<PlayerMovement> ();
			movement.setting (this, null, null, null);
		}

		public void SetFloor (int floor)
		{
			// Floor n maps to y = 5 - n, so floor 5 sits at y 0 and floor 8 at y -3.
			Vector3 lo = new Vector3 (0f, -(floor - 5), 10f);
			obj.transform.position = lo;

		}
		
		public void SetSortLayer(string SortName)
		{
			PlayerObjects item = Stage.PlayerBlocks.obj.GetComponent<PlayerObjects> ();
			item.SetSortLayer (SortName);
		}

		public void Destroy ()
		{
			GameObject.Destroy (obj);
		}
	}

}
