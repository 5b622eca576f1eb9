/*
 * Tweens one NSpriteBase along six channels: alpha, vertex colour, z rotation, local position,
 * world position and size. The start calls in the other partial files capture a start value and
 * the change needed to reach the target, mark that channel's ActionSetting as playing and enable
 * the component. Update then advances each playing channel and writes start plus change times
 * ease_flow() to the sprite. At either end of a pass, _CommonActionCheck stops, restarts or
 * reverses the channel, and the component switches itself off whenever no channel is playing.
 */
using System;

[UnityEngine.AddComponentMenu ("Nemo 2D/Animator")]
public partial class Animator : UnityEngine.MonoBehaviour
{
	public delegate void HandleAnimatorEvent(UnityEngine.Object anim,AnimatorEvent ev);
	
	/// <summary>
	/// Update reads this every frame and each start call reads it too; NSpriteBase.animator assigns
	/// it when it adds this component.
	/// </summary>
	[UnityEngine.HideInInspector]
	public NSpriteBase TargetSprite;
	
	
	/// <summary>
	/// Each start_ field holds the value captured when its channel starts, and each target_ field
	/// holds the change from that value, destination minus start, not the destination itself.
	/// start_z is the whole starting rotation, while target_z is degrees about z.
	/// </summary>
	UnityEngine.Vector2 start_size;
	UnityEngine.Vector2 target_size;
	
	UnityEngine.Vector3 start_pos;
	UnityEngine.Vector3 target_pos;
	UnityEngine.Vector3 start_ppos;
	UnityEngine.Vector3 target_ppos;
	
	float target_z;
	float start_a;
	float target_a;
	UnityEngine.Quaternion start_z;
	UnityEngine.Color start_vc;
	UnityEngine.Color target_vc;
	

	
	ActionSetting Fade = new ActionSetting();
	ActionSetting Move = new ActionSetting();
	ActionSetting Rotate = new ActionSetting();
	ActionSetting Scale = new ActionSetting();
	ActionSetting VertexColor = new ActionSetting();
	
	ActionSetting MoveP = new ActionSetting();
	
	
	float flow_synch;
	/// <summary>
	/// Set while a delayed start is waiting; the matching Stop call clears it, so the start is
	/// skipped when the wait ends.
	/// </summary>
	bool	scaleAfterWait;
	bool	fadeAfterWait, moveAfterWait, movePAfterWait, rotateAfterWait, colorAfterWait;
	

	
	void Awake()
	{
		_CheckForDisabling();
	}
	
	void _CheckForDisabling()
	{
		//Disable animator if it doesn't play anything
		if(!Fade.playing && !Move.playing && !MoveP.playing && !Rotate.playing && !Scale.playing && !VertexColor.playing)
		{
			enabled = false;
		}		
	}
	
	/// <summary>
	/// Runs when a channel reaches flow 0 or 1. Once a positive PlayCount is reached, the channel
	/// stops, fires Ended without LoopEnded, and may deactivate the target object as ActionEnd
	/// says; a PlayCount of zero or less loops forever. Otherwise a plain loop jumps back to flow 0
	/// and ping-pong reverses, each leg counting as one play, so PlayCount 2 with PingPong ends
	/// with flow back at 0.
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
			// The exact comparison holds because Update has just clamped flow to exactly 0 or 1.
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
	
	
	/// <summary>
	/// With Duration 2, a 0.5 s frame adds 0.25 to flow. A zero Duration makes the step infinite,
	/// so the channel ends on its first frame with positive deltaTime. Channels run in this fixed
	/// order, so VertexColor overwrites the alpha that Fade set, and MoveP's world position
	/// overrides Move's local one.
	/// </summary>
	void Update()
	{
		if(Fade.playing)
		{
			Fade.flow += UnityEngine.Time.deltaTime * (1.0f/Fade.Duration) * Fade.playDir;
			
			if(Fade.flow >= 1 || ( Fade.flow <= 0 && Fade.playDir == -1) )
			{
				// The endpoint is written before the check, so the last frame shows the exact end
				// value even when the channel stops.
				Fade.flow = Fade.flow >= 1 ? 1 : 0;
				Fade.playedcount++;
			
				TargetSprite.SetAlpha(start_a + target_a * Fade.ease_flow());
				
				_CommonActionCheck(ref Fade);
			}
			else
			{
				TargetSprite.SetAlpha(start_a + target_a * Fade.ease_flow());
			}
		}
		
		if(VertexColor.playing)
		{
			VertexColor.flow += UnityEngine.Time.deltaTime * (1.0f/VertexColor.Duration) * VertexColor.playDir;
			
			if(VertexColor.flow >= 1 || ( VertexColor.flow <= 0 && VertexColor.playDir == -1) )
			{
				VertexColor.flow = VertexColor.flow >= 1 ? 1 : 0;
				VertexColor.playedcount++;
			
				TargetSprite.SetColor(start_vc + target_vc * VertexColor.ease_flow());
				
				_CommonActionCheck(ref VertexColor);
			}
			else
			{
				TargetSprite.SetColor(start_vc + target_vc * VertexColor.ease_flow());
			}
		}	
		
		if(Rotate.playing)
		{
			Rotate.flow += UnityEngine.Time.deltaTime * (1.0f/Rotate.Duration) * Rotate.playDir;
			
			if(Rotate.flow >= 1 || ( Rotate.flow <= 0 && Rotate.playDir == -1) )
			{
				Rotate.flow = Rotate.flow >= 1 ? 1 : 0;
				Rotate.playedcount++;
			
					
				TargetSprite.transform.localRotation = start_z * UnityEngine.Quaternion.Euler(0f,0f,Rotate.ease_flow() * target_z);
				
				_CommonActionCheck(ref Rotate);
			}
			else
			{
				TargetSprite.transform.localRotation = start_z * UnityEngine.Quaternion.Euler(0f,0f,Rotate.ease_flow() * target_z);
			}
			
		}		
	
		if(Move.playing)
		{
			Move.flow += UnityEngine.Time.deltaTime * (1.0f/Move.Duration) * Move.playDir;
			
			if(Move.flow >= 1 || (Move.flow <= 0 && Move.playDir == -1) )
			{
				Move.flow = Move.flow >= 1 ? 1 : 0;
				Move.playedcount++;
			

				
				TargetSprite.transform.localPosition = start_pos + Move.ease_flow() * target_pos;
				
				
				_CommonActionCheck(ref Move);
			}
			else
			{
				TargetSprite.transform.localPosition = start_pos + Move.ease_flow() * target_pos;
			}
		}		
		
		if(MoveP.playing)
		{
			MoveP.flow += UnityEngine.Time.deltaTime * (1.0f/MoveP.Duration) * MoveP.playDir;
			
			if(MoveP.flow >= 1 || (MoveP.flow <= 0 && MoveP.playDir == -1) )
			{
				MoveP.flow = MoveP.flow >= 1 ? 1 : 0;
				MoveP.playedcount++;
				TargetSprite.transform.position = start_ppos + MoveP.ease_flow() * target_ppos;			
				_CommonActionCheck(ref MoveP);
			}
			else
			{
				TargetSprite.transform.position = start_ppos + MoveP.ease_flow() * target_ppos;
			}
		}		
			
		if(Scale.playing)
		{
			Scale.flow += UnityEngine.Time.deltaTime * (1.0f/Scale.Duration) * Scale.playDir;
			
			if(Scale.flow >= 1  || ( Scale.flow <= 0 && Scale.playDir == -1))
			{
				Scale.flow = Scale.flow >= 1 ? 1 : 0;
				Scale.playedcount++;
			
				TargetSprite.Size = start_size + Scale.ease_flow() * target_size;
				
				_CommonActionCheck(ref Scale);
			}
			else
			{
				TargetSprite.Size = start_size + Scale.ease_flow() * target_size;
			}
		}
			
			
		// Checked again after all channels, so after a Stop call or when the last channel
		// finishes, the component turns itself off here.
		_CheckForDisabling();
	}

	
	
	
	public bool isColoring()
	{
		return VertexColor.playing;
	}
	
	public bool isFading()
	{
		return Fade.playing;
	}
	
	public bool isMoving()
	{
		return Move.playing;
	}
	
	public bool isScaling()
	{
		return Scale.playing;
	}

	
	public bool isRotating()
	{
		return Rotate.playing;
	}
	
	public bool isPlaying()
	{
		return isRotating() || isScaling() || isMoving() || MoveP.playing || isFading() || isColoring();
	}
	
	
	public void StopColoring()
	{
		VertexColor.playing = colorAfterWait = false;
		StopCoroutine("_VertexColorTo");
	}

	public void StopFade()
	{
		Fade.playing = fadeAfterWait = false;
		StopCoroutine("_FadeTo");
	}

	public void StopMove()
	{
		Move.playing = moveAfterWait = false;
		MoveP.playing = movePAfterWait = false;
		StopCoroutine("_MoveTo");
	}
	

	public void StopScale()
	{
		Scale.playing = scaleAfterWait = false;
		StopCoroutine("_ScaleTo");
	}
	

	public void StopRotate()
	{
		Rotate.playing = rotateAfterWait = false;
		StopCoroutine("_RotateZTo");
	}
	
	


	/// <summary>
	/// StopAllCoroutines also drops every pending delayed start, so the AfterWait flags are left as
	/// they are.
	/// </summary>
	public void	StopAll()
	{
		VertexColor.playing = MoveP.playing = Fade.playing = Move.playing = Scale.playing = Rotate.playing = false;
		StopAllCoroutines();
	}
}
