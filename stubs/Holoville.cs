// Small replacement for the second tween library's namespaces, which the demos name in using lines but take nothing from.
namespace Holoville.HOTween {
	internal class Unused { }
}

namespace Holoville.HOTween.Core {
	internal class Unused { }
}

namespace Holoville.HOTween.Plugins {
	internal class Unused { }
}
