using Assets.Scripts;
using System;
using UnityEngine;

public class Line : MonoBehaviour
{
	public float radius;
	public float StartDegree;
	public float FinishDegree;
	public bool IsClockwise;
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
			return this.speedK;
		}
	}

	public float Length
	{
		get
		{
			return Mathf.Abs(this.FinishDegree - this.StartDegree);
		}
	}

	public Vector2 Center
	{
		get
		{
			return new Vector2(this.myTransform.position.x, this.myTransform.position.y);
		}
	}

	public float CenterDegree
	{
		get
		{
			return (this.StartDegree + this.FinishDegree) / 2f;
		}
	}

	private void Start()
	{
		this.myTransform = transform;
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

	public void SwapLightsWith(Line targetLine)
	{
		NSpriteBase mySprite = this.l1;
		this.l1 = targetLine.l1;
		targetLine.l1 = mySprite;
		mySprite = this.l2;
		this.l2 = targetLine.l2;
		targetLine.l2 = mySprite;
		Transform myGroupTransform = this.lightsGroupTransform;
		this.lightsGroupTransform = targetLine.lightsGroupTransform;
		targetLine.lightsGroupTransform = myGroupTransform;
		GOAnimator myGroupAnimator = this.groupAnimator;
		this.groupAnimator = targetLine.groupAnimator;
		targetLine.groupAnimator = myGroupAnimator;
	}

	public void SwapLightTransforms(Line targetLine)
	{
		Transform myLightTransform = this.l1Transform;
		this.l1Transform = targetLine.l1Transform;
		targetLine.l1Transform = myLightTransform;
		myLightTransform = this.l2Transform;
		this.l2Transform = targetLine.l2Transform;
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
		this.l1.animator.FadeTo(0f, actionSetting);
		this.l2.animator.FadeTo(0f, actionSetting);
	}

	public void StopBlinkingLights()
	{
		this.l1.animator.StopFade();
		this.l2.animator.StopFade();
		this.l1.SetAlpha(Settings.Main.LightsAlpha);
		this.l2.SetAlpha(Settings.Main.LightsAlpha);
	}

	public Vector2 GetPointOnCirlceArea(float degree)
	{
		float x = this.myTransform.position.x + Mathf.Cos(MathHelper.ToRadians(degree)) * this.radius;
		float y = this.myTransform.position.y + Mathf.Sin(MathHelper.ToRadians(degree)) * this.radius;
		return new Vector2(x, y);
	}

	public Vector2 GetPointOnCirlceArea(float degree, float radius)
	{
		float x = this.myTransform.position.x + Mathf.Cos(MathHelper.ToRadians(degree)) * radius;
		float y = this.myTransform.position.y + Mathf.Sin(MathHelper.ToRadians(degree)) * radius;
		return new Vector2(x, y);
	}

	public bool IsInCircle(Vector3 point)
	{
		Vector2 flatPoint = new Vector2(point.x, point.y);
		return this.IsInCircle(flatPoint);
	}

	public bool IsInCircle(Vector2 point)
	{
		return (this.Center - point).magnitude < this.radius;
	}

	public Vector2 GetPoint(float degree, float distance, CirclePointState state)
	{
		float pointRadius = this.radius;
		if (state == CirclePointState.Outside)
		{
			pointRadius += distance;
		}
		else
		{
			pointRadius -= distance;
		}
		return this.GetPointOnCirlceArea(degree, pointRadius);
	}

	public float StartDegreeForItems
	{
		get
		{
			if (this.IsClockwise)
			{
				return this.StartDegree - Settings.Main.MainWebMarginDegree;
			}
			return this.StartDegree + Settings.Main.MainWebMarginDegree;
		}
	}

	public float FinishDegreeForItems
	{
		get
		{
			if (this.IsClockwise)
			{
				return this.FinishDegree + Settings.Main.MainWebMarginDegree * 2f;
			}
			return this.FinishDegree - Settings.Main.MainWebMarginDegree * 2f;
		}
	}

	public Vector3 GetScorePosition()
	{
		return this.GetPointOnCirlceArea(this.FinishDegreeForWrongSigns);
	}

	public float FinishDegreeForWrongSigns
	{
		get
		{
			if (this.IsClockwise)
			{
				return this.FinishDegree + Settings.Main.MainWebMarginDegree * 1.5f;
			}
			return this.FinishDegree - Settings.Main.MainWebMarginDegree * 1.5f;
		}
	}

	public float MyFinishDegree
	{
		get
		{
			if (SharedManager.Device.iPadDevice)
			{
				return this.FinishDegree;
			}
			if (GameController.Main.CurrentLevel.IsClockwise)
			{
				return this.FinishDegree + 2f;
			}
			return this.FinishDegree - 2f;
		}
	}

	public Vector2 FinishPosition
	{
		get
		{
			return this.GetPointOnCirlceArea(this.MyFinishDegree);
		}
	}

	public float MyFinishAcceptableSection
	{
		get
		{
			if (this.IsClockwise)
			{
				return this.MyFinishDegree + 4f + Settings.Main.WebMargin;
			}
			return this.MyFinishDegree - 4f - Settings.Main.WebMargin;
		}
	}

	public bool IsInForbiddenRange(float deg)
	{
		return (!this.IsClockwise && deg < this.StartDegree + this.StartAcceptableSection) || (this.IsClockwise && deg > this.StartDegree - this.StartAcceptableSection) || (!this.IsClockwise && deg > this.MyFinishAcceptableSection) || (this.IsClockwise && deg < this.MyFinishAcceptableSection);
	}

	public void SetSpeedK(float k)
	{
		this.speedK = k;
	}

	public float RandomDegreeNearCenter(float radius)
	{
		float center = (this.StartDegree + this.FinishDegree) / 2f;
		float from = 0f;
		float to = 0f;
		if (this.IsClockwise)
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
