/*
 * Plays a four-step countdown. Each number in turn is placed low, then moved up, scaled and faded,
 * and the fade's end callback shows the next one. After the fourth, GameplayFlow is told the
 * countdown finished. Update freezes the number animators while gameplay is paused and restores
 * their earlier state on resume. numbers and numbersTransform need at least four entries.
 */
using System;
using UnityEngine;

public class Counting : MonoBehaviour {
	
	public NSpriteBase[] numbers;
	public Transform[] numbersTransform;
	public float eachNumberDuration;
	public float delay;
	
	ActionSetting moveSettings;
	ActionSetting fadeSetting;
	
	int index;
	
	Vector3 firstPos, finalPos;
	Vector2[] originalSize;
	
	void Start() {
		moveSettings = new ActionSetting(eachNumberDuration, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null);
		// Only the fade carries the callback, so the chain advances once per number.
		fadeSetting = new ActionSetting(eachNumberDuration, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, NextLevel);
		
		firstPos = new Vector3(0, -20, numbersTransform[0].position.z);
		finalPos = new Vector3(0, 20, numbersTransform[0].position.z);
		
		originalSize = new Vector2[4];
		for (int i = 0; i < 4; i ++) {
			// Stored at 1.5 times the starting size; each number is reset to this, then scaled to
			// three times it (4.5 times the start).
			originalSize[i] = numbers[i].Size * 1.5f;
		}
		
		enabled = false;
	}
	
	void NextLevel(System.Object sender, AnimatorEvent ev) {
		if (ev == AnimatorEvent.Ended) {
			// Count starts with index -1, so on the first pass there is no previous number to
			// hide.
			if (index != -1) {
				numbers[index].Visible = false;
			}
			index ++;
			if (index == 4) {
				GameplayFlow.Main.CountingFinished();
				enabled = false;
				return;
			}
			
			numbers[index].Size = originalSize[index];
			
			numbersTransform[index].position = firstPos;
			numbers[index].SetAlpha(1);
			numbers[index].Visible = true;
			// Numbers 0 to 2 share one sound; the last uses another.
			if (index <= 2) {
				SharedManager.SoundManager.PlaySFXSound(66);
			} else {
				SharedManager.SoundManager.PlaySFXSound(70);
			}
			numbers[index].animator.MovePosTo(finalPos, delay, moveSettings);
			numbers[index].animator.ScaleTo(numbers[index].Size * 3, delay, moveSettings);
			numbers[index].animator.FadeTo(0, delay, fadeSetting);
		}
	}
	
	public void Count() {
		index = -1;
		NextLevel(null, AnimatorEvent.Ended);
		
		isPaused = false;
		enabled = true;
	}
	
	bool isPaused;
	/// <summary>
	/// Each animator's enabled state before a pause, so resuming doesn't re-enable animators that
	/// were already stopped.
	/// </summary>
	bool[] animatorsEnabled = new bool[4];
	void Update() {
		if (!isPaused && Gameplay.Main.Paused) {
			isPaused = true;
			for (int i = 0; i < 4; i ++) {
				animatorsEnabled[i] = numbers[i].animator.enabled;
				numbers[i].animator.enabled = false;
			}
		}

		if (isPaused && !Gameplay.Main.Paused) {
			isPaused = false;
			for (int i = 0 ; i < 4; i ++) {
				numbers[i].animator.enabled = animatorsEnabled[i];
			}
		}
	}
	
	public void Deactivate() {
		foreach(NSpriteBase sprite in numbers) {
			sprite.Visible = false;
		}
		enabled = false;
	}
}
