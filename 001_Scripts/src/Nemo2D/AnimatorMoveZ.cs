/*
 * Starts the z-rotation channel, storing the whole starting rotation and the angle in degrees left
 * to turn, optionally after a coroutine wait.
 */
using System.Collections;
using UnityEngine;

using System.Collections.Generic;


public partial class Animator
{

	
	IEnumerator _RotateZTo(float z, float wait)
	{
		rotateAfterWait = true;
		yield return new UnityEngine.WaitForSeconds(wait);
		if(rotateAfterWait) //still the same?
			RotateZTo(z,Rotate);
	}

	public void RotateZTo(float z, float wait,ActionSetting setting)
	{
		Rotate = setting;
		StartCoroutine(_RotateZTo(z,wait));
	}	
	
	public void RotateZTo(float z,ActionSetting setting)
	{
		if(!enabled)
			enabled = true;
		
		Rotate = setting;
		Rotate.playing = true;
		
		if(Rotate.hanleEvent != null)
			Rotate.hanleEvent(this,AnimatorEvent.Started);
		
		start_z = TargetSprite.transform.localRotation;
		// eulerAngles.z is reported in the range 0 to 360, so going from 350 to a target of 10
		// stores a turn of -340 degrees.
		target_z = z - start_z.eulerAngles.z;
	}

}
