/*
 * Fades a sprite, sized to the camera by FullScreen, in or out and calls one stored delegate when
 * the fade ends. GetDark starts from full transparency and fades up to a target alpha. LightOn
 * fades to zero, then hides the sprite and restores defaultColor before the callback runs. Both
 * fades share the finishedMethod field, so starting a new fade replaces the earlier callback.
 * Pause and Resume switch the sprite's animator off and on, and IsActive reports that same flag.
 */
using UnityEngine;
public class BlackScreen : MonoBehaviour {
	public delegate void finished();
	private finished finishedMethod;
	public Transform myTransform;
	public NSpriteBase sprite;
	public Color defaultColor;
	public bool VisibleOnAwake;
	public bool IsActive{
		get{return sprite.animator.enabled;}
	}
	
	private void Start(){
		if(!VisibleOnAwake)
			sprite.Visible = false;
	}
	
	public void FullScreen(){
		sprite.Size = new Vector2(CameraMover.Main.cam.Size.x, CameraMover.Main.cam.Size.y);
	}
	public void SetZ(float z){
		myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, z);
	}
	
	/// <summary>
	/// Fades to full opacity (alpha 1).
	/// </summary>
	public void GetDark(float duration, finished finishedMethod){
		GetDark(duration, 1, finishedMethod);
	}
	public void GetDark(float duration, float alpha, finished finishedMethod){
		this.finishedMethod = finishedMethod;
		// Resetting alpha to 0 makes each darkening start from transparent, whatever state an
		// earlier fade left.
		sprite.SetAlpha(0);
		sprite.Visible = true;
		sprite.animator.FadeTo(alpha, new ActionSetting(duration, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, 
			new Animator.HandleAnimatorEvent(RaiseEvent)));
	}
	
	public void LightOn(float duration, finished finishedMethod){
		this.finishedMethod = finishedMethod;
		sprite.Visible = true;
		sprite.animator.FadeTo(0, new ActionSetting(duration, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, 
			new Animator.HandleAnimatorEvent(VisibleOff)));
	}
	
	/// <summary>
	/// Runs only on the Ended event, so the sprite is hidden and recolored only after the fade-out
	/// completes.
	/// </summary>
	void VisibleOff(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended){
			sprite.Visible = false;
			sprite.SetColor(defaultColor);
			RaiseEvent(null, AnimatorEvent.Ended);
		}
	}
	/// <summary>
	/// A null callback is allowed and is simply skipped.
	/// </summary>
	private void RaiseEvent(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended && finishedMethod != null)
			finishedMethod();
	}
	
	public void SetColor(Color color){
		sprite.SetColor(color);
	}
	
	public void Pause(){
		sprite.animator.enabled = false;
	}
	public void Resume(){
		sprite.animator.enabled = true;
	}
	
	public void Disapear(){
		sprite.Visible = false;
		sprite.SetAlpha(0);
	}
	public void SetDefaultColor(){
		sprite.SetColor(defaultColor);
	}
}
