/*
 * Starts the vertex-colour channel, capturing the sprite's colour and the per-component change,
 * alpha included, optionally after a coroutine wait.
 */
using System.Collections;
using UnityEngine;

using System.Collections.Generic;


public partial class Animator
{
	
	IEnumerator _VertexColorTo(UnityEngine.Color c,float wait)
	{
		colorAfterWait = true;
		yield return new UnityEngine.WaitForSeconds(wait);
		if(colorAfterWait) //still the same?
			VertexColorTo(c,VertexColor);
	}

	public void VertexColorTo(UnityEngine.Color c, float wait,ActionSetting setting)
	{
		VertexColor = setting;
		StartCoroutine(_VertexColorTo(c,wait));
	}	
	

	public void VertexColorTo(UnityEngine.Color c,ActionSetting setting)
	{
		if(!enabled)
			enabled = true;
		
		VertexColor = setting;
		VertexColor.playing = true;
		
		if(VertexColor.hanleEvent != null)
			VertexColor.hanleEvent(this,AnimatorEvent.Started);
		
		// The colour is read after Started fires, so a handler that recolours the sprite moves the
		// starting point.
		start_vc = TargetSprite.VertexColor;
		target_vc = c - start_vc; 
	}

}
