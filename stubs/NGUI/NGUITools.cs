// Stand-in for NGUI (not NGUI's code): NGUITools, NGUIMath, NGUIText, NGUIDebug and BetterList<T>.
// Written from the game's calls; the tools act on the engine stand-in's object tree.
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
	/// <summary>Adds an empty child object under parent, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	/// <summary>Instantiates prefab under parent with a local identity placement, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && prefab != null) go.name = prefab.name;
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>Adds a child object with a sprite of the atlas, drawn above the widgets already there.</summary>
	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		int depth = 0;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) depth = Mathf.Max(depth, w.depth + 1);
		return AddSprite(go, atlas, spriteName, depth);
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName, int depth)
	{
		GameObject child = AddChild(go);
		child.name = "Sprite";
		UISprite sprite = child.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		sprite.depth = depth;
		return sprite;
	}

	/// <summary>Adds (or resizes) a box collider that covers the object's widgets.</summary>
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}

	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null) return;
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

	/// <summary>The camera that draws the given layer.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Camera cam in Camera.allCameras)
			if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		return null;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go != null ? FindInParents<T>(go.transform) : null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>Takes a game object out of its parent first, so that grids and tables no longer count it.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj != null) Object.DestroyImmediate(obj);
	}

	public static void MarkParentAsChanged(GameObject go) { }
}

public static class NGUIMath
{
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	/// <summary>Moves from toward to as a spring of the given strength would in deltaTime seconds.</summary>
	public static float SpringLerp(float from, float to, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		return from + (to - from) * (1f - Mathf.Exp(-strength * deltaTime));
	}

	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		return Vector3.Lerp(from, to, 1f - Mathf.Exp(-strength * deltaTime));
	}

	/// <summary>World-space bounds of the active widgets under trans.</summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		return Calculate(trans, null);
	}

	/// <summary>Bounds of the active widgets under trans, in trans's local space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return Calculate(trans, trans);
	}

	static Bounds Calculate(Transform trans, Transform relativeTo)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			Vector2 po = GetPivotOffset(w.pivot);
			float x0 = -po.x * w.width, y0 = -po.y * w.height;
			float[] xs = { x0, x0 + w.width };
			float[] ys = { y0, y0 + w.height };
			foreach (float x in xs)
				foreach (float y in ys)
				{
					Vector3 p = w.cachedTransform.TransformPoint(new Vector3(x, y, 0f));
					if (relativeTo != null) p = relativeTo.InverseTransformPoint(p);
					if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
					else b.Encapsulate(p);
				}
		}
		return b;
	}
}

public static class NGUIText
{
	// Font settings of the label last loaded by UILabel.UpdateNGUIText.
	public static int fontSize = 16;

	/// <summary>Printed size of the text: wide (CJK) characters take the font size, others half of it.</summary>
	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		string[] lines = text.Split('\n');
		float maxX = 0f;
		foreach (string line in lines)
		{
			float x = 0f;
			foreach (char c in line) x += c >= 0x1100 ? fontSize : fontSize * 0.5f;
			maxX = Mathf.Max(maxX, x);
		}
		return new Vector2(maxX, lines.Length * fontSize);
	}

	/// <summary>Removes the [..] markup (colors, [-], [b], [url=..] and the like) from the text.</summary>
	public static string StripSymbols(string text)
	{
		if (text == null) return null;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; ++i)
		{
			if (text[i] == '[')
			{
				int end = text.IndexOf(']', i + 1);
				if (end > i && IsSymbol(text.Substring(i + 1, end - i - 1)))
				{
					i = end;
					continue;
				}
			}
			sb.Append(text[i]);
		}
		return sb.ToString();
	}

	static bool IsSymbol(string s)
	{
		switch (s)
		{
			case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
			case "sub": case "/sub": case "sup": case "/sup": case "c": case "/c": case "/url":
				return true;
		}
		if (s.StartsWith("url=")) return true;
		if (s.Length != 2 && s.Length != 6 && s.Length != 8) return false;
		foreach (char c in s) if (!System.Uri.IsHexDigit(c)) return false;
		return true;
	}
}

/// <summary>NGUI's on-screen log; nothing is drawn here, so there is nothing to clear.</summary>
public static class NGUIDebug
{
	public static void Clear() { }
}

/// <summary>A list with a public buffer and size.</summary>
public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer;
	public int size;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public void Add(T item)
	{
		if (buffer == null) buffer = new T[8];
		else if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}
