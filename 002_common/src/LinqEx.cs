/*
 * Each lookup walks the source with one foreach and stops at its first hit, except LastOrDefault,
 * which has to read to the end.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// LINQ-like lookups, called as LinqEx.X(source, ...). A null source
/// counts as empty.
/// </summary>
public static class LinqEx
{
	public static T FirstOrDefault<T>(IEnumerable<T> source)
	{
		if (source == null)
			return default(T);

		// Returns inside the loop, so at most one element is read.
		foreach (T item in source)
			return item;

		return default(T);
	}

	public static T FirstOrDefault<T>(IEnumerable<T> source, Func<T, bool> predicate)
	{
		if (source == null)
			return default(T);

		foreach (T item in source)
		{
			if (predicate(item))
				return item;
		}

		return default(T);
	}

	public static T LastOrDefault<T>(IEnumerable<T> source)
	{
		T last = default(T);
		if (source == null)
			return last;

		// Every element overwrites last, so for 3, 7, 9 the result is 9.
		foreach (T item in source)
			last = item;

		return last;
	}

	public static bool Any<T>(IEnumerable<T> source, Func<T, bool> predicate)
	{
		if (source == null)
			return false;

		foreach (T item in source)
		{
			if (predicate(item))
				return true;
		}

		return false;
	}
}
