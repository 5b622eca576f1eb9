/*
 * Holds a fixed pool of 20 countdowns. Set takes the first slot whose time is at or below zero; if
 * all slots are busy, the request is dropped. Update counts down the active slots, calls each
 * callback once when its time crosses zero, and disables itself when no slot remains active. A
 * time of zero or less never fires its callback.
 */
using UnityEngine;

public class Timer : MonoBehaviour 
{
	public static Timer Main;
	TimeLimit[] timelimits = new TimeLimit[20];
	
	void Awake()
	{
		Main = this;
	}
	
	public void Set(float time, Lock.breakingFinished finishedMethod)
	{
		Set(time, finishedMethod, false);
	}
	public void Set(float time, Lock.breakingFinished finishedMethod, bool mindPause)
	{
		for (int i=0; i<timelimits.Length; i++)
		{
			if (timelimits[i].time <= 0)
			{
				timelimits[i].time = time;
				timelimits[i].finished = finishedMethod;
				timelimits[i].mindPause = mindPause;
				this.enabled = true;
				break;
			}
		}
	}
	
	void Update ()
	{
		bool hasTime = false;
		for (int i=0; i<timelimits.Length; i++)
		{
			// A slot marked mindPause freezes while the user has paused, but it still keeps Update
			// running.
			if (timelimits[i].mindPause && GameController.Main.PausedByUser)
			{
				if (timelimits[i].time > 0)
					hasTime = true;
				continue;
			}
			
			if (timelimits[i].time > 0)
			{
				timelimits[i].time -= Time.deltaTime;
				if (timelimits[i].time <= 0 && timelimits[i].finished != null)
				{
					timelimits[i].finished();
				}
				hasTime = true;
			}
		}
		if (!hasTime)
			this.enabled = false;
	}
}
