using System;
using System.Collections.Generic;

/// <summary>
/// Lookups that give the default value instead of throwing, and an in-place shuffle. Called as
/// ListEx.X(list, ...) or as extension methods.
/// </summary>
public static class ListEx
{
	/// <summary>
	/// The element at index, or default when the list is null or the index is out of range.
	/// </summary>
	public static T Get<T>(this IList<T> list, int index)
	{
		if (list == null || index < 0 || index >= list.Count)
			return default(T);

		return list[index];
	}

	/// <summary>
	/// The value under key, or default when the dictionary is null or has no such key.
	/// </summary>
	public static V Get<K, V>(this Dictionary<K, V> dic, K key)
	{
		V value;
		if (dic == null || key == null || !dic.TryGetValue(key, out value))
			return default(V);

		return value;
	}

	/// <summary>
	/// The same for a table keyed by the int value of an enum.
	/// </summary>
	public static V Get<V>(this Dictionary<int, V> dic, Enum key)
	{
		if (key == null)
			return default(V);

		return Get(dic, Convert.ToInt32(key));
	}

	/// <summary>
	/// Fisher-Yates shuffle in place.
	/// </summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		if (list == null)
			return;

		for (int i = list.Count - 1; i > 0; --i)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}
}
