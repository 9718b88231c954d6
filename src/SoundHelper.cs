/*
 * Loads an AudioClip by Resources path and plays it once at a world position.
 */
using UnityEngine;

public class SoundHelper
{
	
	public SoundHelper ()
	{
		
	}
	
	public static void playSoundAt(Vector3 position, string clipName)
	{
		AudioClip clip = (AudioClip) Resources.Load(clipName);
		AudioSource.PlayClipAtPoint(clip, position);
	}
}
