/*
 * Marks the next level on level select. Pointing places the arrow on the level sign's position,
 * keeping the arrow's own z, and starts a repeating move up by BobbingDistance. StopPointing halts
 * that move and hides the arrow.
 */
using UnityEngine;

// The level-select arrow: bobs over the sign of the level to play next, until the player picks one.
public class Arrows : MonoBehaviour
{
	public NSpriteBase arrow;
	public float BobbingDistance = 20f;
	public float BobbingTime = 0.4f;
	private ActionSetting bobbingSetting;
	private bool pointing;

	private void Start()
	{
		// Hidden at start only if Pointing has not already run.
		if (!this.pointing)
		{
			this.arrow.Visible = false;
		}
	}

	public void Pointing(int levelIndex)
	{
		Transform arrowTransform = this.arrow.transform;
		Vector3 signPos = GameController.Main.levels[levelIndex].myTransform.position;
		// Stops any earlier bobbing before the arrow jumps to the new sign.
		this.arrow.animator.StopMove();
		arrowTransform.position = new Vector3(signPos.x, signPos.y, arrowTransform.position.z);
		this.bobbingSetting = new ActionSetting(this.BobbingTime, 0, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
		this.arrow.animator.MoveTo(arrowTransform.localPosition + new Vector3(0f, this.BobbingDistance, 0f), this.bobbingSetting);
		this.arrow.Visible = this.pointing = true;
	}

	public void SetVisible(bool visible)
	{
		this.arrow.Visible = visible;
	}

	public void StopPointing()
	{
		if (this.pointing)
		{
			this.arrow.animator.StopMove();
			this.arrow.Visible = this.pointing = false;
		}
	}
}
