/*
 * A reusable one-shot effect. Activate moves it to the given x and y while keeping its own z,
 * marks it active and plays animation 0. When the sprite reports the animation ended, the effect
 * goes inactive and returns to the position captured in Start.
 */
using UnityEngine;

public class SpeedEffect : MonoBehaviour
{
    public Transform myTransform;
    private Vector3 defaultPos;

    public ASprite sprite;
    private bool isActive = false;
    public bool IsActive { get { return isActive; } }

    void Start()
    {
        defaultPos = myTransform.position;

        sprite.OnAnimationEnded += sprite_OnAnimationEnded;
    }

    void sprite_OnAnimationEnded(AnimBase anim)
    {
        isActive = false;

        myTransform.position = defaultPos;
    }

    public void Activate(Vector3 position)
    {
        myTransform.position = new Vector3(position.x, position.y, myTransform.position.z);
        isActive = true;

        sprite.PlayAnim(0);
	}
}
