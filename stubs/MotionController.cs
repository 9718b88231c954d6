// Small replacement for the motion controller SDK: a device that is not here, so nothing connects unless a test raises its events.
using System;
using UnityEngine;

namespace XpMCT {
	public static class MC_Ralrerio {
		public static event Action controllerConnectedEvent;
		public static event Action controllerDisconnectedEvent;
		public static event Action<string> userCommandBeginEvent;
		public static event Action<string> userCommandEndEvent;

		public static void Launch() {
			Debug.Log("MC_Ralrerio: looking for a controller, none found");
		}

		// stand-in: raises the named event as the device would
		public static void raiseEvent(string eventName, string command = null) {
			switch (eventName) {
				case "controllerConnectedEvent":
					if (controllerConnectedEvent != null) controllerConnectedEvent();
					break;
				case "controllerDisconnectedEvent":
					if (controllerDisconnectedEvent != null) controllerDisconnectedEvent();
					break;
				case "userCommandBeginEvent":
					if (userCommandBeginEvent != null) userCommandBeginEvent(command);
					break;
				case "userCommandEndEvent":
					if (userCommandEndEvent != null) userCommandEndEvent(command);
					break;
			}
		}
	}
}

namespace XpHMT {
	internal class Unused { }
}

namespace XpEV {
	internal class Unused { }
}

namespace XpUM {
	internal class Unused { }
}

namespace XpVAR {
	internal class Unused { }
}
