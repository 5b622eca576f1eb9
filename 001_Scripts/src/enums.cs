/*
 * Declares shared enumerations for UI, animation, pooling, store, connection, device simulation,
 * recording, easing and native-bridge events and modes, plus an interface for objects with a
 * settable alive flag and a forced kill.
 */
using UnityEngine;

public interface Fish{
	bool Alive{ get; set; }
	void ForceKill();
}
public enum UIEventType{
	ButtonTapped = 0
}

/// <summary>
/// Values are not contiguous, so members cannot serve as array indexes, and an unassigned field of
/// this type holds 0, which is CustomPivot.
/// </summary>
public enum AnchorPoint{
    TopLeft = 12,
    TopCenter = 13,
    TopRight = 14,
    MiddleLeft = 21,
    MiddleCenter = 22,
    MiddleRight = 23,
    BottomLeft = 33,
    BottomCenter = 34,
    BottomRight = 35,
    CustomPivot = 0
}

public enum AnimationEndAct{
	Nothing = 0,
	DefaultFrame = 1,
	StaticTexture = 2,
	LastFrame = 3,
	FirstFrame = 4,
	Destroy = 5,
	Disable = 6,
    DisableResc = 7
}

public enum AnimatorEndAct{
	Nothing = 0,
	DisableGameObject = 1,
    DisableGOResc = 2
}

public enum AnimatorEvent{
	Started = 0,
	Ended = 1,
	Stopped = 2,
	LoopEnded = 3
}

public enum GameCenterLeaderboardTimeScope
{
    Today, Week, AllTime
}


public enum InAppStoreEvent
{
    StoreOpened,
    PaymentPurchased,
    PaymentFailed,
    PaymentRestored
}

public enum PoolEvent
{
    Initialized,
    Ready,
    PoolFilled,
    PoolFreed,
    PoolForceFreed
}

public enum URLConnectionEvent{
	ConnectionCompleted,
	ConnectionFailed,
	ConnectionReceiveResponse,
	ConnectionReceiveData
}

public enum SimulateDeviceType{
	iPhone,
	iPhone5,
	iPad,
	Android480_800,
    Android1280_800,
    Android1920_1080
}
public enum SimulateDevice{
	iPad,
	iPhone
}

/// <summary>
/// Numbering starts at 1, so an unassigned field of this type holds 0, which matches no named
/// member.
/// </summary>
public enum AudioRecorderState
{
    Recording = 1,
    Playing,
    Paused,
    Stopped
}

public enum EaseMode { Linear = 0, CubicIn = 1, CubicOut = 2, CubicInOut = 3 }

/// <summary>
/// Also starts at 1, so a default value of 0 names no event.
/// </summary>
public enum XcodeBridgeEvent{
    Success = 1,
    Failed = 2,
    AppendData = 3,
	RejectedLocation = 4,
	UpdatedLocation = 5,
    NotificationReceiveToken = 6,
    NotificationReceiveData = 7,
    NotificationReceiveRejected = 8
}
