/*
 * Turns the house lamps off one at a time on a timer and lets the player hold the house to black
 * it out. Each cycle turns off a randomly picked lamp, relights it after Duration seconds, and
 * turns off the next one DurationUntilNextLamp seconds later. NextIndex keeps picks unique until
 * every lamp has had a turn. Touching a house collider turns every lamp off and plays a sound;
 * releasing relights them all and fades that sound out, and while held the lamp cycle and the fade
 * pause.
 */
using UnityEngine;

public class HouseLamps : MonoBehaviour {

    public GameObject[] lamps;

    public float Duration = 60;
    public float DurationUntilNextLamp = 2.33f;

    public float FadeSoundDuration;

    bool allLampsIsOn = true;

    float time = 0;
    int lampIndex = 0;
    int offLampIndex = 0;

    bool[] lampsTurnedOff;

    public BoxCollider[] colliders;

    float touchTime = 0;

    bool moving = false;

    bool fadeSound = false;
    bool holded = false;
    float fadeSoundTime;

	void Start () 
    {
        lampsTurnedOff = new bool[lamps.Length];

        NextIndex();

        foreach (BoxCollider col in colliders)
            SharedManager.TouchManager.RegisterColliderListener(HouseTouched, col);

        
	}

    void HouseTouched(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Detouched || e == TouchColliderEvent.Exited)
        {
            moving = false;
            // Release is deferred by a short timer; a Moved event arriving before it fires sets
            // moving again, and HouseReleased then does nothing.
            Timer.Main.Set(0.005f, HouseReleased);
        }
        else if (e == TouchColliderEvent.Touched)
        {
            if (!holded)
            {
                touchTime = Time.time;
                holded = true;
                TurnOffAll();
                // The sound restarts at full volume only if it is not playing or is still fading
                // from an earlier release.
                if (!SharedManager.SoundManager.sfxsource[87].isPlaying || fadeSound)
                {
                    fadeSound = false;
                    SharedManager.SoundManager.sfxsource[87].volume = 1;
                    SharedManager.SoundManager.PlaySFXSound(87); 
                }
            }
        }
        else if (e == TouchColliderEvent.Moved)
        {
            moving = true;
        }
    }

    void HouseReleased()
    {
        if (moving)
            return;

        holded = false;

        fadeSoundTime = 0;
        fadeSound = true;

        TurnOnAll();
    }

    void TurnOffAll()
    {
        for (int i = 0; i < lamps.Length; i++)
            lamps[i].SetActiveRecursively(false);
    }

    void TurnOnAll()
    {
        for (int i = 0; i < lamps.Length; i++)
            lamps[i].SetActiveRecursively(true);
    }

    void Update()
    {
        for (int i = 0; i < colliders.Length; i++)
            colliders[i].enabled = GameController.Main.cameraMover.Location == CameraLocation.Menu;

        if (holded)
        {
            // Once the house has been held for 30 seconds, the achievement unlock is requested on
            // every frame until release.
            if (Time.time - touchTime >= 30)
            {
                GameController.Main.UnlockAchivement(AchievementIDs.WhatsUpInTheHouse);
            }

            return;
        }

        if (fadeSound)
        {
            fadeSoundTime += Time.deltaTime;

            float ratio = fadeSoundTime / FadeSoundDuration;

            if (ratio >= 1)
            {
                fadeSound = false;
                SharedManager.SoundManager.StopSFXSound(87);
            }
            else
            {
                SharedManager.SoundManager.sfxsource[87].volume = 1 - ratio;
            }  
        }

        time += Time.deltaTime;

		// Skipped in the first cycle, when no lamp has been turned off yet; afterwards the lamp is
		// reactivated on each frame between Duration and the next switch.
		if (time >= Duration && !allLampsIsOn)
			lamps[offLampIndex].SetActiveRecursively(true);


        if (time >= Duration + DurationUntilNextLamp)
        {
            allLampsIsOn = false;
            
            lamps[lampIndex].SetActiveRecursively(false);

            offLampIndex = lampIndex;

            NextIndex();

            time = 0;
        }


    }

    void NextIndex()
    {
        bool full = true;
        for (int i = 0; i < lampsTurnedOff.Length; i++)
            if (!lampsTurnedOff[i])
                full = false;

        if (full)
            for (int i = 0; i < lampsTurnedOff.Length; i++)
                lampsTurnedOff[i] = false;

        // Retries until an unused slot comes up: with three lamps and slots 0 and 2 used, only 1
        // can end the loop.
        do
        {
            lampIndex = Random.Range(0, lampsTurnedOff.Length);
        } while (lampsTurnedOff[lampIndex]);

        lampsTurnedOff[lampIndex] = true;
    }

}
