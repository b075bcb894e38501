/*
 * Marker component with no behavior; Start and Update are empty.
 */
using UnityEngine;

public class ColorKeeper : MonoBehaviour
{
	void Start ()
	{
	}

	void Update ()
    {
	}
}
