/*
 * Describes one circular arc lane of a level: a center taken from the transform, a radius, start
 * and finish angles in degrees, and a direction. Other code calls GetPointOnCirlceArea to turn an
 * angle into a world position. The item, wrong-sign and acceptable-section properties pull the arc
 * ends inward by margins whose sign depends on IsClockwise. The line also holds two light sprites
 * and their group, which can be blinked or swapped with another line.
 */
using Assets.Scripts;
using System;
using UnityEngine;

public class Line : MonoBehaviour
{
	public float radius;
	public float StartDegree;
	public float FinishDegree;
	public bool IsClockwise;
	/// <summary>
	/// Written only through SetSpeedK and read only through SpeedK.
	/// </summary>
	private float speedK;
	public Transform myTransform;
	public SpiderColor LineColor;
	public NSpriteBase l1;
	public NSpriteBase l2;
	public Transform lightsGroupTransform;
	public Transform l1Transform;
	public Transform l2Transform;
	public GOAnimator groupAnimator;
	public float groupDegree;
	public float StartAcceptableSection;

	public float SpeedK
	{
		get
		{
			return speedK;
		}
	}

	public float Length
	{
		get
		{
			// Arc span in degrees regardless of direction; start 150 and finish 30 give 120.
			return Mathf.Abs(FinishDegree - StartDegree);
		}
	}

	public Vector2 Center
	{
		get
		{
			return new Vector2(myTransform.position.x, myTransform.position.y);
		}
	}

	public float CenterDegree
	{
		get
		{
			return (StartDegree + FinishDegree) / 2f;
		}
	}

	private void Start()
	{
		// myTransform is public and may also be set in the inspector. Every position helper reads
		// it, so it must be assigned before they are used.
		myTransform = transform;
	}

	public void SetLights(float degree, Transform lights, GOAnimator groupAnimator, NSpriteBase l1, NSpriteBase l2, Transform l1Transform, Transform l2Transform)
	{
		this.groupDegree = degree;
		this.lightsGroupTransform = lights;
		this.groupAnimator = groupAnimator;
		this.l1 = l1;
		this.l2 = l2;
		this.l1Transform = l1Transform;
		this.l2Transform = l2Transform;
	}

	/// <summary>
	/// Exchanges the light sprites, group transform and group animator with another line.
	/// l1Transform, l2Transform and groupDegree stay in place; SwapLightTransforms swaps that pair
	/// separately.
	/// </summary>
	public void SwapLightsWith(Line targetLine)
	{
		NSpriteBase mySprite = l1;
		l1 = targetLine.l1;
		targetLine.l1 = mySprite;
		mySprite = l2;
		l2 = targetLine.l2;
		targetLine.l2 = mySprite;
		Transform myGroupTransform = lightsGroupTransform;
		lightsGroupTransform = targetLine.lightsGroupTransform;
		targetLine.lightsGroupTransform = myGroupTransform;
		GOAnimator myGroupAnimator = groupAnimator;
		groupAnimator = targetLine.groupAnimator;
		targetLine.groupAnimator = myGroupAnimator;
	}

	public void SwapLightTransforms(Line targetLine)
	{
		Transform myLightTransform = l1Transform;
		l1Transform = targetLine.l1Transform;
		targetLine.l1Transform = myLightTransform;
		myLightTransform = l2Transform;
		l2Transform = targetLine.l2Transform;
		targetLine.l2Transform = myLightTransform;
	}

	private void SwapNSprite(ref NSpriteBase n1, ref NSpriteBase n2)
	{
		NSpriteBase t = n1;
		n1 = n2;
		n2 = t;
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T t = a;
		a = b;
		b = t;
	}

	public void BlinkLights()
	{
		ActionSetting actionSetting = new ActionSetting(0.1f, 0, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
		l1.animator.FadeTo(0f, actionSetting);
		l2.animator.FadeTo(0f, actionSetting);
	}

	/// <summary>
	/// Counterpart of BlinkLights: it stops the fades and restores Settings.Main.LightsAlpha rather
	/// than full opacity.
	/// </summary>
	public void StopBlinkingLights()
	{
		l1.animator.StopFade();
		l2.animator.StopFade();
		l1.SetAlpha(Settings.Main.LightsAlpha);
		l2.SetAlpha(Settings.Main.LightsAlpha);
	}

	/// <summary>
	/// Polar-to-Cartesian mapping around the transform. Degree 0 lies right of the center and 90
	/// above it, so radius 2 at degree 90 gives the center plus (0, 2). The z coordinate is
	/// dropped.
	/// </summary>
	public Vector2 GetPointOnCirlceArea(float degree)
	{
		float x = myTransform.position.x + Mathf.Cos(MathHelper.ToRadians(degree)) * radius;
		float y = myTransform.position.y + Mathf.Sin(MathHelper.ToRadians(degree)) * radius;
		return new Vector2(x, y);
	}

	public Vector2 GetPointOnCirlceArea(float degree, float radius)
	{
		float x = myTransform.position.x + Mathf.Cos(MathHelper.ToRadians(degree)) * radius;
		float y = myTransform.position.y + Mathf.Sin(MathHelper.ToRadians(degree)) * radius;
		return new Vector2(x, y);
	}

	public bool IsInCircle(Vector3 point)
	{
		Vector2 flatPoint = new Vector2(point.x, point.y);
		return IsInCircle(flatPoint);
	}

	public bool IsInCircle(Vector2 point)
	{
		// Strictly inside: a point exactly on the radius is not in the circle.
		return (Center - point).magnitude < radius;
	}

	/// <summary>
	/// Outside moves the point away from the center by distance; any other state moves it toward
	/// the center.
	/// </summary>
	public Vector2 GetPoint(float degree, float distance, CirclePointState state)
	{
		float pointRadius = radius;
		if (state == CirclePointState.Outside)
		{
			pointRadius += distance;
		}
		else
		{
			pointRadius -= distance;
		}
		return GetPointOnCirlceArea(degree, pointRadius);
	}

	/// <summary>
	/// Moves the item range start one margin inward. With margin 5, a counterclockwise start of 30
	/// gives 35 and a clockwise start of 150 gives 145.
	/// </summary>
	public float StartDegreeForItems
	{
		get
		{
			if (IsClockwise)
			{
				return StartDegree - Settings.Main.MainWebMarginDegree;
			}
			return StartDegree + Settings.Main.MainWebMarginDegree;
		}
	}

	/// <summary>
	/// The finish end is pulled in by twice the margin. With margin 5, a counterclockwise finish of
	/// 150 gives 140 and a clockwise finish of 30 gives 40.
	/// </summary>
	public float FinishDegreeForItems
	{
		get
		{
			if (IsClockwise)
			{
				return FinishDegree + Settings.Main.MainWebMarginDegree * 2f;
			}
			return FinishDegree - Settings.Main.MainWebMarginDegree * 2f;
		}
	}

	public Vector3 GetScorePosition()
	{
		return GetPointOnCirlceArea(FinishDegreeForWrongSigns);
	}

	/// <summary>
	/// Sits 1.5 margins inward, between the item range end and the finish: 150 − 7.5 = 142.5 for a
	/// counterclockwise line with margin 5.
	/// </summary>
	public float FinishDegreeForWrongSigns
	{
		get
		{
			if (IsClockwise)
			{
				return FinishDegree + Settings.Main.MainWebMarginDegree * 1.5f;
			}
			return FinishDegree - Settings.Main.MainWebMarginDegree * 1.5f;
		}
	}

	/// <summary>
	/// On iPad the raw finish is used. Elsewhere it moves two degrees inward, with the direction
	/// taken from the current level in GameController, not from this line's IsClockwise.
	/// </summary>
	public float MyFinishDegree
	{
		get
		{
			if (SharedManager.Device.iPadDevice)
			{
				return FinishDegree;
			}
			if (GameController.Main.CurrentLevel.IsClockwise)
			{
				return FinishDegree + 2f;
			}
			return FinishDegree - 2f;
		}
	}

	public Vector2 FinishPosition
	{
		get
		{
			return GetPointOnCirlceArea(MyFinishDegree);
		}
	}

	/// <summary>
	/// Another 4 degrees plus WebMargin inward from MyFinishDegree. Example, non-iPad and
	/// counterclockwise, finish 150 and WebMargin 3: 148 − 7 = 141.
	/// </summary>
	public float MyFinishAcceptableSection
	{
		get
		{
			if (IsClockwise)
			{
				return MyFinishDegree + 4f + Settings.Main.WebMargin;
			}
			return MyFinishDegree - 4f - Settings.Main.WebMargin;
		}
	}

	/// <summary>
	/// True when the angle lies within StartAcceptableSection of the start, or past
	/// MyFinishAcceptableSection toward the finish; the comparisons flip for clockwise lines.
	/// Example, counterclockwise with start 30, StartAcceptableSection 10 and the 141 bound above:
	/// 35 and 145 are forbidden, 90 is not.
	/// </summary>
	public bool IsInForbiddenRange(float deg)
	{
		return (!IsClockwise && deg < StartDegree + StartAcceptableSection) || (IsClockwise && deg > StartDegree - StartAcceptableSection) || (!IsClockwise && deg > MyFinishAcceptableSection) || (IsClockwise && deg < MyFinishAcceptableSection);
	}

	public void SetSpeedK(float k)
	{
		speedK = k;
	}

	/// <summary>
	/// Returns an angle within radius degrees either side of the arc midpoint; midpoint 90 with
	/// radius 10 gives a value between 80 and 100. The parameter is an angle span, not the circle
	/// radius.
	/// </summary>
	public float RandomDegreeNearCenter(float radius)
	{
		float center = (StartDegree + FinishDegree) / 2f;
		float from = 0f;
		float to = 0f;
		if (IsClockwise)
		{
			from = center + radius;
			to = center - radius;
		}
		else
		{
			from = center - radius;
			to = center + radius;
		}
		return UnityEngine.Random.Range(from, to);
	}
}
