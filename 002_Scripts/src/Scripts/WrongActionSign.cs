/*
 * Animates a sprite that slides from one point to another while growing to its starting size, then
 * shrinks to zero and returns to its resting spot. Start caches that size and position and
 * disables the component, so Activate must come after it; each animator callback starts the next
 * step.
 */
using UnityEngine;

public class WrongActionSign : MonoBehaviour {

	NSpriteBase sprite;
	
	Transform myTransform;

	Vector2 originalSize;

	Vector3 defaultPos;

	void  Start (){
		myTransform = transform;
		sprite = GetComponent<NSprite>();
		originalSize = sprite.Size;
		defaultPos = myTransform.position;

		enabled = false;
	}

	public void  Activate (Vector3 p1 , Vector3 p2){
		enabled = true;
		// Zero size lets the ScaleTo below grow it back to originalSize, over 0.8 against the
		// move's 0.4.
		sprite.Size = Vector2.zero;

		myTransform.position = new Vector3(p1.x, p1.y , myTransform.position.z);


		sprite.animator.MovePosTo(new Vector3(p2.x, p2.y , myTransform.position.z), new ActionSetting(.4f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing));
		sprite.animator.ScaleTo(originalSize, new ActionSetting(.8f , 1 , false , EaseMode.CubicOut , AnimatorEndAct.Nothing ,  ShowingComplete));
	}

	public void Activate(int lineIndex)
    {
		// Both points lie on the same line's circle area; p2 uses FinishDegreeForItems minus 4.
		Vector2 p1= GameController.Main.CurrentLevel.lines[lineIndex].GetPointOnCirlceArea( GameController.Main.CurrentLevel.lines[lineIndex].FinishDegreeForItems );
		Vector2 p2=  GameController.Main.CurrentLevel.lines[lineIndex].GetPointOnCirlceArea( GameController.Main.CurrentLevel.lines[lineIndex].FinishDegreeForItems - 4 );
		
		Activate(p1, p2);
	}

	void  ShowingComplete ( object sender,   AnimatorEvent ev){
		// Only Ended starts the shrink, whose own Ended event then reaches ShowingComplete2.
		if(ev == AnimatorEvent.Ended){
			sprite.animator.ScaleTo(Vector2.zero, new ActionSetting(.38f , 1 , false , EaseMode.CubicOut, AnimatorEndAct.Nothing , ShowingComplete2));
		}
	}

	void  ShowingComplete2 ( object sender,   AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended){
			Deactivate();
		}
	}
	
	void  Deactivate (){
		// Restores the position cached in Start and disables the component until the next
		// Activate.
		myTransform.position = defaultPos;
		enabled = false;
	}
}
