using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Adds a component given by its class name, and removes a component given by its type.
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

	public static void RemoveComponent(this GameObject go, Type type)
	{
		if (go == null)
			return;

		Component component = go.GetComponent(type);
		if (component != null)
			UnityEngine.Object.Destroy(component);
	}
}
