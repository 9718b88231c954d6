using UnityEngine;

/// <summary>
/// Generic Callback 
/// </summary>
public delegate void Callback();

/// <summary>
/// Generic Callback
/// </summary>
/// <param name="arg1">Argument1.</param>
/// <typeparam name="T">The 1st type parameter.</typeparam>
public delegate void Callback<T>(T arg1);

/// <summary>
/// Generic Callback
/// </summary>
/// <param name="arg1">Argument1.</param>
/// <param name="arg2">Argument2.</param>
/// <typeparam name="T">The 1st type parameter.</typeparam>
/// <typeparam name="U">The 2nd type parameter.</typeparam>
public delegate void Callback<T,U>(T arg1, U arg2);

/// <summary>
/// Generic Callback
/// </summary>
/// <param name="arg1">Argument1.</param>
/// <param name="arg2">Argument2.</param>
/// <param name="arg3">Argument3.</param>
/// <typeparam name="T">The 1st type parameter.</typeparam>
/// <typeparam name="U">The 2nd type parameter.</typeparam>
/// <typeparam name="V">The 3rd type parameter.</typeparam>
public delegate void Callback<T,U,V>(T arg1, U arg2, V arg3);
