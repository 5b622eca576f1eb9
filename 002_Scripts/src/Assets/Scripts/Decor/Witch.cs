/*
 * Flies a sprite between pairs of points with a wave motion and can send it falling. After
 * hidingTime, Update places the parent transform at the pair's first point and animates the
 * sprite, relative to that parent, to the second point over flyingtime. Meanwhile NextMove keeps
 * bobbing the parent up and down. When the sprite's move ends, NextLevel sets it hiding again;
 * Fall replaces the flight with a dive that ends in the same NextLevel.
 */
using UnityEngine;
using Assets.Scripts;

public class Witch : MonoBehaviour {

    private NSpriteBase sprite;

    public float hidingTime;
    public float flyingtime;
    public Vector2[] points;
    public Transform parentTransform;
    public GOAnimator parentAnimator;
    public float waveDuration;
    public float waveHeight;
    public EaseMode waveMode;

    Transform myTransform;


    int index;

    private bool hiding = true;
    private float time;

    private float defaultLocalZ;
    private float fallingZ;

    Vector2 targetPoint;
    Vector3 waveDirection;

    bool falling = false;
    bool goingToRight;


	void Start () 
    {
        sprite = GetComponent<NSprite>();
        myTransform = transform;

        waveDirection = Vector3.up;
        defaultLocalZ = myTransform.localPosition.z;
        fallingZ = 30;
    }



	void Update() 
    {
        if (hiding)
        {
            time += Time.deltaTime;
            if (time >= hidingTime)
            {
                falling = false;
                time = 0;
                hiding = false;
                // points is read in pairs of start and end; the sprite is mirrored about the y
                // axis when the end lies to the left of the start.
                goingToRight = !(points[index * 2 + 1].x < points[index * 2].x);

                if (!goingToRight)
                {
                    myTransform.rotation = Quaternion.AngleAxis(MathHelper.AngleBetween(points[index * 2 + 1], points[index * 2], true), Vector3.forward) * Quaternion.AngleAxis(180, Vector3.up);
                }
                else
                {
                    myTransform.rotation = Quaternion.AngleAxis(MathHelper.AngleBetween(points[index * 2 + 1], points[index * 2], true), Vector3.forward);
                }


                parentTransform.localPosition = GetVector3(points[index * 2]);
                myTransform.localPosition = Vector3.zero;

                // The target is relative to the parent, because the sprite's local position starts
                // at zero under it.
                targetPoint = (Vector2)GetVector3(points[index * 2 + 1]) - (Vector2)parentTransform.localPosition;

                sprite.animator.MoveTo(GetVector3(targetPoint), new ActionSetting(flyingtime, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, NextLevel));

                parentAnimator.MoveTo(parentTransform.localPosition + waveDirection * waveHeight, new ActionSetting(waveDuration, 1, false, waveMode, AnimatorEndAct.Nothing, NextMove));

                index++;
                // Cycles through the pairs: with six points the index runs 0, 1, 2, 0.
                if (index == points.Length / 2)
                    index = 0;
            }
        }  
	}

    void NextMove(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            // Flips between up and down, so each wave half reverses the last one and chains itself
            // through the animator's end event.
            waveDirection = new Vector3(0, waveDirection.y * -1, 0);

            parentAnimator.MoveTo(parentTransform.localPosition + waveDirection * waveHeight, new ActionSetting(waveDuration, 1, false, waveMode, AnimatorEndAct.Nothing, NextMove));
        }
    }

    Vector3 GetVector3(Vector2 v)
    {
        
        return new Vector3(v.x, v.y, parentTransform.localPosition.z);
    }


    void NextLevel(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            hiding = true;

            if (falling)
                myTransform.localPosition = new Vector3(targetPoint.x, targetPoint.y, defaultLocalZ);
        }
    }


    public void Fall()
    {
        if (falling)
            return;

        parentAnimator.enabled = false;
        SharedManager.SoundManager.PlaySFXSound(25);

        falling = true;

        myTransform.rotation *= Quaternion.AngleAxis(-45, Vector3.forward);

        // Dives 300 units from the sprite's local position to depth fallingZ over 0.7 seconds;
        // going right, the angle is -45 degrees, so it moves about 212 right and 212 down.
        float degree = goingToRight ? -45 : 180 + 45;
        float x = myTransform.localPosition.x + Mathf.Cos(MathHelper.ToRadians(degree)) * 300;
        float y = myTransform.localPosition.y + Mathf.Sin(MathHelper.ToRadians(degree)) * 300;

        Vector3 fallTarget = new Vector3(x, y, fallingZ);

        sprite.animator.MoveTo(fallTarget, new ActionSetting(.7f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, NextLevel));
    }

}
