/*
 * Starts the two move channels: MoveTo tweens transform.localPosition and MovePosTo tweens the
 * world transform.position, each storing the start and the offset to the target. The delayed
 * overloads install the setting at once. They start the channel only when the wait ends and no
 * Stop call has cleared the flag meanwhile.
 */
using System.Collections;
using UnityEngine;

using System.Collections.Generic;


public partial class Animator
{
	
	IEnumerator _MoveTo(UnityEngine.Vector3 pos,float wait)
	{
		moveAfterWait = true;
		yield return new UnityEngine.WaitForSeconds(wait);
		if(moveAfterWait) //still the same?
			MoveTo(pos,Move);
	}

	public void MoveTo(UnityEngine.Vector3 pos, float wait,ActionSetting setting)
	{
		Move = setting;
		StartCoroutine(_MoveTo(pos,wait));
	}	
	
	public void MoveTo(UnityEngine.Vector3 pos,ActionSetting setting)
	{
		if(!enabled)
			enabled = true;
		
		Move = setting;
		Move.playing = true;
		
		if(Move.hanleEvent != null)
			Move.hanleEvent(this,AnimatorEvent.Started);
		
		start_pos = TargetSprite.transform.localPosition;
		// Example: moving from (1,0,0) to (4,2,0) stores an offset of (3,2,0), which Update scales
		// by ease_flow().
		target_pos = pos - start_pos;
		
	}
	
	
	IEnumerator _MovePosTo(UnityEngine.Vector3 pos,float wait)
	{
		movePAfterWait = true;
		yield return new UnityEngine.WaitForSeconds(wait);
		if(movePAfterWait) //still the same?
			MovePosTo(pos,MoveP);
	}
	
	
	public void MovePosTo(UnityEngine.Vector3 pos, float wait, ActionSetting setting)
	{
		MoveP = setting;
		StartCoroutine(_MovePosTo(pos,wait));
	}	
	
	public void MovePosTo(UnityEngine.Vector3 pos,ActionSetting setting)
	{
		if(!enabled)
			enabled = true;
		
		MoveP = setting;
		MoveP.playing = true;
		
		if(MoveP.hanleEvent != null)
			MoveP.hanleEvent(this,AnimatorEvent.Started);
		
		start_ppos  = TargetSprite.transform.position;
		target_ppos = pos - start_ppos;
		
	}

}
