using UnityEngine;

public class StoryTeller : MonoBehaviour 
{
	public GameObject[] scenes; // cutting scenes
	public NSpriteBase[] lights;
	public TextLine[] textlines;
	
	public Transform web;
	public Transform CameraPosition;
	
	int sceneIndex;
	
	ActionSetting[] lightsRotating;
	
	float[] z;
	
	
	// Use this for initialization
	void Start () 
	{
		// Base rotation angles, one per light, so lights must hold at most three entries.
		z = new float[3]{237, 278, 259};
		lightsRotating = new ActionSetting[3];
		lightsRotating[0] = new ActionSetting(0.6f, 0, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
		lightsRotating[1] = new ActionSetting(0.6f, 0, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
		lightsRotating[2] = new ActionSetting(0.5f, 0, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
		
		textlines[0].LineFinished += new TextLine.linefinished(StoryTeller_LineFinished);
		textlines[1].LineFinished += new TextLine.linefinished(StoryTeller2_LineFinished);
		GameController.Main.cameraMover.MovingFinished += new CameraMover.finished(cameraMover_MovingFinished);
		
		defaultTextLineLocalPos = textlines[0].myTransform.localPosition;
		this.enabled = false;
	}
	
	void cameraMover_MovingFinished (CameraLocation currentLocation)
	{
		if (!enabled)
			return;
	}
	void Update () 
	{
	
	}
	
	Vector3 defaultTextLineLocalPos;
	public void TellStory()
	{
		this.enabled = true;
		sceneIndex = 0;
		for (int i=1; i<scenes.Length; i++)
		{
			scenes[i].SetActiveRecursively(false);
		}
		
		textlines[0].myTransform.localPosition = defaultTextLineLocalPos;
		scenes[0].SetActiveRecursively(true);
		
		GameController.Main.blackScreen.LightOn(1f, new BlackScreen.finished(ActivateCurrentScene));
	}
	
	void ActivateCurrentScene()
	{
		switch (sceneIndex)
		{
		case 0:
			for (int i=0; i<lights.Length; i++)
			{
				// The first light turns 10 degrees past its base angle, and the others turn 10
				// degrees short of it.
				if (i == 0)
					lights[i].animator.RotateZTo(z[i] + 10, lightsRotating[i]);	
				else
					lights[i].animator.RotateZTo(z[i] - 10, lightsRotating[i]);	
			}
			textlines[0].text = "Looks like spiders getting a halloween party.";
			break;
		case 1:
			textlines[0].text = "But some spiders missed it.";
			break;
		case 2:
			textlines[0].text = "They want to join";
			textlines[1].text = "But they are not best pathfinders in the world!";
			break;
		case 3:
			textlines[0].text = "Not to mention, The way is dangerous...";
			break;
		case 4:
			textlines[0].myTransform.localPosition += Vector3.up * 200;
			textlines[0].text = "Help Them To Join The Party";
			break;
		}
		
		textlines[0].StartAnimate();
	}
	
	void StoryTeller_LineFinished (TextLine sender)
	{
		// Scene 2 has a second line. The wait for the next scene starts only when that line
		// finishes, through StoryTeller2_LineFinished.
		if (sceneIndex == 2)
		{
			textlines[1].StartAnimate();
		}
		else
		{
			Timer.Main.Set(1, NextScene);
		}
	}
	void StoryTeller2_LineFinished (TextLine sender)
	{
		Timer.Main.Set(1, NextScene);
	}
	
	void NextScene()
	{
		GameController.Main.blackScreen.GetDark(1f, new BlackScreen.finished(NextSceneHelper));
	}
	void NextSceneHelper()
	{
		// Scene 4 is the last, so the next fade ends the story instead of advancing.
		if (sceneIndex == 4)
		{
			Deactivate();
			return;
		}
		
		textlines[0].Clear();
		textlines[1].Clear();
		
		scenes[sceneIndex].SetActiveRecursively(false);
		sceneIndex ++;
		// Only scenes 0–3 are activated. Index 4 shows its caption with no scene object turned on.
		if (sceneIndex < 4)
			scenes[sceneIndex].SetActiveRecursively(true);
		
		GameController.Main.blackScreen.LightOn(1f, new BlackScreen.finished(ActivateCurrentScene));
	}
	
	void Deactivate()
	{
		this.enabled = false;
		GameController.Main.cameraMover.OriginalZoom();
		GameController.Main.BackFromStoryToGameplay();
	}
}
