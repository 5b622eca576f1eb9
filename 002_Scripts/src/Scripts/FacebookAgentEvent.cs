public enum FacebookAgentEvent
{
	SessionOpened = 1,
	SessionClosed,
	GrabbedUserInfo,
	Succeeded,
	Canceled,
	Failed
}

public enum FacebookSessionState
{
	FBSessionStateCreated,
	FBSessionStateCreatedTokenLoaded,
	// This state indicates when session is in FBSession::openWithBehavior call and eventual dialog display is in progress.
	FBSessionStateCreatedOpening,  
	
	FBSessionStateOpen=(1 << 9) + 1, // 513
	FBSessionStateOpenTokenExtended, // 514
	FBSessionStateClosedLoginFailed=(1<<8) + 1, // 257
	FBSessionStateClosed, // 258
}
