/*
 * Base fields shared by pieces: GameObject, collider, mesh, movement component and movement vertex
 * indices.
 */
using CoreTools;
using System.Collections.Generic;
using UnityEngine;

namespace Blocks
{
	public class Unit
	{
		public GameObject obj;
		public PolygonCollider2D collide;
		public int mat;

        public List<int> movementVertices = new List<int>();
		public Mesh mesh;
		public BlockMovement movement;
		
	}
}
