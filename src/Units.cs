/*
 * Holds constant factors for converting inches to centimetres and metres.
 */
using UnityEngine;

public static class Units
{
	public const float INCH_TO_CM = 2.54f;
	/// <summary>
	/// Equals INCH_TO_CM divided by 100, since one metre is 100 centimetres.
	/// </summary>
	public const float INCH_TO_M = 0.0254f;
}
