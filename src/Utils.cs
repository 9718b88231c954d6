/*
 * Swaps two variables in place through ref parameters.
 */
using UnityEngine;

public static class Utils
{
	public static void swap<T>(ref T a, ref T b)
	{
		T t = a;
		a = b;
		b = t;
	}
}
