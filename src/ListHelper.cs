/*
 * Copies the items that pass a predicate into a new list, and joins the items' ToString results,
 * each followed by one space.
 */
using System;
using System.Collections.Generic;

public static class ListHelper
{

	public static List<T> filter<T>(IEnumerable<T> list, Predicate<T> fun)
	{
		List<T> result = new List<T>();
		foreach (T t in list) {
			if (fun (t))
				result.Add (t);
		}
		return result;
	}

	public static string ToStringContent (this System.Collections.IEnumerable e)
	{
		string result = string.Empty;
		foreach (var o in e) {
			// Empty input yields an empty string.
			result += o.ToString () + " ";
		}
		return result;
	}
}
