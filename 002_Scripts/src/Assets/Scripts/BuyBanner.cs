/*
 * Shows a swinging buy banner only when the game is not the full version. Start turns the object
 * off, then in the limited version sets up a looping swing, registers the tap listener and
 * schedules the drop-in after the camera's first move. A tap releases the tap handler: the webs
 * hide, the button falls and tilts, and when the fall ends the purchase flow is called and the
 * banner drops in again if the game is still limited. The animating flag blocks repeat taps until
 * the fall has finished or BeReady resets the button.
 */
using System;
using UnityEngine;
using Assets.Scripts;

public class BuyBanner : MonoBehaviour {
	
	public BoxCollider buttonCollider;
	
	public NSpriteBase web1, web2;
	public NSpriteBase button;
	public Transform buttonTransform;
	
	public float degree, duration;
	public EaseMode ease;
	
	GameObject myGameObject;
	Transform myTransform;
	
	Vector3 defaultPos;
	
	public GOAnimator myAnimator;
	ActionSetting falling;
	ActionSetting rotating;
	ActionSetting swing;
	
	bool right;
	bool shouldCome;
	bool animating;
	
	void Start() {
		myGameObject = gameObject;
		// Disable runs before the version check, so in the full version the banner stays inactive
		// and no animation, listener or timer is set up.
		Disable();
		if (!SharedManager.main.isFullVersion) {
			swing = new ActionSetting(this.duration, 1, false, ease, AnimatorEndAct.Nothing, SwingAgain);
			myAnimator = GetComponent(typeof(GOAnimator)) as GOAnimator;
			myTransform = transform;
			right = false;
			// The banner starts tilted to -degree and swings toward +degree (written as 360 +
			// degree); SwingAgain keeps it alternating.
			myTransform.rotation = Quaternion.AngleAxis(360 - degree, Vector3.forward);
			myAnimator.RotateZTo(360 + degree, swing);
				if (SharedManager.Device.iPadDevice) {
					myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y + 60, myTransform.position.z);
				}
			
			defaultPos = buttonTransform.localPosition;
			
			SharedManager.TouchManager.RegisterColliderListener(Hitted, buttonCollider);
			
			// This local shadows the public duration field; rotating lasts 0.1 s longer than
			// falling, so FallingFinished fires while the tilt is still finishing.
			float duration = 1.1f;
			falling = new ActionSetting(duration, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, FallingFinished);
			rotating = new ActionSetting(duration + 0.1f, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, null);
			
			shouldCome = true;
			// shouldCome lets GameUnlocked cancel this entry if the button is tapped before the
			// timer fires.
			Timer.Main.Set(Settings.Main.cameraFirstMoveDuration, comeIntoScene);
		}
	}
		
	public void Disable() {
		myGameObject.SetActiveRecursively(false);
	}
	
	void comeIntoScene() {
		if (shouldCome) {
			button.animator.StopAll();
			// The button is reset to local y -60 because a finished fall has left it about 1500
			// units lower.
			buttonTransform.localPosition = new Vector3(buttonTransform.localPosition.x, -60, buttonTransform.localPosition.z);
			buttonTransform.localRotation = Quaternion.AngleAxis(0, Vector3.forward);
			
			web1.Visible = web2.Visible = true;
			
			Vector3 targetPos = myTransform.position;
			// The banner is lifted 200 units above its resting point and slides back down over one
			// second.
			myTransform.position += Vector3.up * 200;
			myGameObject.SetActiveRecursively(true);
			myAnimator.MovePosTo(targetPos, new ActionSetting(1, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));
		}
	}
	
	void SwingAgain(System.Object sender, AnimatorEvent ev) {
		if (ev == AnimatorEvent.Ended) {
			if (!right) {
				myAnimator.RotateZTo(- degree, swing);
			} else {
				myAnimator.RotateZTo(360 + degree, swing);
			}
			right = !right;
		}
	}
	
	void Hitted(TouchColliderEvent e, TouchData t) {
		if (e == TouchColliderEvent.Detouched) {
			SharedManager.SoundManager.PlaySFXSound(32);
			GameUnlocked();
		}
	}
	
	public void GameUnlocked() {
		// Taps during the fall are ignored, so the purchase call happens once per fall.
		if (animating) {
			return;
		}
		
		shouldCome = false;
		animating = true;
		web1.Visible = web2.Visible = false;
		button.animator.MoveTo(new Vector3(buttonTransform.localPosition.x, buttonTransform.localPosition.y - 1500, buttonTransform.localPosition.z), falling);
		button.animator.RotateZTo(70, rotating);
	}
	
	public void BeReady() {
		if (SharedManager.main.isFullVersion) {
			gameObject.SetActiveRecursively(false);
			return;
		}
		
		buttonTransform.localPosition = defaultPos;
		buttonTransform.rotation = Quaternion.AngleAxis(0, Vector3.forward);
		web1.Visible = web2.Visible = true;
		
		animating = false;
	}
	
	void FallingFinished(System.Object sender, AnimatorEvent ev) {
		if (ev == AnimatorEvent.Ended) {
			GameController.Main.BuyFullVersionTapped();
			// Comes back only if the purchase call did not switch the game to the full version.
			shouldCome = !SharedManager.main.isFullVersion;
			animating = false;
			comeIntoScene();
		}
	}
}
