/*
 * Component that marks a pickup and tags it with one of four kinds through type.
 */
using UnityEngine;
using System;

public class Collectable : MonoBehaviour
{
	public enum Type {
		HEALTHKIT, PISTOL, SHOTGUN, RIFLE
	};
	
	public Type type;

}
