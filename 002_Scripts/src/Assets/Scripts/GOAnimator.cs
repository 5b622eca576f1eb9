/*
 * Tweens this object's local position, world position and local z rotation as three independent
 * actions driven from Update. MoveTo, MovePosTo and RotateZTo store the setting, capture the start
 * and the offset to the target, and re-enable the component. Update advances each playing action
 * with _Step and applies its eased value. When a loop ends, _CommonActionCheck restarts, reverses
 * or finishes that action. The component disables itself whenever none of the three is playing.
 */
using System.Collections;
using UnityEngine;


// The Nemo 2D Animator's move / world move / rotate, acting on this GameObject's own transform
// (for objects that have no sprite). Raises Started, LoopEnded and Ended through the ActionSetting handler.
public class GOAnimator : MonoBehaviour
{
	Vector3 start_pos;
	Vector3 target_pos;
	Vector3 start_ppos;
	Vector3 target_ppos;
	
	float target_z;
	Quaternion start_z;
	
	ActionSetting Move = new ActionSetting();
	ActionSetting MoveP = new ActionSetting();
	ActionSetting Rotate = new ActionSetting();
	
	
	void Awake()
	{
		_CheckForDisabling();
	}
	
	void _CheckForDisabling()
	{
		//Disable animator if it doesn't play anything
		if(!Move.playing && !MoveP.playing && !Rotate.playing)
		{
			enabled = false;
		}
	}
	
	void _CommonActionCheck(ref ActionSetting act)
	{
		// A PlayCount of 0 or less never finishes. In ping-pong each one-way pass counts, so
		// PlayCount 2 means there and back.
		if(act.playedcount >= act.PlayCount && act.PlayCount > 0)
		{
			act.playing = false;
			
			if(act.hanleEvent != null)
				act.hanleEvent(this,AnimatorEvent.Ended);
			
			if(act.ActionEnd == AnimatorEndAct.DisableGameObject)
				gameObject.active = false;
			else if(act.ActionEnd == AnimatorEndAct.DisableGOResc)
				gameObject.SetActiveRecursively(false);
			
			_CheckForDisabling();
			return;
		}
		else if(!act.PingPong)
		{
			act.flow = 0;
		}
		else //pingpong
		{
			// A flow clamped at 0 turns forward, and one clamped at 1 turns back.
			act.playDir = act.flow == 0 ? 1 : -1;
		}
		
		if(act.hanleEvent != null)
			act.hanleEvent(this,AnimatorEvent.LoopEnded);
	}
	
	// advances one action; true when this frame ended a loop
	bool _Step(ref ActionSetting act)
	{
		// With Duration 2 and deltaTime 0.5, flow gains 0.25 a frame, so it reaches 1 on the
		// fourth frame, is clamped there and counts one play.
		act.flow += Time.deltaTime * (1.0f/act.Duration) * act.playDir;
		
		if(act.flow >= 1 || (act.flow <= 0 && act.playDir == -1))
		{
			act.flow = act.flow >= 1 ? 1 : 0;
			act.playedcount++;
			return true;
		}
		return false;
	}
	
	void Update()
	{
		if(Rotate.playing)
		{
			bool looped = _Step(ref Rotate);
			transform.localRotation = start_z * Quaternion.Euler(0f,0f,Rotate.ease_flow() * target_z);
			if(looped)
				_CommonActionCheck(ref Rotate);
		}
		
		if(Move.playing)
		{
			bool looped = _Step(ref Move);
			transform.localPosition = start_pos + Move.ease_flow() * target_pos;
			if(looped)
				_CommonActionCheck(ref Move);
		}
		
		if(MoveP.playing)
		{
			bool looped = _Step(ref MoveP);
			// This runs after Move, so when both actions play, the world position written here
			// wins.
			transform.position = start_ppos + MoveP.ease_flow() * target_ppos;
			if(looped)
				_CommonActionCheck(ref MoveP);
		}
		
		_CheckForDisabling();
	}
	
	
	public void MoveTo(Vector3 pos,ActionSetting setting)
	{
		if(!enabled)
			enabled = true;
		
		Move = setting;
		Move.playing = true;
		
		if(Move.hanleEvent != null)
			Move.hanleEvent(this,AnimatorEvent.Started);
		
		start_pos = transform.localPosition;
		target_pos = pos - start_pos;
	}
	
	
	IEnumerator _MovePosTo(Vector3 pos,float wait)
	{
		yield return new WaitForSeconds(wait);
		// MoveP is read when the wait ends, and the start position is taken then, not when
		// MovePosTo was called.
		MovePosTo(pos,MoveP);
	}
	
	public void MovePosTo(Vector3 pos, float wait, ActionSetting setting)
	{
		MoveP = setting;
		StartCoroutine(_MovePosTo(pos,wait));
	}
	
	public void MovePosTo(Vector3 pos,ActionSetting setting)
	{
		if(!enabled)
			enabled = true;
		
		MoveP = setting;
		MoveP.playing = true;
		
		if(MoveP.hanleEvent != null)
			MoveP.hanleEvent(this,AnimatorEvent.Started);
		
		start_ppos = transform.position;
		target_ppos = pos - start_ppos;
	}
	
	
	public void RotateZTo(float z,ActionSetting setting)
	{
		if(!enabled)
			enabled = true;
		
		Rotate = setting;
		Rotate.playing = true;
		
		if(Rotate.hanleEvent != null)
			Rotate.hanleEvent(this,AnimatorEvent.Started);
		
		start_z = transform.localRotation;
		// The turn is the plain difference of the angles, and eulerAngles.z lies in 0 to 360:
		// going from 30 to 90 is a 60 degree turn.
		target_z = z - start_z.eulerAngles.z;
	}
	
	
	public void StopRotate()
	{
		Rotate.playing = false;
	}
	
	public void StopAll()
	{
		Move.playing = MoveP.playing = Rotate.playing = false;
		// This also drops a pending delayed MovePosTo. No Ended event is raised, and the next
		// Update disables the component.
		StopAllCoroutines();
	}
}
