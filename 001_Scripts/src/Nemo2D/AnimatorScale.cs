/*
 * Starts the size channel, which tweens NSpriteBase.Size from its current value. The delayed
 * overload defers the start through a coroutine guarded by scaleAfterWait.
 */
using System.Collections;
using UnityEngine;

using System.Collections.Generic;


public partial class Animator
{

	
	IEnumerator _ScaleTo(UnityEngine.Vector2 size, float wait)
	{
		scaleAfterWait = true;
		yield return new UnityEngine.WaitForSeconds(wait);
		if(scaleAfterWait) //still the same?
			ScaleTo(size,Scale);
	}

	public void ScaleTo(UnityEngine.Vector2 size, float wait,ActionSetting setting)
	{
		Scale = setting;
		StartCoroutine(_ScaleTo(size,wait));
	}	
	
	public void ScaleTo(UnityEngine.Vector2 size,ActionSetting setting)
	{
		if(!enabled)
			enabled = true;
		
		Scale = setting;
		Scale.playing = true; //start playing!
		
		
		if(Scale.hanleEvent != null)
			Scale.hanleEvent(this,AnimatorEvent.Started);
		
		start_size 	= TargetSprite.Size;
		// Example: going from (60,60) to (100,40) stores a change of (40,-20).
		target_size = size - start_size;

	}

}
