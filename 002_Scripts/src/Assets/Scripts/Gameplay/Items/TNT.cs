/// <summary>
/// An explosive item placed at a random angle on a line; a touch triggers a blast and a flash and
/// deactivates it. While placed, it pulses its size in an endless chain of scale animations and
/// runs a particle emitter. Once readyToDeactivate is set, the emission rate falls linearly from
/// 250 to 0 over stayTime, and the item then detonates through the same Hitted path as a touch.
/// </summary>
public class TNT : Item
{
	public UnityEngine.ParticleEmitter emitter;
	public float stayTime = 10f;

	public TNT()
	{
	}

	protected override void Hitted(TouchColliderEvent ev, TouchData t)
	{
		Gameplay.Main.Boom(this.myTransform.position);
		Gameplay.Main.Flash();
		this.Deactivate();
	}

	protected override void PostDie()
	{
	}

	public override void SetNewRandomSettings(int lineIndex)
	{
		this.lineIndex = lineIndex;
		this.currnetLine = CameraMover.Main.CurrentLevel.lines[lineIndex];
		this.degree = UnityEngine.Random.Range(this.currnetLine.StartDegreeForItems, this.currnetLine.FinishDegreeForItems);
		this.Activate(this.currnetLine.GetPointOnCirlceArea(this.degree));
		this.Sprite.Size = this.originalSize;
		this.emitter.minEmission = this.emitter.maxEmission = 250f;
		this.emitter.emit = true;
		// Called with Ended directly to start the chain. Each finished scale calls RepeatEffect
		// again with a fresh factor between 1.1 and 1.2.
		this.RepeatEffect(null, AnimatorEvent.Ended);
	}

	public void RepeatEffect(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			float scale = UnityEngine.Random.Range(1.1f, 1.2f);
			this.Sprite.animator.ScaleTo(this.Sprite.Size * scale, new ActionSetting(Settings.Main.TNTEachMoveTime, 2, true, EaseMode.Linear, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.RepeatEffect)));
		}
	}

	/// <summary>
	/// Declared with new, so this replaces the inherited Update for TNT instead of overriding it.
	/// </summary>
	protected new void Update()
	{
		if (this.DealWithPause())
		{
			return;
		}
		if (!this.enabled)
		{
			return;
		}
		if (!this.readyToDeactivate)
		{
			return;
		}
		this.time += UnityEngine.Time.deltaTime;
		// Example: stayTime 10 and time 4 give remaining 0.6 and an emission of 150.
		float remaining = 1f - this.time / this.stayTime;
		this.emitter.minEmission = this.emitter.maxEmission = remaining * 250f;
		if (this.time >= this.stayTime)
		{
			this.emitter.emit = false;
			this.Hitted(TouchColliderEvent.Exited, default(TouchData));
		}
	}
}
