/*
 * Base for large list items: each virtual member returns a neutral default (no clear state, not
 * blind, id 0, empty name, no Animation) that subclasses override.
 */
using UnityEngine;

public class ITEM_large_list : GUIGodDragDropItem
{
	public ITEM_large_list() // abstract class 역할
	{
		
	}
	
	protected override void OnClone (GameObject goOrigin)
	{
		base.OnClone (goOrigin);
	}
	
	protected override void ProcessOnDragDropRelease(GUIGodDragDropItem targetItem)
	{
		base.ProcessOnDragDropRelease(targetItem);
	}
	
	public virtual void SetClear(bool flag) { }
	public virtual bool GetBlind()
	{
		return false;
	}

	public virtual int GetInfoID() { return 0; }
	public virtual string GetName() { return string.Empty; }

	public virtual Animation Animation { get { return null; } }
}
