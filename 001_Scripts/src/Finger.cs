/*
 * Tracks one touch point and the colliders under it, turning raycast hit lists into collider
 * events sent through FingerManager.callColliderTouches. resetFinger makes a finger with no
 * recorded colliders. doTouchingColliders records the first hits and sends Touched.
 * doMoveColliders compares new hits with the recorded set to send Moved, Entered and Exited, then
 * replaces the set. doDetouchingColliders ends the touch and clears the finger. Each call returns
 * a TouchData carrying the finger's id and position.
 */
using UnityEngine;


class Finger
{
	public int index;
	public Vector2 world2DPos;
	
	/// <summary>
	/// Colliders hit at the last touch or move; null before the first touch and after detouching.
	/// </summary>
	public Collider[] colliders;
	
	/// <summary>
	/// Leaves colliders null, so if the first call is doMoveColliders, every hit counts as Entered.
	/// </summary>
	public static Finger resetFinger(int index, Vector2 w2d)
	{
		Finger retfinger = new Finger();
		
		retfinger.index = index;
		retfinger.world2DPos = w2d;		
		
		return retfinger;
	}
	
	
	
	public TouchData doTouchingColliders(FingerManager fm, RaycastHit[] hits)
	{
		colliders = new Collider[hits.Length];
		TouchData td = new TouchData();
		td.ID = index;
		td.TouchPos = world2DPos;
		td.World2DPos = world2DPos;
		
		for(int i=0; i<hits.Length; i++)
		{
			colliders[i] = hits[i].collider;
			fm.callColliderTouches(colliders[i], TouchColliderEvent.Touched, td);
		}
		
		return td;
	}
	
	
	
	
	public TouchData doDetouchingColliders(FingerManager fm, RaycastHit[] hits)
	{
		TouchData td = new TouchData();
		td.ID = index;
		td.TouchPos = world2DPos;
		td.World2DPos = world2DPos;
		
		for(int i=0; i<hits.Length; i++)
		{
			if(colliders != null)
			{	
				for(int o=0; o<colliders.Length; o++)
				{
					if(hits[i].collider == colliders[o])
					{
						// Nulling a recorded collider that is still hit keeps the exit loop below
						// from also sending it Exited.
						colliders[o] = null;
					}
				}
			}
			
			// Every current hit gets Detouched, including colliders that were not in the recorded
			// set.
			fm.callColliderTouches(hits[i].collider, TouchColliderEvent.Detouched, td);
		}
		
		if(colliders != null)
		for(int i=0; i<colliders.Length; i++)
		{
			if(colliders[i] != null)
				fm.callColliderTouches(colliders[i], TouchColliderEvent.Exited, td);
		}
		
		
		// td was filled before this reset, so the returned data still carries the old index and
		// position.
		index = -1;
		world2DPos = Vector2.zero;
		
		colliders = null;
		
		return td;
	}
	
	
	public TouchData doMoveColliders(FingerManager fm, RaycastHit[] hits)
	{
		TouchData td = new TouchData();
		td.ID = index;
		td.TouchPos = world2DPos;
		td.World2DPos = world2DPos;
		
		if(colliders != null)
		{
			bool found;
			
			
			//first send the move messages to allready touching items plus enter
			for(int i=0; i<hits.Length; i++)
			{
				found = false;
				for(int o=0; o<colliders.Length; o++)
				{
					if(colliders[o] == hits[i].collider)
					{
						found = true;
						break;
						
					}
				}
				
				if(found)
				{
					fm.callColliderTouches(hits[i].collider, TouchColliderEvent.Moved, td);
				}
				else
				{
					fm.callColliderTouches(hits[i].collider, TouchColliderEvent.Entered, td);
				}
			}
			
			
			//secound call exit function!
			for(int i=0; i<colliders.Length; i++)
			{
				found = false;
				for(int o=0; o<hits.Length; o++)
				{
					if(hits[o].collider == colliders[i])
					{
						found = true;
						break;
						
					}
				}
				
				if(!found)
				{
					fm.callColliderTouches(colliders[i], TouchColliderEvent.Exited, td);
				}
			}
			
			
			colliders = new Collider[hits.Length];
			
			for(int i=0; i<hits.Length; i++)
			{
				colliders[i] = hits[i].collider;
			}
		}
		else
		{
			// No recorded set yet, so every hit is new and gets Entered.
			colliders = new Collider[hits.Length];
			
			for(int i=0; i<hits.Length; i++)
			{
				colliders[i] = hits[i].collider;
				fm.callColliderTouches(hits[i].collider, TouchColliderEvent.Entered, td);
			}
		}
		
		
		return td;
	}
	
	
}
