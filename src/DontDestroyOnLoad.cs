using UnityEngine;

/// <summary>
/// Keeps this object across scene loads.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour
{
		// Use this for initialization
		void Start ()
		{
				Object.DontDestroyOnLoad(gameObject);
		}
}
