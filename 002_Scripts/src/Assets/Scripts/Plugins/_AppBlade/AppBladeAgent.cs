/*
 * Drives a native Android Java class through static calls, configured by inspector fields. Awake
 * stores the static instance and creates the class handle that every call needs, so Awake must run
 * before any public method. Start then initialises with the project credentials, turns on crash
 * reporting, optionally checks approval, and enables feedback reporting.
 */
using UnityEngine;

public class AppBladeAgent : MonoBehaviour {

	public string ProjectID;
	public string Token;
	public string Secret;
	public string ProjectTimeStamp;
	public bool CheckApprovalOnStart;

	private static AppBladeAgent reference;
	public static AppBladeAgent instance{
		get { return reference; }
	}

	/// <summary>
	/// Set in Awake; it is null before then, so calls made earlier would throw.
	/// </summary>
	private AndroidJavaClass blade;

	private void __initAppBlade(string projectid, string token, string secret, string timestamp)
	{
		blade.CallStatic("initAppBlade", projectid, token, secret, timestamp);
	}
	private void __catchAndReportCrashes()
	{
		blade.CallStatic("CatchAndReportCrashes");
	}
	private void __checkApproval()
	{
		blade.CallStatic("CheckApproval");
	}
	private void __allowFeedbackReporting()
	{
		blade.CallStatic("AllowFeedbackReporting");
	}

	void Awake()
	{
        reference = this;
        blade = new AndroidJavaClass("galvelio.AppBladeAgent");
	}
	void Start()
	{
		initAppBlade();
		CatchAndReportCrashes();
		if(CheckApprovalOnStart){
			CheckApproval();
		}
        AllowFeedbackReporting();
	}

	public void initAppBlade()
	{
		__initAppBlade(ProjectID, Token, Secret, ProjectTimeStamp);
	}
	public void CatchAndReportCrashes()
	{
		__catchAndReportCrashes();
	}
	public void AllowFeedbackReporting()
	{
		__allowFeedbackReporting();
	}
	public void CheckApproval()
	{
		__checkApproval();
	}

}
