/*
 * Logs any number of values as one space-separated line through Debug.Log.
 */
using System;
using System.Linq;
using UnityEngine;

public static class Trace
{
	static Func<object,string> fw;
	public static void Log(params object[] p)
	{
		Debug.Log(string.Join(" ", p.Select(x => x.ToString()).ToArray()));
	}
}
