/*
 * Slides an options panel horizontally between an on-screen x of 310 and an off-screen x of 1300,
 * and swings it back and forth about the z axis on every frame it is enabled. ComeIn, GoOut and
 * GoOutLoadDataAndComeIn start eased moves. Their end callbacks, InScene and OutScene, update the
 * moving and isIn flags and restore the LevelSelect layer, which is set to None while a move runs.
 * Start must run first: it captures the transform, sprite, positions and settings, then
 * deactivates the object.
 */
using UnityEngine;
using Assets.Scripts;

public class OptionsWeb : MonoBehaviour
{
	private Transform myTransform;

	private NSpriteBase sprite;
	private Vector3 inScenePos;
	private Vector3 outScenePos;

	private ActionSetting inSceneSetting;
	private ActionSetting outSceneSetting;

	// web rotation
	public float Duration;
	private float angles;
	private float time;
	/// <summary>
	/// Together with time, this forms a ping-pong timer that bounces between 0.2 and Duration - 0.2
	/// seconds.
	/// </summary>
	private bool swingingForward = true;
	public float AngleLimit = 15f;

	private bool moving;
	void Start()
	{
		myTransform = transform;
		sprite = GetComponent<NSprite>();

		inScenePos = new Vector3(310, myTransform.position.y, myTransform.position.z);
		outScenePos = new Vector3(1300, myTransform.position.y, myTransform.position.z);

		inSceneSetting = new ActionSetting(0.3f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, InScene);
		outSceneSetting = new ActionSetting(0.3f, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, OutScene);

		// Disabling the component stops Update, so the swing only runs after a come-in has
		// started.
		enabled = moving = false;

		SetActiveRecursively(false);
	}

	public void SetActiveRecursively(bool enable)
	{
		gameObject.SetActiveRecursively(enable);
	}

	/// <summary>
	/// The eased fraction in 0..1 maps linearly to -AngleLimit..+AngleLimit degrees; with
	/// AngleLimit 15, an eased 0.5 gives 0 degrees and 1 gives 15.
	/// </summary>
	void Update()
	{
		if (swingingForward)
		{
			time += Time.deltaTime;
			if (time >= Duration - 0.2f)
				swingingForward = false;
		}
		else
		{
			time -= Time.deltaTime;
			if (time <= 0.2f)
				swingingForward = true;
		}

		angles = time / Duration;
		angles = GeneralOperations.Cubic(angles, EaseMode.CubicOut);
		myTransform.rotation = Quaternion.AngleAxis(angles * (AngleLimit * 2) - AngleLimit, Vector3.forward);
	}

	private bool isIn;
	public void ComeIn()
	{
		// Ignores the call while a move is running or when already shown.
		if (moving || isIn) return;

		_ComeIn();
	}

	/// <summary>
	/// Skips the guards in ComeIn, so OutScene can bring the panel straight back after a reload
	/// slide.
	/// </summary>
	public void _ComeIn()
	{
		SetActiveRecursively(true);

		LayerManager.SetLayer(Layers.None);
		sprite.animator.MovePosTo(inScenePos, inSceneSetting);

		enabled = moving = true;
	}

	private void InScene(object sender, AnimatorEvent ev)
	{
		switch (ev)
		{
			case AnimatorEvent.Ended:
				LayerManager.SetLayer(Layers.LevelSelect);
				moving = false;
				isIn = true;
				break;
		}
	}

	public void GoOut()
	{
		if (moving || !isIn) return;

		moving = true;
		// Clearing the flag makes OutScene hide the panel instead of bringing it back in.
		loadDataAndComeBack = false;

		LayerManager.SetLayer(Layers.None);
		sprite.animator.MovePosTo(outScenePos, outSceneSetting);
	}

	private bool loadDataAndComeBack = false;
	private void OutScene(object sender, AnimatorEvent ev)
	{
		switch (ev)
		{
			case AnimatorEvent.Ended:
				if (loadDataAndComeBack)
				{
					_ComeIn();
					GameController.Main.LoadDataOnTablets();
				}
				else
				{
					// Resets all state so a later ComeIn starts from the hidden state.
					enabled = moving = isIn = false;
					SetActiveRecursively(false);
					LayerManager.SetLayer(Layers.LevelSelect);
				}
				break;
		}
	}

	public void GoOutLoadDataAndComeIn()
	{
		// A hidden panel comes in and loads at once; a shown one slides out first, and OutScene
		// then calls _ComeIn and loads the data.
		if (!enabled)
		{
			ComeIn();
			GameController.Main.LoadDataOnTablets();
		}
		else
		{
			loadDataAndComeBack = true;
			LayerManager.SetLayer(Layers.None);
			sprite.animator.MovePosTo(outScenePos, outSceneSetting);
		}
	}

	public void GoOutImmediately()
	{
		if (enabled)
		{
			// Snaps to the off-screen spot with no animation and no end callback.
			myTransform.position = outScenePos;
			enabled = isIn = false;
			SetActiveRecursively(false);
		}
	}
}
