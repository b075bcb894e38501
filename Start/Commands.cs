// The typed commands, run on the loop thread between frames: the touch screen and the display of the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public class Commands
{
	readonly TextWriter m_Output;

	public Commands(TextWriter output) { m_Output = output; }

	// Runs one line; returns the seconds to let the player loop run before the next one.
	public float Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0) return 0;
		m_Output.WriteLine("> " + line);
		int space = line.IndexOf(' ');
		string name = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (name)
		{
			case "click":
				{
					// Of the active objects at the path (a placeholder template and its instance share a name), the one that takes a click.
					GameObject go = Find(rest, Clickable) ?? Find(rest);
					if (go == null) m_Output.WriteLine("  no active object at " + rest);
					else UICamera.Click(go);
					return 0;
				}
			case "press":
				{
					// A touch held down on an object (until `release`).
					GameObject go = Find(rest);
					if (go == null) m_Output.WriteLine("  no active object at " + rest);
					else UICamera.Press(go, true);
					return 0;
				}
			case "release":
				if (UICamera.currentTouch?.pressed != null) UICamera.Press(UICamera.currentTouch.pressed, false);
				return 0;
			case "type":
				{
					UIInput input = null;
					string text = null;
					// The path may hold spaces: the shortest prefix that names an input is the path.
					for (int i = rest.IndexOf(' '); i > 0 && input == null; i = rest.IndexOf(' ', i + 1))
					{
						GameObject go = Find(rest.Substring(0, i));
						input = go != null ? Get<UIInput>(go) : null;
						text = rest.Substring(i + 1);
					}
					if (input == null) { m_Output.WriteLine("  no active input at the start of " + rest); return 0; }
					input.value = text;
					input.Submit();
					return 0;
				}
			case "wait":
				{
					float seconds;
					if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return seconds;
					m_Output.WriteLine("  wait SECONDS");
					return 0;
				}
			case "show":
				foreach (GameObject root in Roots()) Show(root, root.name);
				return 0;
			case "quit":
				Engine.Quit();
				return 0;
		}
		m_Output.WriteLine("  commands: click PATH, press PATH, release, type PATH TEXT, wait SECONDS, show, quit");
		return 0;
	}

	void Show(GameObject go, string path)
	{
		if (!Visible(go)) return;
		UILabel label = Get<UILabel>(go);
		if (label != null && label.enabled) m_Output.WriteLine("  label " + path + " = " + label.text);
		UIToggle toggle = Get<UIToggle>(go);
		if (toggle != null) m_Output.WriteLine("  toggle " + path + " = " + toggle.value);
		if (Clickable(go)) m_Output.WriteLine("  click " + path);
		Dictionary<string, int> seen = new Dictionary<string, int>();
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject child = go.transform.GetChild(i).gameObject;
			if (!Visible(child)) continue;
			// The second and later active children of one name are shown, and found, as NAME#2, NAME#3 ...
			seen[child.name] = seen.TryGetValue(child.name, out int count) ? count + 1 : 1;
			Show(child, path + "/" + child.name + (seen[child.name] > 1 ? "#" + seen[child.name] : ""));
		}
	}

	// Active, and not a row that its reuse grid has let go: UIGridReuse parks such a row 5000 units aside,
	// outside its scroll panel's clip region, where the engine neither draws nor touches it (the stand-in
	// does not clip: the grid's panel is a blank beside its rows, not above them).
	static bool Visible(GameObject go)
	{
		UIGridReuseItem row = Get<UIGridReuseItem>(go);
		return go.activeInHierarchy && (row == null || row.IsActive());
	}

	// An object that takes a click: a listener with a click delegate, or a behaviour with an OnClick message.
	static bool Clickable(GameObject go)
	{
		foreach (MonoBehaviour mb in go.transform.GetComponents<MonoBehaviour>())
		{
			if (mb is UIEventListener listener) { if (listener.onClick != null) return true; }
			else if (mb.enabled && mb.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return true;
		}
		return false;
	}

	// The component the object has, without growing one on a placeholder.
	static T Get<T>(GameObject go) where T : Component
	{
		T[] all = go.transform.GetComponents<T>();
		return all.Length > 0 ? all[0] : null;
	}

	static List<GameObject> Roots()
	{
		List<GameObject> roots = new List<GameObject>();
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
			if (go.transform.parent == null) roots.Add(go);
		return roots;
	}

	// The active object at a path of names from a root, without growing a placeholder's children; where
	// siblings share a name (the rows of a list, a placeholder template beside its instance), the first one
	// under which the rest of the path is found (and that fits, where a test is given).
	static GameObject Find(string path, Func<GameObject, bool> fits = null)
	{
		string[] names = path.Trim('/').Split('/');
		foreach (GameObject root in Roots())
		{
			GameObject go = root.name == names[0] ? Find(root, names, 1, fits) : null;
			if (go != null) return go;
		}
		return null;
	}

	// NAME#k (as show prints them) is the k-th active child of that name; a plain NAME tries each in turn.
	static GameObject Find(GameObject go, string[] names, int n, Func<GameObject, bool> fits)
	{
		if (n == names.Length) return fits == null || fits(go) ? go : null;
		int hash = names[n].LastIndexOf('#'), nth = 0;
		bool indexed = hash > 0 && int.TryParse(names[n].Substring(hash + 1), out nth);
		string name = indexed ? names[n].Substring(0, hash) : names[n];
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject child = go.transform.GetChild(i).gameObject;
			// A typed path cannot end a name with a space (one button's name does).
			if (child.name.TrimEnd() != name || !Visible(child) || (indexed && --nth > 0)) continue;
			GameObject found = Find(child, names, n + 1, fits);
			if (found != null || indexed) return found;
		}
		return null;
	}
}
