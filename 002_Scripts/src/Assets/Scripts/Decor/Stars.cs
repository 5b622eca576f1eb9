/*
 * Every duration seconds, picks a random star and makes it twinkle with a repeated fade toward 0.2
 * alpha, using a random length and repeat count; a star that is already animating skips that tick.
 */
using UnityEngine;

public class Stars : MonoBehaviour {

    public NSpriteBase[] stars;
    public float duration;
    float time;

	void Start () {
	}
	
	void Update () {
        time += Time.deltaTime;

        if (time > duration)
        {
            int index = Random.Range(0, stars.Length);
            if (!stars[index].animator.enabled)
                stars[index].animator.FadeTo(0.2f, new ActionSetting(Random.Range(.5f, 1.5f), Random.Range(6, 14), true, EaseMode.CubicIn, AnimatorEndAct.Nothing, null));
            time = 0;
        }
	}
}
