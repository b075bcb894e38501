using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Adds a component given by its class name, removes a component given by its type, finds the
/// components that implement an interface, and instantiates a prefab under a parent.
/// </summary>
public static class GameObjectEx
{
	public static Component AddComponentByName(this GameObject go, string typeName)
	{
		if (go == null || string.IsNullOrEmpty(typeName))
			return null;

		Type type = Type.GetType(typeName);
		if (type == null)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = assembly.GetType(typeName);
				if (type != null)
					break;
			}
		}

		if (type == null)
		{
			Debug.LogError("GameObjectEx.AddComponentByName: no type " + typeName);
			return null;
		}

		return go.AddComponent(type);
	}

	/// <summary>
	/// Instantiates this prefab under parent; applySrcScale keeps the prefab's own scale.
	/// </summary>
	public static GameObject AddChild(this GameObject prefab, GameObject parent, bool applySrcScale)
	{
		return ResourceManager.Instantiate(prefab, parent.transform, -1, applySrcScale);
	}

	/// <summary>
	/// The first component on the object that implements T, or null.
	/// </summary>
	public static T GetInterface<T>(this GameObject go) where T : class
	{
		return go.GetComponent(typeof(T)) as T;
	}

	/// <summary>
	/// Every component on the object that implements T.
	/// </summary>
	public static System.Collections.Generic.IList<T> GetInterfaces<T>(this GameObject go) where T : class
	{
		return go.transform.GetComponents<T>();
	}

	public static void RemoveComponent(this GameObject go, Type type)
	{
		if (go == null)
			return;

		Component found = go.GetComponent(type);
		if (found != null)
			UnityEngine.Object.Destroy(found);
	}
}
