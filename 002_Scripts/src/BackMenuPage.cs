using UnityEngine;

// this class is the visual representation of the backmenu  GUI
public class BackMenuPage : MonoBehaviour {
	// tells the sprite target alphe situation
	public float TargetAlpha;
	
	public Settings settings;
	
	public NSpriteBase sprite; // sprite that represents the backmenu page
	private ActionSetting actionSetting;
	/// <summary>
	/// Set while a fade-out runs. The shared end callback hides the sprite only while this is set,
	/// so a TurnOn during a fade-out cancels the hide.
	/// </summary>
	private bool setvisibleoff;
	private void Start(){
		// defining the action settings (how much time should animate, ...)
		actionSetting = new ActionSetting(settings.HUDComingTime, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(VisibleOff));
	}
	// set color and alpha to the sprite and make it visible
	public void TurnOn(Color c){
		// if backmenu is already on (means its visibility is on and target alpha is equal to
		// alpha and it is not fading out) then we shouldnt bother and just return
		if(sprite.Visible){
			// Exact float compare: returns only once a fade-in has fully finished. A call made
			// mid-fade restarts from zero.
			if(sprite.VertexColor.a == TargetAlpha && !setvisibleoff){
				return;	
			}
		}
		// setting color of the sprite, it has to be invisible
		sprite.SetColor(c);
		sprite.SetAlpha(0);
		sprite.Visible = true;
		
		// increasing the visibility of the sprite
		sprite.animator.FadeTo(TargetAlpha, actionSetting);
		setvisibleoff = false;
	}
	/// <summary>
	/// There is no early return here, so every call restarts the fade from zero after the wait.
	/// </summary>
	public void TurnOn(Color c, float wait){
		// setting color of the sprite, it has to be invisible
		sprite.SetColor(c);
		sprite.SetAlpha(0);
		sprite.Visible = true;
		
		// increasing the visibility of the sprite
		sprite.animator.FadeTo(TargetAlpha, wait, actionSetting);
		setvisibleoff = false;
	}
	// set alpha to the sprite and make it invisible
	public void TurnOff(){
		// Always fades down from TargetAlpha, even if the page had only partly faded in.
		sprite.SetAlpha(TargetAlpha);
		// decreasing the visibility of the sprite, it would be invisible and the target taken
		// as zero which mean its invisible
		sprite.animator.FadeTo(0, actionSetting);
		setvisibleoff = true;
	}

	private void VisibleOff(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended && setvisibleoff){
			// setting visible property
			sprite.Visible = false;
		}
	}
    public void VisibleOff()
    {
        sprite.Visible = false;
    }
}
