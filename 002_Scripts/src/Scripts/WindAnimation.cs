/*
 * Sweeps a wind effect along the current level's second line, from just beyond its finish degree
 * toward its start, in the direction set by the level's clockwise flag. Activate resets the sweep,
 * faces the transforms, schedules falling leaves and enables the component so Update runs. Each
 * unpaused frame, Update advances the degree, starts the sprite animations once the center degree
 * is crossed, places the transforms through MoveWind, and applies the wind once to each eligible
 * spider near the first transform. When the sweep passes its end, the transforms are parked
 * off-screen and, unless Cancel was called, Gameplay is told the wind completed.
 */
using UnityEngine;

public class WindAnimation : MonoBehaviour {

	public ASprite[] anim;
	public Transform[] myTransform;
	public float speed;
	public float distanceGrow;
	public float advancedOneDistance;

	bool cancel;

	bool increaseDegrees;

	Line targetLine;
	float degree;
	float distance;

	Quaternion q;

    int leavesReleased;

	bool mainWind;

	System.Collections.Generic.List<Spider> windedSpiders = new System.Collections.Generic.List<Spider>();

	/// <summary>
	/// Stays disabled until Activate; only the first sprite's end event drives animationState.
	/// </summary>
	void  Start (){
		enabled = false;
		anim[0].OnAnimationEnded += WindAnimation_OnAnimationEnded;
	}

	/// <summary>
	/// State 2 matches neither Update check, so the animations are not restarted.
	/// </summary>
	void WindAnimation_OnAnimationEnded (AnimBase sender)
	{
		animationState = 2;
	}

	public void Activate () {
		cancel = false;

		increaseDegrees = GameController.Main.CurrentLevel.IsClockwise;
		
		targetLine = GameController.Main.CurrentLevel.lines[1];
		
		// Start 3 degrees behind the finish on the side opposite travel; e.g. clockwise with
		// FinishDegree 90 begins at 87 and increases.
		if(increaseDegrees){
			degree = targetLine.FinishDegree - 3;
		}else{
			degree = targetLine.FinishDegree + 3;
		}

		// q mirrors the transforms about the up axis and is reapplied as the last factor of every
		// rotation in MoveWind.
		if( GameController.Main.CurrentLevel.IsClockwise){
			q = Quaternion.AngleAxis(0 , Vector3.up);			
			myTransform[0].rotation = myTransform[1].rotation = q;
		}else{
			q = Quaternion.AngleAxis(180 , Vector3.up);	
			myTransform[0].rotation  = myTransform[1].rotation = q;
		}


        foreach (var item in anim)
        {
            item.CurrentFrame = 0;
        }
		

		distance = 70;
		// Clearing lets each spider be hit once per activation.
		windedSpiders.Clear();
		enabled = mainWind = true;

        animationState = 0;
        
        leavesReleased = 0;
        // ReleaseLeave reschedules itself, so this starts a chain of calls.
        Timer.Main.Set(0.5f , ReleaseLeave);
	}

    void ReleaseLeave()
    {
        // The count rises even when no leaf is available, so at most four leaves are released and
        // the fifth call ends the chain.
        if (leavesReleased < 4)
        {
            Leaf leaf = Gameplay.Main.FirstAvailableLeaf;
            if (leaf != null)
                leaf.SetNewRandomSettings(false);
            
                Timer.Main.Set(Random.Range(0.1f, 0.5f), ReleaseLeave, true);
                leavesReleased++;
        }
    }

    int animationState;

	void  Update (){
		if(Gameplay.Main.Paused) return;

		if( mainWind){
			if(increaseDegrees){
				degree +=  Time.deltaTime*speed;

                if (animationState == 0 && degree >= targetLine.CenterDegree)
                {
                    foreach (var item in anim)
                    {
                        item.PlayAnim(0);
                    }
                    animationState = 1;
                }


				// End of sweep, e.g. StartDegree 200 and advancedOneDistance 5 stop at 215 or
				// more; the rest of this frame still runs.
				if( degree >= targetLine.StartDegree + 10 + advancedOneDistance){
					enabled = false;
				}
			} 
			else{
				degree -=  Time.deltaTime*speed;

                if (animationState == 0 && degree <= targetLine.CenterDegree)
                {
                    foreach (var item in anim)
                    {
                        item.PlayAnim(0);
                    }
                    animationState = 1;
                }

				if( degree <= targetLine.StartDegree - 10 - advancedOneDistance){
					enabled = false;
				}
			}
			
			MoveWind();


			Vector2 windPos = new Vector2(myTransform[0].position.x , myTransform[0].position.y);


            // Good spiders need only be active, unhit and near; the bad lists below also require
            // FirstSample 0 and not dying.
            foreach (Spider spider in Gameplay.Main.GoodSpiders)
            {
                if (spider.IsActive && !windedSpiders.Contains(spider) && spider.NearWind(windPos))
                {
                    spider.TakeEffectByWind();
                    windedSpiders.Add(spider);
                    GameController.Main.windSpiders ++;
                }
            }


            foreach (Spider spider in Gameplay.Main.BigBadSpiders)
            {
                if (spider.IsActive && !windedSpiders.Contains(spider) && spider.FirstSample == 0 && spider.NearWind(myTransform[0].position) && !spider.Dying)
                {
					if(spider.test)Debug.Log("Wind emaled");
                    spider.TakeEffectByWind();
                    windedSpiders.Add(spider);
                    GameController.Main.windSpiders++;
                }
            }


            foreach (Spider spider in Gameplay.Main.NormalBadSpiders)
            {
                if (spider.FirstSample == 0 && !spider.Dying && spider.IsActive && !windedSpiders.Contains(spider) && spider.NearWind(myTransform[0].position))
                {
                    spider.TakeEffectByWind();
                    windedSpiders.Add(spider);
                    GameController.Main.windSpiders++;
                }
            }


            foreach (Spider spider in Gameplay.Main.fastBadSpiders)
            {
                if (spider.FirstSample == 0 && !spider.Dying && spider.IsActive && !windedSpiders.Contains(spider) && spider.NearWind(myTransform[0].position))
                {
                    spider.TakeEffectByWind();
                    windedSpiders.Add(spider);
                    GameController.Main.windSpiders++;
                }
            }



		}
        
		// Cancel does not stop the sweep; it only suppresses WindCompleted once the sweep ends.
		if(!enabled){
			Deactivate();
			if(!cancel) Gameplay.Main.WindCompleted();
		}
		
		
	}


    public void Cancel()
    {
        cancel = true;
    }

	void  Deactivate (){
		// Parks all three transforms at y 1500 while keeping their z.
		myTransform[0].position = new Vector3(0 , 1500 , myTransform[0].position.z);
		myTransform[1].position = new Vector3(0 , 1500 , myTransform[1].position.z);
		myTransform[2].position = new Vector3(0 , 1500 , myTransform[2].position.z);
	}

	void  MoveWind (){

        // The offset is subtracted on clockwise levels and added otherwise, placing the first two
        // transforms ahead of the third.
        int increaseDegreesSigned = GameController.Main.CurrentLevel.IsClockwise?-1:1;
		Vector2 pos = targetLine.GetPoint(degree + advancedOneDistance * increaseDegreesSigned, distance , CirclePointState.Inside);
		myTransform[0].position = new Vector3(pos.x , pos.y , myTransform[0].position.z);
		myTransform[0].rotation = Quaternion.AngleAxis(degree + 90 , Vector3.forward) * q;
		
		pos = targetLine.GetPoint(degree + advancedOneDistance * increaseDegreesSigned, distance , CirclePointState.Outside);
		myTransform[1].position = new Vector3(pos.x , pos.y , myTransform[1].position.z);
		myTransform[1].rotation = Quaternion.AngleAxis(degree + 90  , Vector3.forward) * q;

		pos = targetLine.GetPoint(degree, 0 , CirclePointState.Outside);
		myTransform[2].position = new Vector3(pos.x , pos.y , myTransform[2].position.z);
		myTransform[2].rotation = Quaternion.AngleAxis(degree + 90  , Vector3.forward) * q;
		
		// Distance grows once per MoveWind call, so the spread from the line depends on frame
		// count, starting from 70.
		distance += distanceGrow;
	}


	bool IsDegreeCorrect(float p){
		if(increaseDegrees){
			return degree > p;
		}else{
			return degree < p;
		}
	}
}
