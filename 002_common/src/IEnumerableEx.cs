/*
 * Extension helpers over sequences: iteration that tolerates a null source, with or without an
 * index, a random pick, pairwise combination, single-pass max and min by a projected key,
 * first-per-key filtering, linear index and item search, and reflection-driven iteration over an
 * untyped object. IndexOf and Exists both go through FindIndex, so they share its position
 * counting and its argument checks. The parameterless MaxBy and MinBy forward to their comparer
 * overloads with the default comparer. No state is kept between calls.
 */
using GodLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class IEnumerableEx
{
	/// <summary>
	/// Runs action on each element in enumeration order. A null container is a silent no-op rather
	/// than an exception, and the enumerator is disposed when the loop ends or when action throws.
	/// </summary>
	public static void Each<T>(this IEnumerable<T> container, Action<T> action)
	{
		if (container == null)
		{
			return;
		}

		using (var seq = container.GetEnumerator())
		{
			if (seq == null)
			{
				return;
			}

			while (seq.MoveNext())
			{
				action(seq.Current);
			}
		}
	}

	/// <summary>
	/// Same walk as the other Each, but it also passes a zero-based position taken before the
	/// increment. For a, b, c the calls are (a,0), (b,1), (c,2).
	/// </summary>
	public static void Each<T>(this IEnumerable<T> container, Action<T, int> action)
	{
		int index = 0;
		if (container == null)
		{
			return;
		}

		using (var seq = container.GetEnumerator())
		{
			if (seq == null)
			{
				return;
			}

			while (seq.MoveNext())
			{
				action(seq.Current, index++);
			}
		}
	}

	public static T RandomElement<T>(this IList<T> container)
	{
		// With int bounds, Random.Range excludes the upper bound, so for Count 3 the index is 0, 1
		// or 2. For an empty list Range returns 0 and the indexer throws.
		return container[UnityEngine.Random.Range(0, container.Count)];
	}

    public static TSource MaxBy<TSource, TKey>
        (this IEnumerable<TSource> source, Func<TSource, TKey> selector)
        where TSource : class
    {
        return source.MaxBy(selector, Comparer<TKey>.Default);
    }
    /// <summary>
    /// Builds the result eagerly and pairs elements until either sequence runs out, so the result
    /// length is the shorter count: three and five elements give three results.
    /// </summary>
    public static IEnumerable<TResult> Zip<T1, T2, TResult>(this IEnumerable<T1> seq1, IEnumerable<T2> seq2, Func<T1, T2, TResult> resultSelector)
    {
        List<TResult> result = new List<TResult>();
        IEnumerator<T1> iter1 = seq1.GetEnumerator();
        IEnumerator<T2> iter2 = seq2.GetEnumerator();
        while (iter1.MoveNext() && iter2.MoveNext())
        {
            result.Add(resultSelector(iter1.Current, iter2.Current));
        }
        return result;
    }
    /// <summary>
    /// The class constraint lets an empty source return null instead of throwing. Only a strictly
    /// greater key replaces the current max, so ties keep the earlier element: keys 2, 5, 5 return
    /// the second element.
    /// </summary>
    public static TSource MaxBy<TSource, TKey>
        (this IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer)
        where TSource : class
    {
        using (IEnumerator<TSource> sourceIterator = source.GetEnumerator())
        {
            if (!sourceIterator.MoveNext())
            {
                return null;
            }
            TSource max = sourceIterator.Current;
            TKey maxKey = selector(max);
            while (sourceIterator.MoveNext())
            {
                TSource candidate = sourceIterator.Current;
                TKey candidateProjected = selector(candidate);
                if (comparer.Compare(candidateProjected, maxKey) > 0)
                {
                    max = candidate;
                    maxKey = candidateProjected;
                }
            }
            return max;
        }
    }
    public static TSource MinBy<TSource, TKey>
        (this IEnumerable<TSource> source, Func<TSource, TKey> selector)
    {
        return source.MinBy(selector, Comparer<TKey>.Default);
    }

    public static TSource MinBy<TSource, TKey>
        (this IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer)
    {
        // TSource has no class constraint here, so there is no null to return and an empty
        // sequence throws. Ties keep the first smallest, because only a strictly smaller key
        // replaces min.
        using (IEnumerator<TSource> sourceIterator = source.GetEnumerator())
        {
            if (!sourceIterator.MoveNext())
            {
                throw new InvalidOperationException("Sequence was empty");
            }
            TSource min = sourceIterator.Current;
            TKey minKey = selector(min);

            while (sourceIterator.MoveNext())
            {
                TSource candidate = sourceIterator.Current;
                TKey candidateProjected = selector(candidate);
                if (comparer.Compare(candidateProjected, minKey) < 0)
                {
                    min = candidate;
                    minKey = candidateProjected;
                }
            }
            return min;
        }
    }

    public static IEnumerable<TResult> Discrete<TResult, T1>(this IEnumerable<TResult> seq, Func<TResult, T1> func)
	{
		// Keeps the first element of each group of equal keys. GroupBy emits groups in the order
		// each key first appears, so keys 1, 2, 1 keep the first and second elements.
		return from g in seq.GroupBy<TResult, T1>(func)
			select g.First<TResult>();
	}

	public static int IndexOf<T>(this IEnumerable<T> items, T item)
	{
		// Uses the default equality comparer, so null matches null and types that override Equals
		// compare by value. Returns -1 when the item is absent.
		return items.FindIndex(i => EqualityComparer<T>.Default.Equals(item, i));
	}

	public static bool Exists<T>(this IEnumerable<T> items, Func<T, bool> predicate)
	{
		return items.FindIndex(predicate) != -1;
	}

	public static int FindIndex<T>(this IEnumerable<T> items, Func<T, bool> predicate)
	{
		if (items == null)
		{
			throw new ArgumentNullException("items");
		}

		if (predicate == null)
		{
			throw new ArgumentNullException("predicate");
		}

		// Counts positions while enumerating and stops at the first match. For x, y, z where only
		// z matches, the result is 2; with no match it is -1.
		int retVal = 0;
		foreach (var item in items)
		{
			if (predicate(item))
			{
				return retVal;
			}

			retVal++;
		}

		return -1;
	}

	public static T Find<T>(this IEnumerable<T> items, Func<T, bool> predicate)
	{
		if (items == null)
		{
			throw new ArgumentNullException("items");
		}

		if (predicate == null)
		{
			throw new ArgumentNullException("predicate");
		}

		foreach (var item in items)
		{
			if (predicate(item))
			{
				return item;
			}
		}

		// When nothing matches, the result is default(T). For reference types this cannot be told
		// apart from a matching null element.
		return default(T);
	}

	/// <summary>
	/// Not an extension method: it takes an untyped object, reaches its non-generic IEnumerable
	/// through reflection, and casts each element to T. An element of another type throws
	/// InvalidCastException, and a null object returns without calling action.
	/// </summary>
	public static void ForEach<T>(object enumerable, Action<T> action)
	{
		if (enumerable == null)
		{
			return;
		}

		Type enumType = enumerable.GetType().GetInterfaces().First(x => !x.IsGenericType && x == typeof(System.Collections.IEnumerable));
		if (enumType == null)
		{
			throw new ArgumentException("Object does not implement IEnumerable interface", "enumerable");
		}

		MethodInfo getEnumeratorMethod = enumType.GetMethod("GetEnumerator");
		if (getEnumeratorMethod == null)
		{
			throw new InvalidOperationException("Failed to get 'GetEnumberator()' method info from IEnumerable type");
		}

		System.Collections.IEnumerator enumerator = null;
		try
		{
			// A null enumerator from the reflected GetEnumerator call is logged, and nothing is
			// iterated.
			enumerator = (System.Collections.IEnumerator)getEnumeratorMethod.Invoke(enumerable, null);
			if (enumerator != null)
			{
				while (enumerator.MoveNext())
				{
					action((T)enumerator.Current);
				}
			}
			else
			{
				MLog.Log(string.Format("{0}.GetEnumerator() returned '{1}' instead of IEnumerator.", enumerable.ToString(), "null"));
			}
		}
		finally
		{
			// Non-generic enumerators need not be IDisposable, so this type test decides whether
			// to dispose. It runs even if action throws.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
