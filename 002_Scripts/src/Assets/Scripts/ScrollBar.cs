/*
 * A volume slider that ties the handle's local x in -205..205 to music or SFX volume in 0..1 on
 * the shared sound manager, chosen by music. Dragging moves the handle, writes the volume, plays a
 * tick when the volume crosses a tenth, and shows the fill boxes up to the handle. Refresh works
 * the other way, placing the handle from the current volume.
 */
using UnityEngine;

public class ScrollBar : MonoBehaviour
{
    public NSpriteBase[] boxes;
    public NSpriteBase handle;
    public BoxCollider handleCollider;
    public Transform handleTransform;
    public Transform parentTransform;
    public bool music;

    private Vector2 offset;
    private bool dragging;

    public float Value
    {
        get
        {
            return music ? SharedManager.SoundManager.MusicVolume : SharedManager.SoundManager.SFXVolume;
        }
        set
        {
            if (music)
                SharedManager.SoundManager.MusicVolume = value;
            else
                SharedManager.SoundManager.SFXVolume = value;

            // Any volume change through this slider also unmutes sound.
            SharedManager.SoundManager.Mute = false;
        }
    }

	void Start()
	{
        SharedManager.TouchManager.RegisterColliderListener(handleTouched, handleCollider);
	}

    void handleTouched(TouchColliderEvent e, TouchData t)
    {
        switch (e)
        {
            case TouchColliderEvent.Detouched:
            case TouchColliderEvent.Exited:
                dragging = false;
                break;

            case TouchColliderEvent.Touched:
                dragging = true;
                break;

            case TouchColliderEvent.Moved:
                if (dragging)
                {
                    float x = Mathf.Clamp(t.TouchPos.x - parentTransform.position.x, -205f, 205f);
					handleTransform.localPosition = new Vector3(x, handleTransform.localPosition.y, handleTransform.localPosition.z);

                    SetValue();
					PlaySound();
					ShowBoxes();
                }
                break;
        }
    }

	/// <summary>
	/// This counter is shared by every ScrollBar and returns 1, 2, 0, 1, and so on across reads.
	/// </summary>
	static int soundIndex = 0;
	static int SoundIndex
	{
		get
		{
			soundIndex++;

			if (soundIndex == 3)
				soundIndex = 0;

			return soundIndex;
		}
	}

	int lastValue;
	int currentValue;
	void PlaySound()
	{
		// Buckets the volume by tenths; 0.47 gives 4, so a tick plays only when the bucket
		// changes.
		currentValue = Mathf.FloorToInt(Value * 10);

		if (currentValue != lastValue)
		{
			// Rotates through three consecutive sound indexes starting at 67.
			SharedManager.SoundManager.PlaySFXSound(67 + SoundIndex);

			lastValue = currentValue;
		}
	}

	public void Refresh()
	{
		// Inverse of SetValue; a Value of 0.5 places the handle at 0.
		handleTransform.localPosition = new Vector3(Value * 410 - 205, handleTransform.localPosition.y, handleTransform.localPosition.z);

		ShowBoxes();
	}

	private void SetValue()
	{
		float x = handleTransform.localPosition.x + 205;

		// A handle at -205 gives 0 and one at 205 gives 1.
		Value = x / 410;
	}
	
	private void ShowBoxes()
	{
		// Boxes are laid end to end from -205, and a box is shown once its right edge is at most
		// 18 past the handle. With 41-wide boxes and the handle at -150, the first edge of -164
		// shows and the second edge of -123 hides.
		float step = -205;
		for (int i = 0; i < boxes.Length; i++)
		{
			step += boxes[i].Size.x;

			boxes[i].Visible = step <= handleTransform.localPosition.x + 18f;
		}
	}
}
