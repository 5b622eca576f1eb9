using UnityEngine;

/// <summary>
/// Values start at 1 and each later member counts up from the one before, so inserting a member
/// shifts every value after it.
/// </summary>
public enum AdmobBannerEvent
{
	FaildReceiveAd = 1,
	DidReceiveAd,
	WillPresentScreen,
	WillDismissScreen,
	DidDismissScreen,
	WillLeaveApplication,
}

public enum AdmobBannerSize
{
	Banner = 1,			  //320x50   - iPhone and iPod 
	MediumRectangle = 2,  // 300x250  - iPad
	FullBanner = 3,		  // 468x60   - iPad
	Leaderboard = 4,      // 728x90   - iPad
	
	Skyscraper = 5,		  // 120x600  - iPad
	
	SmartLandscape = 6,   // Screen width x 32|42 — Landscape banner for smart phones (907x66;675x50) - iPhone and iPod
	SmartPortrait = 7     // Screen width x 50|64 — Portrait banner for smart phones (640x100;780x128) - iPhone and iPod
}

public enum BannerPositionMagnet
{
	None = 1,
	TopCenter,
	TopLeft,
	TopRight,
	BottomCenter,
	BottomLeft,
	BottomRight,
}
