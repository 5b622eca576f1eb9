/*
 * Tweens the hole of an HSprite: one channel moves HoleCenter and one changes HoleSize, using the
 * same flow, ping-pong and play-count rules as Animator. ResizeTo and MoveCenterTo capture the
 * current value and the change to the target, and Update writes start plus change times
 * ease_flow() each frame. Update does not check again at its end, so the component turns itself
 * off only in Awake or when an action reaches its PlayCount.
 */
using System.Collections;
using UnityEngine;

using System.Collections.Generic;


public class HoleAnimator : UnityEngine.MonoBehaviour
{
	[UnityEngine.HideInInspector]
	public HSprite TargetSprite;
	
	UnityEngine.Vector2 startcenter;
	UnityEngine.Vector2 targetcenter;
	
	UnityEngine.Vector2 startsize;
	UnityEngine.Vector2 targetsize;
	
	/// <summary>
	/// center drives HoleCenter and size drives HoleSize; each is replaced by the setting passed to
	/// the matching start call.
	/// </summary>
	ActionSetting center = new ActionSetting();
	ActionSetting size = new ActionSetting();
	bool resizeAfterWait, centerAfterWait;
	
	
	void Awake()
	{
		_CheckForDisabling();
	}
	
	void _CheckForDisabling()
	{
		//Disable animator if it doesn't play anything
		if(!center.playing && !size.playing)
		{
			enabled = false;
		}		
	}
		
	/// <summary>
	/// Follows the same end-of-pass rule as Animator. Once a positive PlayCount is reached, it
	/// stops and fires Ended. Otherwise it restarts at flow 0, or reverses direction for ping-pong,
	/// and then fires LoopEnded.
	/// </summary>
	void _CommonActionCheck(ref ActionSetting act)
	{
		if(act.playedcount >= act.PlayCount && act.PlayCount > 0)
		{
			act.playing = false;
			
			if(act.hanleEvent != null)
				act.hanleEvent(this,AnimatorEvent.Ended);
			
			if(act.ActionEnd == AnimatorEndAct.DisableGameObject)
				TargetSprite.gameObject.active = false;
			else if(act.ActionEnd == AnimatorEndAct.DisableGOResc)
				TargetSprite.gameObject.SetActiveRecursively(false);
				
				
			_CheckForDisabling();
			return;
		}
		else if(!act.PingPong)
		{
			act.flow = 0;
		}
		else //pingpong
		{
			if(act.flow == 0 )
			{
				act.playDir = 1;
			}
			else
			{
				act.playDir = -1;
			}
		}
		
		if(act.hanleEvent != null)
			act.hanleEvent(this,AnimatorEvent.LoopEnded);
	}
	
	
	void Update()
	{
		if(center.playing)
		{
			center.flow += UnityEngine.Time.deltaTime * (1.0f/center.Duration) * center.playDir;
			
			// The backward test requires playDir -1, so a forward pass sitting at flow 0 is not
			// taken for an end.
			if(center.flow >= 1 || ( center.flow <= 0 && center.playDir == -1) )
			{
				center.flow = (center.flow >= 1 ? 1 : 0);
				center.playedcount++;
				
				TargetSprite.HoleCenter = startcenter + center.ease_flow() * targetcenter;
				
				_CommonActionCheck(ref center);
			}
			else
			{
				TargetSprite.HoleCenter = startcenter + center.ease_flow() * targetcenter;
			}
		}
		
		if(size.playing)
		{
			size.flow += UnityEngine.Time.deltaTime * (1.0f/size.Duration) * size.playDir;
			
			if(size.flow >= 1 || ( size.flow <= 0 && size.playDir == -1) )
			{
				size.flow = size.flow >= 1 ? 1 : 0;
				size.playedcount++;
			
				TargetSprite.HoleSize = startsize + size.ease_flow() * targetsize;
				
				_CommonActionCheck(ref size);
			}
			else
			{
				TargetSprite.HoleSize = startsize + size.ease_flow() * targetsize;
			}
		}
	}

	public bool isMovingCenter()
	{
		return center.playing;
	}
	
	public bool isResizing()
	{
		return size.playing;
	}
	
	public void StopResize()
	{
		size.playing = resizeAfterWait = false;
		StopCoroutine("_ResizeTo");
	}

	public void StopMoveCenter()
	{
		center.playing = centerAfterWait = false;
		StopCoroutine("_MoveCenterTo");
	}



	/// <summary>
	/// Also cancels pending delayed starts, because it stops every coroutine on this component.
	/// </summary>
	public void	StopAll()
	{
		center.playing = size.playing = false;
		StopAllCoroutines();
	}
				

	IEnumerator _ResizeTo(UnityEngine.Vector2 vsize, float wait)
	{
		resizeAfterWait = true;
		yield return new UnityEngine.WaitForSeconds(wait);
		if(resizeAfterWait) //still the same?
			ResizeTo(vsize,size);
	}

	/// <summary>
	/// The setting is installed at once; the resize starts after the wait only if StopResize has
	/// not cleared resizeAfterWait meanwhile.
	/// </summary>
	public void ResizeTo(UnityEngine.Vector2 vsize, float wait,ActionSetting setting)
	{
		size = setting;
		StartCoroutine(_ResizeTo(vsize,wait));
		
	}	
	
	public void ResizeTo(UnityEngine.Vector2 vsize,ActionSetting setting)
	{
		if(!enabled)
			enabled = true;
		
		size = setting;
		size.playing = true; //start playing!
		if(size.hanleEvent != null)
			size.hanleEvent(this,AnimatorEvent.Started);
		
		startsize 	= TargetSprite.HoleSize;
		targetsize 	= vsize - startsize;
	}
	
	
	IEnumerator _MoveCenterTo(UnityEngine.Vector2 vcenter, float wait)
	{
		centerAfterWait = true;
		yield return new UnityEngine.WaitForSeconds(wait);
		if(centerAfterWait) //still the same?
			MoveCenterTo(vcenter,center);
	}

	public void MoveCenterTo(UnityEngine.Vector2 vcenter, float wait,ActionSetting setting)
	{
		center = setting;
		StartCoroutine(_MoveCenterTo(vcenter,wait));
		
	}	
	

	public void MoveCenterTo(UnityEngine.Vector2 vcenter,ActionSetting setting)
	{
		if(!enabled)
			enabled = true;
		
		center = setting;
		center.playing = true; //start playing!
		
		if(center.hanleEvent != null)
			center.hanleEvent(this,AnimatorEvent.Started);
		
		startcenter = TargetSprite.HoleCenter;
		
		
		// Example: a center at (10,5) heading for (30,5) stores a change of (20,0).
		targetcenter = vcenter - startcenter;
	}

}
