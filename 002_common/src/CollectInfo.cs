/*
 * Adds a settable IsClear flag to the inherited completion tracking.
 */
using UnityEngine;

public class CollectInfo : CompleteInfo
{
	public bool IsClear { get; set; }
}
