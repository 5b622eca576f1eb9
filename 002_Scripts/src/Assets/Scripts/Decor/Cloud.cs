/*
 * Moves a cloud back and forth along the x axis with smooth speed ramps. The State setter loads
 * the timer for each phase, and Update both runs that timer and translates the object. The cycle
 * is a two-second ramp up, free motion until amountOfMoveAllowed units are covered, a two-second
 * ramp down and a three-second pause; then the direction flips and the cycle repeats.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {

    public float speed;
    float currentSpeed;
    /// <summary>
    /// Set by the initializer, so the setter does not run for the first phase: the first ramp keeps
    /// goesLeft true and delayTime at 2.
    /// </summary>
    CloudState state = CloudState.IncreasingSpeed;
    Transform myTransform;
    float delayTime = 2;
    float totalMove;
    public bool goesLeft = true;
    public int amountOfMoveAllowed = 200;
    CloudState State
    {
        get 
        {
            return state;
        }
        set
        {
            state = value;

            switch (state)
            {
                case CloudState.FreeMoving:
                    delayTime = 3;
                    break;

                case CloudState.DecreasingSpeed:
                    delayTime = 2;
                    break;

                case CloudState.Delay:
                    delayTime = 3;
                    break;

                case CloudState.IncreasingSpeed:
                    goesLeft = !goesLeft;
                    delayTime = 2;
                    totalMove = 0;
                    break;
            }

        }
    }



    void Start () {

        
        myTransform = transform;

    }
	
	void Update () 
    {

        switch (State)
        {
            case CloudState.FreeMoving:

                // totalMove is reset only when a ramp up begins, so distance covered while
                // speeding up counts toward the limit; currentSpeed here stays at the last value
                // the ramp set.
                if (totalMove >= amountOfMoveAllowed)
                    State = CloudState.DecreasingSpeed;
                
                break;

            case CloudState.DecreasingSpeed:

                // The ratio is read before the timer drops, so speed falls from full (delayTime 2,
                // ratio 1) toward zero; at delayTime 0.5 it is a quarter of speed.
                float ratio = (delayTime / 2f);
                currentSpeed = speed * (ratio);
                delayTime -= Time.deltaTime;

                if (delayTime <= 0)
                    State = CloudState.Delay;

                break;

            case CloudState.Delay:

                delayTime -= Time.deltaTime;
                if (delayTime <= 0)
                    State = CloudState.IncreasingSpeed;
            break;

            case CloudState.IncreasingSpeed:

                ratio = (2f - delayTime) / 2f;

                currentSpeed = speed * (ratio);
                
                delayTime -= Time.deltaTime;

                if (delayTime <= 0)
                    State = CloudState.FreeMoving;

                break;
        }


        if (State != CloudState.Delay)
        {
            float distance = (currentSpeed * Time.deltaTime);
            totalMove += distance;

            if (goesLeft)
                myTransform.Translate(Vector3.left * distance);
            else
                myTransform.Translate(Vector3.right * distance);
             
        }

    }

}
