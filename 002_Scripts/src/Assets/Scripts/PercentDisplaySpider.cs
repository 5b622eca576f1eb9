/*
 * Shows a percentage as text and as a spider hanging on a web. Each change eases the spider down
 * from its starting local y by everyMoveAmount per percent and scales the web's height to match.
 * The per-percent amount is the device-specific Settings value divided by 100, so Settings.Main
 * must exist before Start.
 */
using UnityEngine;
using Assets.Scripts;

public class PercentDisplaySpider : MonoBehaviour
{
	public Transform myTransform;
	public NSpriteBase web;
	public TextMesh text;

	private NSpriteBase sprite;
	private float everyMoveAmount;
	private float defaultY;

	void Start()
	{
		sprite = GetComponent<NSprite>();
		myTransform = transform;
		defaultY = myTransform.localPosition.y;

		CalculateMoves();
	}

	public void CalculateMoves()
	{
		if (SharedManager.Device.iPadDevice)
			everyMoveAmount = Settings.Main.IPadDisplaySpidersMoveAmount / 100;
		else
			everyMoveAmount = Settings.Main.IPhoneDisplaySpidersMoveAmount / 100;
	}

	private int percent;
	public int Percent
	{
		get
		{
			// During tutorials the getter reports 100 whatever is stored, while Add and Minus work
			// from the raw field.
			return GameController.Main.minigames.IsTutorials ? 100 : percent;
		}
		set
		{
			percent = value;
			Change();
		}
	}

	public int ClampedPercent
	{
		get
		{
			return Mathf.Clamp(Percent, 0, 100);
		}
	}

	private void Change()
	{
		text.text = Percent + "%";

		var setting = new ActionSetting(Settings.Main.DisplaySpidersTime, 1, false, EaseMode.CubicOut);

		// Example: with everyMoveAmount 3, ClampedPercent 50 and defaultY 100, the target y is
		// -150 + 100 = -50.
		sprite.animator.MoveTo(new Vector3(myTransform.localPosition.x, -(everyMoveAmount * ClampedPercent) + defaultY, myTransform.localPosition.z), setting);

		web.animator.ScaleTo(new Vector2(2, (everyMoveAmount * ClampedPercent) - defaultY + 16f), setting);
	}

	public void Change(int perc)
	{
		Percent = perc;
	}

	public Vector3 GetHeartPosition()
	{
		// Uses the raw, unclamped percent and world coordinates, unlike Change.
		return new Vector3(myTransform.position.x, myTransform.position.y + everyMoveAmount * percent, myTransform.position.z);
	}

	public void Add(int perc)
	{
		Percent = percent + perc;
	}

	public void Minus(int perc)
	{
		Percent = percent - perc;
	}
}
