/*
 * Event arguments that carry a single raycast hit.
 */
using UnityEngine;

public class CollisionInfo : System.EventArgs
{
	public RaycastHit Hit;
}
