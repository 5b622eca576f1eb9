/*
 * Moves a brush sprite in from off-screen to a GoodSpider, swings it to paint the spider, then
 * sends it back. Activate starts the approach, Reached turns the spider rainbow and starts the
 * swing, Finished starts the return, and Deactivate resets the brush. The component is enabled
 * only between Activate and Deactivate, and its Update mirrors user pause onto the animator. Start
 * builds the three callback settings, so it must run before Activate.
 */
using UnityEngine;
public class Brush : MonoBehaviour {
	public NSpriteBase sprite;
	public Transform myTransform;
	public float degree;
	private GoodSpider spider;
	private ActionSetting exitSettings;
	private ActionSetting startSettings;
	private ActionSetting rotateSettings;
	private Vector3 defaultPos;
	private Vector3 firstPoint;
	private bool lastPaused;
	private void Start(){
		exitSettings = new ActionSetting(1, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(Deactivate));
		startSettings = new ActionSetting(1, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(Reached));
		rotateSettings = new ActionSetting(0.07f, 5, true, EaseMode.Linear, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(Finished));
		defaultPos = myTransform.position;
		this.enabled = false;
	}
	
	public void Activate(GoodSpider spider){
		this.spider = spider;
		// first point for this brush
		firstPoint = new Vector3(spider.myTransform.position.x, spider.myTransform.position.y, 0);
		// Normalizing and scaling by 1000 places the start 1000 units from the world origin in the
		// spider's direction: a spider at (3,4) gives (600,800).
		firstPoint.Normalize();
		firstPoint *= 1000;
		firstPoint = new Vector3(firstPoint.x, firstPoint.y, myTransform.position.z);
		myTransform.position = firstPoint;
		// now the spider should paint this line
		sprite.animator.MovePosTo(new Vector3(spider.myTransform.position.x, spider.myTransform.position.y + 50, myTransform.position.z), startSettings);
		// The initial pause state comes from Gameplay.Main, and Update then follows
		// GameController.Main.PausedByUser.
		lastPaused = Gameplay.Main.Paused;
		sprite.animator.enabled = !lastPaused;
		this.enabled  = true;
	}
	
	private void Reached(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended){
			// spider should paint this line, so sets brushes degree and rotate it
			spider.ToRainBow();
			// sets first degree
			myTransform.rotation = Quaternion.AngleAxis(degree, Vector3.forward);
			// The brush sweeps from +degree to -degree.
			sprite.animator.RotateZTo(-degree, rotateSettings);
		}
	}
	private void Finished(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended){
			// goes back
			sprite.animator.MovePosTo(firstPoint, exitSettings);
		}
	}
	private void Deactivate(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended){
			myTransform.position = defaultPos;
			this.enabled = false;
		}
	}
	private void Update(){
		// The animator is toggled only when the pause state changes, not on every frame.
		if(GameController.Main.PausedByUser && !lastPaused){
			lastPaused = true;
			sprite.animator.enabled = false;
		}
		if(!GameController.Main.PausedByUser && lastPaused){
			lastPaused = false;
			sprite.animator.enabled = true;
		}
	}
}
