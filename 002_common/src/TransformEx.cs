/*
 * Extension methods on Unity Transform for searching a hierarchy by name, walking it with a
 * callback, toggling or destroying descendants, reparenting while keeping the local pose, and
 * swapping shaders or renderer visibility. DoRecursively is the shared depth-first walker that
 * SubstituteShader and SetVisibility build on. The class holds no fields, so each call acts only
 * on the Transforms passed in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class TransformEx
{
    /// <summary>
    /// 子以下を検索
    /// </summary>
	public static Transform FindDescendantsByName(this Transform root, string name)
	{
		//自分なら返す
		if (root.name == name)
		{
			return root;
		}

		// Pre-order depth-first search: the root is checked first, then each child's whole subtree
		// before the next child, so the first match in that order wins.
		foreach(Transform child in root)
		{
			var tr = FindDescendantsByName(child, name);

			if (tr != null)
			{
				return tr;
			}
		}

		return null;
	}

	/// <summary>
	/// 一階層目の子を名前で検索して返す
	/// </summary>
	public static Transform FindEx(this Transform root, string name)
	{
		foreach (Transform child in root) {
			if (null == child) {
				continue;
			}
			if (child.gameObject.name == name) {
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// 下階層も全て実行
	/// </summary>
	public static void DoRecursively(this Transform root, System.Action<Transform> action)
	{
		action(root);

		foreach(Transform child in root)
		{
			DoRecursively(child, action);
		}
	}

	public static T GetChildComponent<T>(this Transform root, string name)
		where T : Component
	{
		// Unity's Transform.Find searches direct children, or follows a slash-separated path.
		var transform = root.Find(name);

		if (null == transform)
		{
			return null;
		}

		return transform.gameObject.GetComponent<T>();
	}

	/// <summary>
	/// 子の削除
	/// </summary>
	public static void DestroyChildren(this Transform t)
	{
		// Destroy is deferred to the end of the frame, so the children stay in place while this
		// loop enumerates them.
		foreach (Transform child in t.Cast<Transform>())
		{
			GameObject.Destroy(child.gameObject);
		}
	}

	public static void ActivateChildren(this Transform t)
	{
		// Passing true includes inactive descendants, and the root is excluded, so only
		// descendants are switched on.
		foreach (var child in t.GetComponentsInChildren<Transform>(true).Except(new Transform[] { t }))
		{
			child.gameObject.SetActive(true);
		}
	}

	public static void DeactivateChildren(this Transform t)
	{
		// Without the includeInactive flag, only descendants active in the hierarchy are
		// collected.
		foreach (var child in t.GetComponentsInChildren<Transform>().Except(new Transform[] { t }))
		{
			child.gameObject.SetActive(false);
		}
	}

	public static void ActivateChildren(this Transform t, string name)
	{
		// Only the first match in depth-first order is activated, and t itself can be that match.
		var child = FindDescendantsByName(t, name);
		if (child == null)
		{
			return;
		}

		child.gameObject.SetActive(true);
	}

	public static void DeactivateChildren(this Transform t, string name)
	{
		// Every active descendant with this name is deactivated, and t itself is never touched.
		foreach (var child in t.GetComponentsInChildren<Transform>().Except(new Transform[] { t }).Where(x => (x.gameObject.name == name)))
		{
			child.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 親変更
	/// </summary>
	public static Transform SetChild(this Transform parent, GameObject child)
	{
		return SetParent(child.transform, parent, false);
	}

	public static Transform SetChild(this Transform parent, GameObject child, bool setScale)
	{
		// The flag goes to Unity's own SetParent as worldPositionStays, so true keeps the world
		// pose.
		child.transform.SetParent(parent, setScale);
		return child.transform;
	}

	public static Transform SetChild(this Transform parent, Transform child)
	{
		return SetParent(child, parent, false);
	}

	public static Transform SetChild(this Transform parent, Transform child, bool setScale)
	{
		child.SetParent(parent, setScale);
		return child.transform;
	}

	public static Transform SetParent(this Transform child, GameObject parent)
	{
		return SetParent(child, parent, false);
	}

	public static Transform SetParent(this Transform child, GameObject parent, bool setScale)
	{
		child.SetParent(parent.transform, setScale);
		return child;
	}

	/// <summary>
	/// 親変更
	/// </summary>
	public static Transform SetParent(this Transform child, Transform parent)
	{
		return SetParent(child, parent, false); 
	}

    /// <summary>
    /// Restores local position and rotation after the reparent, and local scale only when setScale
    /// is true; e.g. localPosition (1,0,0) stays (1,0,0) under the new parent. Exceptions are
    /// swallowed and the child is still returned.
    /// </summary>
    public static Transform SetParent(this Transform child, Transform parent, bool setScale)
	{
		try
		{
			//元データ
			var local_position = child.localPosition;
			var local_rotate = child.localRotation;
			var local_scale = child.localScale;

			//実際は親に合わせて変形してしまう
			child.parent = parent;

			//元データ再設定
			child.localPosition = local_position;
			child.localRotation = local_rotate;
			if (setScale)
			{
				child.localScale = local_scale;
			}
		}
		catch
		{ }

		return child;
	}

	public static T GetInterface<T>(this Transform tra) where T : class
	{
		return tra.gameObject.GetInterface<T>();
	}

	public static IList<T> GetInterfaces<T>(this Transform tra) where T : class
	{
		return tra.gameObject.GetInterfaces<T>();
	}

	/// <summary>
	/// For each material using prev, condition can veto the swap, and callback runs after each
	/// replacement. Reading Renderer.materials yields per-renderer material instances.
	/// </summary>
	public static void SubstituteShader(this Transform transform, Shader prev, Shader next, System.Action<Material> callback = null, System.Func<Transform, Material, bool> condition = null)
	{
		transform.DoRecursively(x =>
		{
			if (x.GetComponent<Renderer>())
			{
				foreach (var mat in x.GetComponent<Renderer>().materials)
				{
					if (mat.shader == prev)
					{
						//条件チェック
						if (condition != null && condition(x, mat) == false)
						{
						}
						else
						{
							mat.shader = next;
							if (callback != null)
							{
								callback(mat);
							}
						}
					}
				}
			}
		});
	}

	public static void SetVisibility(this Transform transform, bool visible)
	{
		transform.DoRecursively(x =>
		{
			if (x.GetComponent<Renderer>())
			{
				x.GetComponent<Renderer>().enabled = visible;
			}
		});
	}

	public static void CopyFrom(this Transform transform, Transform transformOther)
	{
		// Position and rotation are copied in world space, scale in local space.
		transform.position = transformOther.position;
		transform.rotation = transformOther.rotation;
		transform.localScale = transformOther.localScale;
	}

	public static IEnumerable<Transform> GetChildAll(this Transform t)
	{
		return t.GetComponentsInChildren<Transform>().Except(new Transform[] { t }); ;
	}

	/// <summary>
	/// Counts only direct children; returns -1 when c is not one of them.
	/// </summary>
	public static int ChildOfIndex(this Transform t, Transform c)
	{
		var i = 0;
		foreach (Transform child in t)
		{
			if (child == c)
			{
				return i;
			}

			i++;
		}

		return -1;
	}

	/// <summary>
	/// componentName is resolved by GetComponent(string); the search starts at t itself and climbs
	/// parents, giving null past the root.
	/// </summary>
	public static Transform FindUpward(this Transform t, string componentName)
	{
		if (null == t.gameObject.GetComponent(componentName))
		{
			if (null == t.parent)
			{
				return null;
			}
			return FindUpward(t.parent, componentName);
		}

		return t;
	}

	/// <summary>
	/// Sibling = 兄弟
	/// </summary>
	public static IEnumerable<Transform> Sibling(this Transform transform)
	{
		var p = transform.parent;
		if (null == p)
		{
			// Returns null rather than an empty sequence when there is no parent.
			return null;
		}

		var l = new List<Transform>();
		foreach(Transform c in p)
		{
			l.Add(c);
		}

		return l.Except(new Transform[] { p, transform });
	}
}
