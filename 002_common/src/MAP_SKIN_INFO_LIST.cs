/*
 * Groups map skin entries under one play type value.
 */
using UnityEngine;
using System.Collections.Generic;

public class MAP_SKIN_INFO_LIST
{
	public int playType;
	public List<MAP_SKIN_INFO> list = new List<MAP_SKIN_INFO>();
}
