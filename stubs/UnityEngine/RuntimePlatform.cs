// Stand-in for Unity's RuntimePlatform (the platforms a player of this game may run on).
namespace UnityEngine {
	public enum RuntimePlatform {
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}
}
