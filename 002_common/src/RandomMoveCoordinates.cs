/*
 * Enumerates axis combinations for random movement, with None selecting no axes.
 */
using UnityEngine;

public enum RandomMoveCoordinates
{
	None,
	XY,
	XZ,
	YZ,
	XYZ
}
