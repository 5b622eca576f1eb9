/*
 * Plays a five-frame comic: frames 0–2 form the intro, and frames 3–4 form the ending, which is
 * followed by the credits. Start records each frame's resting position and an off-screen position.
 * It subscribes to the text-line and touch events, then starts either the intro or the ending,
 * depending on GameController.Main.StoryTelling. Each step follows one path: the black screen
 * fades, BlackScreenGone moves a frame in, the animator's end callback starts a TextLine, and
 * Story_LineFinished chains the next lines and clears frameAnimating. A touch during animation
 * skips ahead; otherwise it advances currentframe. FinishStory unsubscribes, returns to gameplay
 * or the main menu, and destroys allStory.
 */
using UnityEngine;

public class Story : MonoBehaviour {
	
	
	public NSpriteBase[] framesSprites;
	public Transform[] framesTransforms;
	public GameObject introGO;
	public GameObject endGO;
	
	public GameObject allStory;
	
	public TextLine[] textLines; // same as frame count
	public float blackScreenDuration;
	
	Vector3[] inPos;
	Vector3[] outPos;
	
	/// <summary>
	/// One flag per frame, set when the player skips that frame's text. The animator end callbacks
	/// check it so they do not restart text that is already fully shown.
	/// </summary>
	bool[] skipped;
	
	int currentframe = 0;
	
	bool frameAnimating = false;
	
	public FunnyCredits funnyCredits;
	// Use this for initialization
	void Start () 
	{
		// Sized for exactly five frames, so framesTransforms must hold at least five entries.
		inPos = new Vector3[5];
		outPos = new Vector3[5];
		
		for (int i=0; i<5; i++)
		{
			inPos[i] = framesTransforms[i].localPosition;
		}
		
		Vector3 center = new Vector3(0, 0, 0);
		for (int i=0; i<5; i++)
		{
			Vector3 direction = inPos[i] - center;
			direction.Normalize();
			// Pushes each frame 1200 units out from the origin in the direction of its rest
			// position. For example, a frame at (300, 400) gets the direction (0.6, 0.8) and moves
			// to (720, 960, -i). The z of -i stacks later frames in front.
			outPos[i] = framesTransforms[i].localPosition = new Vector3(direction.x * 1200, direction.y * 1200, (-i));
			framesTransforms[i].localRotation = Quaternion.AngleAxis(0, Vector3.forward);
		}

		foreach (TextLine t in textLines)
		{
			t.LineFinished += new TextLine.linefinished(Story_LineFinished);
		}
		
		SharedManager.TouchManager.OnScreenTouchEvent += new FingerManager.handleTouchEvent(TouchManager_OnScreenTouchEvent);
		
		if (GameController.Main.StoryTelling)
		{
			ActivateIntro();
		}
		else
		{
			ActivateEndGame();
		}
		
	}
	
	public void TouchManager_OnScreenTouchEvent(TouchEvent e, TouchData t)
	{
		if (!enabled)
			return;
		
		// On the last frame, while no animation or fade is running, a touch is either forwarded to
		// the scrolling credits or, once the credits have stopped, starts the final fade into
		// FinishStory.
		if (!GameController.Main.blackScreen.IsActive && currentframe == 4 && !frameAnimating)
		{
			if (funnyCredits.enabled)
			{
				funnyCredits.TouchManager_OnScreenTouchEvent(e, t);
				return;
			}
			
			if (e == TouchEvent.Touched)
			{
				if (!GameController.Main.blackScreen.IsActive)
				{
					GameController.PauseMusic();
					GameController.Main.blackScreen.SetDefaultColor();
					GameController.Main.UnlockAchivement(AchievementIDs.SpiderWayLegend);
					GameController.Main.blackScreen.GetDark(blackScreenDuration, new BlackScreen.finished(FinishStory));
				}
			}
			return;
		}
		
		
		
		// A touch during animation shows every line in full, and marks the frame as skipped so a
		// pending animator callback does not start the text again.
		if (e == TouchEvent.Touched)
		{
			if (frameAnimating)
			{
				foreach (TextLine line in textLines)
				{
					line.ShowAllText();
				}
				skipped[currentframe] = true;
				frameAnimating = false;
				return;
			}
			
			switch (currentframe)
			{
			case 0:
				Frame2();
				currentframe++;
				break;
			case 1:
				Frame3();
				currentframe++;
				break;
			case 2:
				// Frame 2 ends the intro: a one-second fade to dark, then FinishStory.
				if (!GameController.Main.blackScreen.IsActive)
				{
					GameController.PauseMusic();
					GameController.Main.blackScreen.GetDark(1, new BlackScreen.finished(FinishStory));
				}
				break;
			case 3:
				if (!GameController.Main.blackScreen.IsActive)
				{
					GameController.Main.blackScreen.SetColor(Color.black);
					GameController.Main.blackScreen.GetDark(blackScreenDuration, new BlackScreen.finished(BlackScreenGone));
					// The frame index is raised before the fade finishes, so BlackScreenGone takes
					// its frame-4 branch.
					currentframe++;
				}
				break;
			}
		}
	}
	
	void Story_LineFinished (TextLine sender)
	{
		// If the sender is not in textLines, lineID stays -1 and no case matches.
		int lineID = -1;
		for (int i=0; i<textLines.Length; i++)
		{
			if (textLines[i] == sender)
			{
				lineID = i;
				break;
			}
		}
		
		switch (lineID)
		{
		case 0:
		case 2:
		case 3:
			textLines[lineID + 1].StartAnimate();
			break;
		case 1:
		case 4:
			frameAnimating = false;
			break;
		}
	}
	
	[ContextMenu("Intro")]
	public void ActivateIntro()
	{
		EmptySkips();
		introGO.SetActiveRecursively(true);
		endGO.SetActiveRecursively(false);
		
		// Only the three intro frames are returned to their off-screen positions here.
		for (int i=0; i<3; i++)
		{
			framesTransforms[i].localPosition = outPos[i];
			framesTransforms[i].localRotation = Quaternion.AngleAxis(0, Vector3.forward);
		}
		
		currentframe = 0;
		frameAnimating = true;
		LayerManager.SetLayer(Layers.None);
		GameController.Main.blackScreen.LightOn(blackScreenDuration, new BlackScreen.finished(BlackScreenGone));
	}
	
	void EmptySkips()
	{
		skipped = new bool[5];
	}
	
	/// <summary>
	/// Runs when a fade completes. The step depends on currentframe: 0 comes from ActivateIntro, 3
	/// comes from ActivateEndGame, and 4 comes from the touch on frame 3.
	/// </summary>
	void BlackScreenGone()
	{
		switch (currentframe)
		{
		case 0:
			GameController.PlayMusic(BackGroundMusic.Intro);
			framesSprites[0].animator.RotateZTo(340, 
				new ActionSetting(1, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
			framesSprites[0].animator.MoveTo(new Vector3(0, 0, framesTransforms[0].localPosition.z), 
				new ActionSetting(1, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, 
				new Animator.HandleAnimatorEvent(StartSpeak0)));
			textLines[0].Reset();
			textLines[1].Reset();
			textLines[0].text = "Oh, There is a party for spiders over there.";
			textLines[1].text = "It looks like a big one!";
			
			break;
		case 3:
			GameController.PlayMusic(BackGroundMusic.EndGame);
			// Clears any skip left from an earlier run, so the ending text can start again.
			skipped[3] = false;
			frameAnimating = true;
			framesSprites[3].animator.MoveTo(inPos[3], 
				new ActionSetting(1, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, 
				new Animator.HandleAnimatorEvent(StartSpeakEnd)));
			textLines[2].Reset();
			textLines[3].Reset();
			textLines[4].Reset();
			
			textLines[2].text = "Our spiders have joined the party";
			textLines[3].text = "at last and they are having a very";
			textLines[4].text = "good time, all thanks to you.";
			
			
			break;
		case 4:
			frameAnimating = true;
			textLines[2].Reset();
			textLines[3].Reset();
			textLines[4].Reset();
			// Moves frame 3 out of view and lights the screen almost at once, before frame 5
			// slides in.
			framesTransforms[3].localPosition = outPos[3];
			GameController.Main.blackScreen.LightOn(0.001f, null);
			Frame5();
			
			break;
		}
	}
	
	/// <summary>
	/// StartSpeak0, StartSpeak1 and StartSpeak2 all start textLines[0]; they differ only in which
	/// skipped flag they check.
	/// </summary>
	void StartSpeak0(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			if (!skipped[0])
			{
				textLines[0].StartAnimate();
			}
		}
	}
	void StartSpeak1(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			if (!skipped[1])
			{
				textLines[0].StartAnimate();
			}
		}
	}
	void StartSpeak2(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			if (!skipped[2])
			{
				textLines[0].StartAnimate();
			}
		}
	}
	
	void Frame2()
	{
		skipped[1] = false;
		framesSprites[1].animator.RotateZTo(-340, 
				new ActionSetting(1, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
		framesSprites[1].animator.MoveTo(new Vector3(0, 0, framesTransforms[1].localPosition.z), 
			new ActionSetting(1, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, 
			new Animator.HandleAnimatorEvent(StartSpeak1)));
		textLines[0].Reset();
		textLines[1].Reset();
		textLines[0].text = "Our spider friends want to join in.";
		textLines[1].text = string.Empty;
		frameAnimating = true;
	}
	
	void Frame3()
	{
		skipped[2] = false;
		framesSprites[2].animator.RotateZTo(-370, 
				new ActionSetting(1, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
		framesSprites[2].animator.MoveTo(new Vector3(0, 0, framesTransforms[2].localPosition.z), 
			new ActionSetting(1, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, 
			new Animator.HandleAnimatorEvent(StartSpeak2)));
		textLines[0].Reset();
		textLines[1].Reset();
		textLines[0].text = "But some Evil spiders, block their ways.";
		textLines[1].text = "Help them find their way to the party!";
		frameAnimating = true;
	}
	
	[ContextMenu("End Game")]
	public void ActivateEndGame()
	{
		EmptySkips();
		introGO.SetActiveRecursively(false);
		endGO.SetActiveRecursively(true);
		for (int i=3; i<5; i++)
		{
			framesTransforms[i].localPosition = outPos[i];
			framesTransforms[i].localRotation = Quaternion.AngleAxis(0, Vector3.forward);
		}
		currentframe = 3;
		frameAnimating = true;
		LayerManager.SetLayer(Layers.None);
		GameController.Main.blackScreen.LightOn(blackScreenDuration, new BlackScreen.finished(BlackScreenGone));
	}
	
	void Frame5()
	{
		// Uses the same callback as frame 3. Because currentframe is 4 here, the callback starts
		// the credits instead of the text.
		framesSprites[4].animator.MoveTo(inPos[4], 
			new ActionSetting(1, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, 
			new Animator.HandleAnimatorEvent(StartSpeakEnd)));
	}
	
	void StartSpeakEnd(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			// Frame 3 starts the three-line ending text unless it was skipped. Frame 4 starts the
			// credits and clears frameAnimating, so later touches reach the credits.
			if (currentframe == 3)
			{
				if (!skipped[3])
				{
					textLines[2].StartAnimate();
				}
			}
			else
			{
				funnyCredits.Activate();
				frameAnimating = false;
			}
		}
	}
	
	void FinishStory()
	{
		// Disabled first, so touches that arrive during the teardown are ignored.
		enabled = false;
		
		// A new delegate for the same target and method compares equal, so this removes the
		// handler added in Start.
		SharedManager.TouchManager.OnScreenTouchEvent -= new FingerManager.handleTouchEvent(TouchManager_OnScreenTouchEvent);
		if (GameController.Main.StoryTelling)
		{
			
			GameController.Main.cameraMover.OriginalZoom();
			GameController.Main.BackFromStoryToGameplay();
		}
		else
		{
			GameController.Main.BackToMainMenu();
		}
		DestroyImmediate(allStory);
	}
	
}
