// Small replacement for the tween library that the scripts use: its option enums.
public enum EaseType {
	Linear,
	EaseInOutQuart
}

public enum LoopType {
	RestartFromBeginning,
	PingPong,
	Yoyo
}

public enum ShakeType {
	Eulers
}

public enum LookAtType {
	CurrentDirection
}

public enum MaterialColorType {
	_Color
}
