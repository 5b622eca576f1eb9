/*
 * Plays a short eye animation on a frame sprite. Frames 1 to 4 advance every frameTime, and frame
 * 2 is held 0.05 s longer. The sprite moves up 5 units on the step to frame 3 and back down on
 * reaching frame 4, so each cycle ends where it started.
 */
using Assets.Scripts;
using UnityEngine;

public class LogoTypeSpiderEyes : MonoBehaviour
{
	public float frameTime;
	private FSprite sprite;
	private float time;
	private int frameIndex;

	public LogoTypeSpiderEyes()
	{
	}

	private void Start()
	{
		this.sprite = base.GetComponent<FSprite>();
		this.frameIndex = 0;
	}

	private void Update()
	{
		this.time += Time.deltaTime;
		if (this.time >= this.frameTime)
		{
			if (this.frameIndex != 2)
			{
				this.sprite.CurrentFrame = ++this.frameIndex;
				this.time = 0f;
				if (this.frameIndex == 4)
				{
					// The counter restarts at 0 while frame 4 stays shown. With time at −2.5,
					// frame 4 holds for frameTime + 2.5 s before frame 1, and frame 0 shows only
					// before the first cycle.
					this.frameIndex = 0;
					this.time = -2.5f;
					this.sprite.transform.localPosition -= new Vector3(0f, 5f, 0f);
					return;
				}
			}
			else if (this.frameIndex == 2 && this.time >= this.frameTime + 0.05f)
			{
				this.sprite.CurrentFrame = ++this.frameIndex;
				this.sprite.transform.localPosition += new Vector3(0f, 5f, 0f);
				this.time = 0f;
			}
		}
	}
}
