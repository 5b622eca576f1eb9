/*
 * Runs a looping appear-and-vanish cycle for a group of sprites that share one position. Update
 * only acts in the Hide state: once hidingDuration has passed, it moves the object to the next
 * entry of appearPoints and fades every sprite in. Only the first sprite's fade calls back into
 * NextLevel. NextLevel walks the states Hide, Flying, Hiding and back to Hide, using a timer for
 * the flying stretch and a fade-out for hiding.
 */
using UnityEngine;

public class Bat : MonoBehaviour
{
    public Vector2[] appearPoints;
    public float hidingDuration;
    public float flyingDuration;
    public float fadingDuration;
    public Vector2 finalSize;

    Transform myTransform;

    public ASprite[] sprite;
   
    BatState state;
    float time;

    int pointIndex = -1;

	void Start() {
        myTransform = transform;

        foreach (ASprite s in sprite)
            s.Visible = false;
        
        state = BatState.Hide;

        // Starting time at hidingDuration lets the first appearance begin on the first frame the
        // first sprite's animator is not enabled, without a full hiding wait.
        time = hidingDuration;

        foreach (ASprite s in sprite)
        {
            s.PlayAnim(0);
        }

	}
	
	void Update() 
    {
        float dt = Time.deltaTime;

        time += dt;

        switch (state)
        {
            case BatState.Hiding:
                break;

            case BatState.Flying:

                

                break;

            case BatState.Hide:

                // Both the elapsed time and a disabled animator on the first sprite are required,
                // because the state is still Hide while the fade-in runs, so the state alone does
                // not block a restart.
                if (time >= hidingDuration && !sprite[0].animator.enabled)
                {
                    time = 0;

                    // Wraps around the points: starting from -1 with three points, the index runs
                    // 0, 1, 2, 0.
                    pointIndex++;
                    if (pointIndex == appearPoints.Length)
                        pointIndex = 0;

                    myTransform.localPosition = new Vector3(appearPoints[pointIndex].x, appearPoints[pointIndex].y, myTransform.localPosition.z);

                   
                    for (int i = 0; i < sprite.Length; i++)
                    {
                        sprite[i].SetAlpha(0);
                        sprite[i].Visible = true;

                        if (i == 0)
                            sprite[i].animator.FadeTo(1, new ActionSetting(fadingDuration, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, NextLevel));
                        else
                            sprite[i].animator.FadeTo(1, new ActionSetting(fadingDuration, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, null));

                    }

                    

                }

                break;
        }

	}

    /// <summary>
    /// Adapter for the timer, which takes a callback with no arguments; it drives the state machine
    /// as if an animation had ended.
    /// </summary>
    void NextLevel()
    {
        NextLevel(null, AnimatorEvent.Ended);
    }

    void NextLevel(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            switch (state)
            {
                case BatState.Hiding:
                    state = BatState.Hide;
                    time = 0;
                    break;

                case BatState.Flying:

                    state = BatState.Hiding;
                    for (int i = 0; i < sprite.Length; i++)
                    {
                        sprite[i].SetAlpha(1);
                        sprite[i].Visible = true;

                        if (i == 0)
                            sprite[i].animator.FadeTo(0, new ActionSetting(fadingDuration, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, NextLevel));
                        else
                            sprite[i].animator.FadeTo(0, new ActionSetting(fadingDuration, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, null));

                    }

                    break;

                case BatState.Hide:

                    state = BatState.Flying;
                    // Flying has no per-frame work; after flyingDuration the timer calls back and
                    // the fade-out starts.
                    Timer.Main.Set(flyingDuration, NextLevel);
                    
                    break;
            }
        }
    }
}
