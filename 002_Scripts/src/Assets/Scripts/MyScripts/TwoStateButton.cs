/*
 * Toggles sound on and off: each release of a touch advances the frame between 0 (muted) and 1
 * (sound on), writes the matching Mute value to the shared sound manager, saves the settings and
 * shows the frame on both sprites.
 */
using UnityEngine;

public class TwoStateButton : UIEvent
{
    public FSprite Sprite;
	public FSprite headSprite;
    int currentFrame;

    int CurrentFrame
    {
        get { return currentFrame; }
        set
        {
            currentFrame = value;

            if (currentFrame == 2)
                currentFrame = 0;

            SharedManager.SoundManager.Mute = currentFrame != 1;
            SharedManager.SoundManager.SaveSoundSettings();

			Sprite.CurrentFrame = headSprite.CurrentFrame = currentFrame;
        }
    }

    void Start()
    {
        if (Sprite == null)
            Sprite = GetComponent<FSprite>();

        if (!SharedManager.SoundManager.Mute)
            Sprite.CurrentFrame = headSprite.CurrentFrame = 1;
        else
            Sprite.CurrentFrame = headSprite.CurrentFrame = 0;

        // Set on the field rather than the property, so start-up only mirrors the stored setting
        // and does not save it again.
        currentFrame = SharedManager.SoundManager.Mute ? 0 : 1;

        base.Start();
    }


    public override void OnDetouch(TouchData d)
    {
        CurrentFrame++;
    }

    public override void OnTouched(TouchData d)
    {
        
    }

    public override void OnTouchExit(TouchData d)
    {
        
    }

    public override void OnTouchMoved(TouchData d)
    {
        
    }
}
