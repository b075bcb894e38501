/*
 * Holds a block object's _group and _tollID values, set per object.
 */
using UnityEngine;

public class block_deal : MonoBehaviour 
{

	public int _group;
	public int _tollID;

}
