/*
 * Brings a credits sprite down from above the camera while spinning it, and later sends it back
 * up. When the exit move ends it unlocks an achievement and switches to the menu layer. The sprite
 * must be an NSprite on the same object.
 */
using System;
using UnityEngine;

public class Credits : MonoBehaviour{
	
	NSpriteBase creditsSprite;
	Transform myTransform;
	Vector3 inScenePos;
	Vector3 outScenePos;
	
	void Start() {
		myTransform = transform;
				creditsSprite = GetComponent(typeof(NSprite)) as NSprite;
		outScenePos = new Vector3(600 - 40, 1000, myTransform.position.z);
		inScenePos = new Vector3(outScenePos.x, 0, outScenePos.z);
  }
	
	public void ComeIn() {
		// Recomputed on each call so the panel centres on the camera's current x, not the x set in
		// Start.
		outScenePos = new Vector3(CameraMover.Main.cameraTransform.position.x, 1000, myTransform.position.z);
		inScenePos = new Vector3(outScenePos.x, 0, outScenePos.z);
		
		LayerManager.SetLayer(Layers.Credits);
		myTransform.position = outScenePos;
		creditsSprite.animator.MovePosTo(inScenePos, new ActionSetting(0.6f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));
		creditsSprite.animator.RotateZTo(360, new ActionSetting(0.6f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));
	}
	public void GoOut() {
		creditsSprite.animator.RotateZTo(75, new ActionSetting(0.5f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
		// Only the move carries finish, so it runs once when the exit ends.
		creditsSprite.animator.MovePosTo(outScenePos, new ActionSetting(0.5f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, finish));
	}
	
	void finish(System.Object sender, AnimatorEvent ev) {
		GameController.Main.UnlockAchivement(AchievementIDs.Appreciate);
		LayerManager.SetLayer(Layers.MenuAndOptions);
	}
}
