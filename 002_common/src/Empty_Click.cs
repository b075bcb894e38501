/*
 * Reacts to a press released on this object by calling the assigned SkillCardHud's Empty_Click and
 * then each registered callback; nothing happens without a HUD or during the in-game tutorial.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Empty_Click : MonoBehaviour
{
	public delegate void EmptyClickPressDelegate();

	private SkillCardHud _skilldHud;

	private List<Empty_Click.EmptyClickPressDelegate> _onEmptyClickPressDelegateList = new List<Empty_Click.EmptyClickPressDelegate>();

	public SkillCardHud SkilldHud
	{
		get
		{
			return this._skilldHud;
		}
		set
		{
			this._skilldHud = value;
		}
	}

	/// <summary>
	/// Adds a callback once; a delegate already in the list is ignored.
	/// </summary>
	public void AddPressDelegate(Empty_Click.EmptyClickPressDelegate callback)
	{
		if (!this._onEmptyClickPressDelegateList.Contains(callback))
		{
			this._onEmptyClickPressDelegateList.Add(callback);
		}
	}

	private void OnPress(bool isPressed)
	{
		if (this._skilldHud == null || GameGlobal.Instance().isIngameTutorial)
		{
			return;
		}
		if (!isPressed)
		{
			this._skilldHud.Empty_Click();
			foreach (Empty_Click.EmptyClickPressDelegate current in this._onEmptyClickPressDelegateList)
			{
				if (current != null)
				{
					current();
				}
			}
		}
	}
}
