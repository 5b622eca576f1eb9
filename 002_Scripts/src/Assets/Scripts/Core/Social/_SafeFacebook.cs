/*
 * Wraps a Facebook agent so wall posts work whether or not a session is already open. Awake
 * publishes the component as a static instance. Start points the post link at the lite store page
 * and tries to open a session. Once it opens, a coroutine waits a second and fetches user info,
 * whose birthday and gender feed ad targeting in the non-full version. Sharing posts straight away
 * on an open session, or opens one first and posts after the next fixed update.
 */
using UnityEngine;
using System.Collections;

public class _SafeFacebook : MonoBehaviour {

	private static _SafeFacebook _refrence;
	public static _SafeFacebook instance
	{
		get{ return _refrence; }
	}
	public string FacebookPostLink;
	public string FacebookPostPictureURL;
	public string FacebookPostTitle;

	void Awake()
	{
		_refrence = this;
	}

	void Start()
	{
		FacebookPostLink = SharedManager.main.GetLiteVersionAppStorePage();
		FacebookAgent.instance.TryOpenningSession( 
		                                          (e,data) => 
		                                          {
																Debug.Log("Facebook Agent Event: " + e);
																if(e == FacebookAgentEvent.SessionOpened)
																{
																	StartCoroutine(	waitAndGrabGraphUser());
																}
		                                          })
		                      ;
	}

	IEnumerator waitAndGrabGraphUser()
	{
		Debug.Log("Try Grabbing user info!");
		yield return new WaitForSeconds(1.0f);
		
		FacebookAgent.instance.GrabUserInfo( 
		                                    (e,json) => {
																if(SharedManager.main.isFullVersion == false){
																	AdmobAgent.instance.SetRequestOptions(FacebookAgent.instance.Birthday, FacebookAgent.instance.Gender);
																	AdmobAgent.instance.RefreshAllActiveBanners();
																}
		                                    });
	}
	

	public void SafelyShareWallpost(string caption, string desc, FacebookAgent.HandleFacebookAgentEvent handle)
	{
		if(FacebookAgent.instance.isSessionOpen)
		{
			ShareWallpost(caption, desc, handle);
		}else{
			FacebookAgent.instance.OpenSession((e,data) => {
					if(e == FacebookAgentEvent.SessionOpened){
						// The user info fetch and the post run as separate coroutines, so the post
						// does not wait for the one-second user info delay.
						StartCoroutine( waitAndGrabGraphUser());
						StartCoroutine(waitAndShareWallPost(caption, desc, handle));
					}
				});
		}
	}

	IEnumerator waitAndShareWallPost(string caption, string desc, FacebookAgent.HandleFacebookAgentEvent handle)
	{
		yield return new WaitForFixedUpdate();
		ShareWallpost(caption, desc, handle);
	}
	void ShareWallpost(string caption, string desc, FacebookAgent.HandleFacebookAgentEvent handle)
	{
		FacebookAgent.instance.ShareStory(FacebookPostTitle,FacebookPostLink, FacebookPostPictureURL,caption,desc, handle);
	}



}
