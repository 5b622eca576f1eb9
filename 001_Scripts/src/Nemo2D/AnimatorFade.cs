/*
 * Starts Animator's alpha channel. The immediate overload records the current alpha and the change
 * to the target, enables the component and fires Started. The delayed overload installs the
 * setting at once and starts the fade only after a coroutine wait.
 */
using System.Collections;
using UnityEngine;

using System.Collections.Generic;


public partial class Animator
{
	IEnumerator _FadeTo(float alpha, float wait)
	{
		fadeAfterWait = true;
		yield return new UnityEngine.WaitForSeconds(wait);
		if(fadeAfterWait) //still the same?
			FadeTo(alpha,Fade);
	}
	
	public void FadeTo(float alpha, float wait,ActionSetting setting)
	{
		Fade = setting;
		StartCoroutine(_FadeTo(alpha,wait));
	}
	
	public void FadeTo(float alpha, ActionSetting setting)
	{
		if(!enabled)
			enabled = true;
		
		Fade = setting;
		Fade.playing = true;
		
		if(Fade.hanleEvent != null)
			Fade.hanleEvent(this,AnimatorEvent.Started);
		
		start_a = TargetSprite.VertexColor.a;
		target_a = alpha - start_a;
	}
}
