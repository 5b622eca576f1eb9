/*
 * Moves a tablet panel down from y 1000 to y 0 at the camera's current x while spinning it, and
 * moves it back out when its exit collider is touched or GoOut is called. TabletComeIn fires
 * before the panel enters, and TabletGoOut fires after it has left. isInPage is true only between
 * arrival and the end of the exit. During either movement the layer is None; it becomes Credits on
 * arrival and MenuAndOptions after the exit.
 */
using UnityEngine;

public class Tablet : MonoBehaviour 
{
	public delegate void tabletGoOut();
	public event tabletGoOut TabletComeIn;
	public event tabletGoOut TabletGoOut;
	
	Vector3 inScenePos;
	Vector3 outScenePos;
	
	NSpriteBase tabletSprite;
	Transform myTransform;
	bool isInPage;
	public BoxCollider exitCollider;
	protected void Start () 
	{
	 	SharedManager.TouchManager.OverWriteColliderListener(_GoOut, exitCollider);
		
		myTransform = transform;
		outScenePos = new Vector3(0, 1000, myTransform.position.z);
		inScenePos = new Vector3(outScenePos.x, 0, outScenePos.z);
		tabletSprite = GetComponent<NSprite>();
		
	}
	
	public void ComeIn()
	{
		if (TabletComeIn != null)
			TabletComeIn();
		
		// Recomputed on every entry, so the tablet appears over wherever the camera is now.
		outScenePos = new Vector3(CameraMover.Main.cameraTransform.position.x, 1000, myTransform.position.z);
		inScenePos = new Vector3(outScenePos.x, 0, outScenePos.z);
	
		LayerManager.SetLayer(Layers.None);
		myTransform.position = outScenePos;
		tabletSprite.animator.MovePosTo(inScenePos, 
			new ActionSetting(0.6f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, 
			new Animator.HandleAnimatorEvent(ItIsInPage)));
		tabletSprite.animator.RotateZTo(360, 
			new ActionSetting(0.6f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing,
			null));
		
		enabled = true;
	}
	
	void ItIsInPage(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			LayerManager.SetLayer(Layers.Credits);
			isInPage = true;
		}
	}
	
	void _GoOut(TouchColliderEvent e, TouchData t)
	{
		if (e == TouchColliderEvent.Touched)
		{
			
			SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.Active);
			GoOut();
		}
	}
	
	public void GoOut()
	{
		LayerManager.SetLayer(Layers.None);
		tabletSprite.animator.RotateZTo(75, 
			new ActionSetting(0.5f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing,
			null));
		tabletSprite.animator.MovePosTo(outScenePos, 
			new ActionSetting(0.5f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, 
			new Animator.HandleAnimatorEvent(finish)));
	
	}
	
	void finish(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			// Clears both the in-page flag and the component's enabled state in one assignment.
			isInPage = enabled = false;
			LayerManager.SetLayer(Layers.MenuAndOptions);
			if (TabletGoOut != null)
				TabletGoOut();
			
		}
	}
	
	public bool IsInPage 
	{
		get {return isInPage;}
		set {isInPage = value;}
	}
	
	
}
