/*
 * Holds the _group and _tollID values for a block object.
 */
using UnityEngine;

public class block_resort : MonoBehaviour 
{
	public int _group;
	public int _tollID;
}
