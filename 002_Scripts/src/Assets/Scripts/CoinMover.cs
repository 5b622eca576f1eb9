/*
 * Launches a coin sprite from a start point to a destination through its animator and hides it
 * when the move ends. Half a second after launch it plays one of three consecutive sound IDs in
 * turn. Deactivation parks the coin off-screen at x 1500 and deactivates its object, which also
 * lets Go run again.
 */
using System;
using UnityEngine;

public class CoinMover : MonoBehaviour {
	
	/// <summary>
	/// Increments before returning and wraps at 3, so calls return 1, 2, 0, 1, and so on.
	/// </summary>
	static int SoundIndex{
		get {
			soundIndex ++;
			if (soundIndex == 3) {
				soundIndex = 0;
			}
			return soundIndex;
		}
	} 
	static int soundIndex = 0;
	
	public NSpriteBase sprite;
	public Transform myTransform;
	public GameObject go;
	
	public bool IsActive {
		get { return go.active; }
	}
	
	void Start() {
		Deactivate();
	}
	
	public void Deactivate() {
		myTransform.position = new Vector3(1500, 0, myTransform.position.z);
		
		go.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// End callback for the move in Go; acts only on the Ended event.
	/// </summary>
	void Deactivate(System.Object sender, AnimatorEvent ev) {
		if (ev == AnimatorEvent.Ended) {
			Deactivate();
		}
	}
	
	public void Go(Vector3 firstPos, Vector3 destinationPos, float wait) {
		
		// A coin still in flight ignores new launches.
		if (IsActive) {
			return;
		}
		
		Timer.Main.Set(0.5f, PlaySound);
		// Only x and y come from firstPos; the existing depth is kept.
		myTransform.localPosition = new Vector3(firstPos.x, firstPos.y, myTransform.localPosition.z);
		go.SetActiveRecursively(true);
		sprite.animator.MoveTo(new Vector3(destinationPos.x, destinationPos.y, myTransform.localPosition.z), wait, new ActionSetting(1,1,false, EaseMode.CubicOut, AnimatorEndAct.Nothing, Deactivate));
	}
	
	void PlaySound() {
		SharedManager.SoundManager.PlaySFXSound(78 + SoundIndex);
	}
}
