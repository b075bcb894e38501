/*
 * Character buy item root that adds only a parameterless constructor to UIRootEx.
 */
using UnityEngine;


public class ITEM_character_buy : UIRootEx
{
	public ITEM_character_buy() { }
}
