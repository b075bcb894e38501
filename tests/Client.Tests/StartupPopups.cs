using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

// The popups the lobby opens on entry (today's stamp, the guide banner, the interleague nation pick ...),
// closed one by one as a player closes them, before a test drives the lobby's screens.
static class StartupPopups
{
	public static void Close()
	{
		var quiet = Stopwatch.StartNew();
		var clock = Stopwatch.StartNew();
		while (quiet.Elapsed.TotalSeconds < 3 && clock.Elapsed.TotalSeconds < 30)
		{
			Transform popups = GameObject.Find("GUIManagerContainer/UIRoot/PivotPopup")?.transform;
			// The nation pick has no close: the first nation on its map is chosen and confirmed; its
			// closing dialogue is read through.
			GameObject pin = Button(popups, t => t.name == "Container" && t.parent.parent.parent.name == "Panel_pins");
			GameObject button = Button(popups, t => t.name == "btn_ok" && t.parent.parent.name == "POPUP_CONFIRM")
				?? Button(popups, t => t.name == "Sprite" && t.parent.parent.name == "COMMON_POPUP_DIALOGUE")
				?? Button(popups, t => t.name == "btn_select" && t.parent.name == "decription")
				?? Button(popups, t => t.name == "btn_close" || t.name == "btn_back");
			if (pin != null && button != null && button.name == "btn_select")
				UICamera.Click(pin);
			if (button != null)
			{
				UICamera.Click(button);
				quiet.Restart();
			}
			Engine.Tick(1f / 30f);
			Thread.Sleep(5);
		}
	}

	static GameObject Button(Transform at, Func<Transform, bool> named)
	{
		for (int i = 0; at != null && i < at.childCount; i++)
		{
			Transform child = at.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			GameObject found = named(child) ? child.gameObject : Button(child, named);
			if (found != null) return found;
		}
		return null;
	}
}
