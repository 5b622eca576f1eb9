/*
 * Animates a menu spider's face and body. Blinking drives the eye state: frameIndex 0 or 1 means
 * the eyes are open and facing one way, and 2 means closed. Each time the eyes reopen, lookAtCam
 * flips, so the eyes alternate between looking at the camera and looking at the next lookat
 * target. While a target is watched, Update calls LookAt every frame so the two dot transforms
 * follow it. MoveUpAndDown bobs the whole body with eased motion, and the context-menu methods are
 * editor helpers that record dot rest positions and sprite sizes.
 */
using UnityEngine;
using Assets.Scripts;
using System;

public class MenuSpider : MonoBehaviour
{
    public NSpriteBase[] sprites;
    public NSpriteBase rightDotSprite;
    public NSpriteBase leftDotSprite;
    public Transform rightDot;
    public Transform leftDot;
    public Transform[] lookat;
    public float minDotMove;
    public float maxDotMove;
    public float MovingDuration;
    public float MoveAmount;
    public float eyesSpeed;
    public Vector3 leftDotFirstPosWhenLookingAtLeft;
    public Vector3 rightDotFirstPosWhenLookingAtLeft;
    public Vector3 leftDotFirstPosWhenLookingAtRight;
    public Vector3 rightDotFirstPosWhenLookingAtRight;

    /// <summary>
    /// Rest position of the left dot for the current open frame; it reads frameIndex, so that must
    /// be set before this is read.
    /// </summary>
    private Vector3 leftDotFirstPos
    {
        get
        {
            return frameIndex == 0 ? leftDotFirstPosWhenLookingAtLeft: leftDotFirstPosWhenLookingAtRight;
        }
    }

    private Vector3 rightDotFirstPos
    {
        get
        {
            return frameIndex == 0 ? rightDotFirstPosWhenLookingAtLeft : rightDotFirstPosWhenLookingAtRight;
        }
    }

    private Transform myTransform;
    private float blinkingTime;
    private float movetime;
    /// <summary>
    /// Eased progress of the current bob, from 0 up to 1; the difference from the previous value is
    /// what moves the body each frame.
    /// </summary>
    private float kt;

    private float openEyesTime;
    private float closedEyesTime;

    private int frameIndex;
    private int lastFrameIndex;
    private int lookAtIndex;

    private bool goingTop;

    private bool lookAtCam;

    private Vector3 centerDotPos
    {
        get
        {
            return (rightDot.position + leftDot.position) / 2;
        }
    }

	// Use this for initialization
	void Start () {
        // The open-eye interval is drawn once, so every blink for this instance waits the same 3
        // to 5 seconds.
        openEyesTime = UnityEngine.Random.Range(3f, 5f);
        closedEyesTime = 0.2f;
        myTransform = transform;
        frameIndex = 0;
        sprites[0].Visible = true;
        sprites[1].Visible = false;
        lookAtCam = true;
        LookAt();       
	}

    /// <summary>
    /// Places both dots from their rest positions plus the normalized direction to the target,
    /// scaled per eye. For example, direction (0.6, 0.8) with a move of 2 shifts that dot by (1.2,
    /// 1.6). When looking at the camera, both moves are zero and the dots sit at rest.
    /// </summary>
    void LookAt()
    {
        float lmove;
        float rmove;
        Vector3 lookingAtPos = Vector3.zero;

        if (lookAtCam)
        {
            // Only sprites 0 to 2 are eye frames; forcing frame 0 also selects the rest positions
            // used for the camera.
            sprites[frameIndex].Visible = true;
            frameIndex = 0;
            for (int i = 0; i < 3; i++)
                sprites[i].Visible = i == frameIndex;

            lmove = rmove = 0;
        }
        else
        {
            if (lookAtIndex > lookat.Length)
                lookAtIndex = lookat.Length - 1;
            // SetUpLooking runs first because it sets frameIndex, which the rest-position
            // properties read below.
            lookingAtPos = SetUpLooking(lookat[lookAtIndex].position, out lmove, out rmove);
        }

        leftDot.localPosition = new Vector3(leftDotFirstPos.x + lookingAtPos.x * lmove, leftDotFirstPos.y + lookingAtPos.y * lmove, leftDotFirstPos.z);
        rightDot.localPosition = new Vector3(rightDotFirstPos.x + lookingAtPos.x * rmove, rightDotFirstPos.y + lookingAtPos.y * rmove, rightDotFirstPos.z);
       
    }


    /// <summary>
    /// Picks frame 0 when the target has positive x relative to the midpoint of the dots, and frame
    /// 1 otherwise. The eye nearer that side gets maxDotMove and the other gets minDotMove.
    /// </summary>
    Vector3 SetUpLooking(Vector3 lookingAtPos, out float lmove, out float rmove)
    {
        Vector3 direction = lookingAtPos - centerDotPos;
        direction.Normalize();

        if (direction.x > 0)
            frameIndex = 0;
        else
            frameIndex = 1;        

        // Frames are switched only when the chosen one is hidden, so repeated calls each frame do
        // not reassign visibility.
        if (!sprites[frameIndex].Visible)
        {
            for (int i = 0; i < 3; i++)
                sprites[i].Visible = i == frameIndex;
        }

        if (frameIndex != 0)
        {
            lmove = minDotMove;
            rmove = maxDotMove;
        }
        else
        {
            lmove = maxDotMove;
            rmove = minDotMove;
        }

        return direction;
    }

	// Update is called once per frame
	void Update () {

        Blinking();
        MoveUpAndDown();
        
        // frameIndex below 2 skips tracking while the eyes are closed; it also needs a target list
        // and camera mode to be off.
        if (frameIndex < 2 && lookat.Length > 0 && !lookAtCam) LookAt();
	}

    void MoveUpAndDown()
    {
        movetime += Time.deltaTime;
        float lastKT = kt;
        // movetime / MovingDuration runs from 0 to 1 over one half-cycle and is eased by the cubic
        // curve.
        kt = GeneralOperations.Cubic((movetime / MovingDuration), EaseMode.CubicInOut);

        // The step is computed before the reset below, so the last increment of a half-cycle is
        // still applied. Summed over a half-cycle, the steps move the body about MoveAmount.
        float move = kt - lastKT;
        if (kt >= 1)
        {
            goingTop = !goingTop;
            kt = 0;
            movetime = 0;
        }

        if (!goingTop)
            myTransform.Translate((Vector3.down) * move * MoveAmount);
        else
            myTransform.Translate((Vector3.up) * move * MoveAmount);
    }

    void Blinking()
    {
        blinkingTime += Time.deltaTime;
        // Open eyes close after openEyesTime; the dots are hidden along with the open frames.
        if ((frameIndex <= 1) && (blinkingTime >= openEyesTime))
        {
            sprites[0].Visible = sprites[1].Visible = false;
            sprites[2].Visible = true;

            rightDotSprite.Visible = leftDotSprite.Visible = false;
            frameIndex = 2;
            blinkingTime = 0;
        }
        else if (frameIndex == 2 && blinkingTime >= closedEyesTime)
        {
            sprites[2].Visible = false;
            if (lookat.Length > 0)
            {
                // The first reopening after Start turns camera mode off. lookAtIndex is advanced
                // before the first target is used, so targets are visited from index 1, wrapping
                // to 0.
                lookAtCam = !lookAtCam;
                if (!lookAtCam)
                {
                    lookAtIndex++;
                    if (lookAtIndex == lookat.Length)
                        lookAtIndex = 0;
                }
                LookAt();
            }
            else
            {
                // With no targets, the eyes always reopen facing the camera on frame 0.
                frameIndex = 0;
                lookAtCam = true;
                sprites[frameIndex].Visible = true;
            }

            rightDotSprite.Visible = leftDotSprite.Visible = true;
            blinkingTime = 0;
        }
    }

    /// <summary>
    /// Records the current dot positions as rest positions for frame 0, then shows frame 1 with its
    /// saved rest positions so that one can be adjusted next.
    /// </summary>
    void _SaveLeft()
    {
        rightDotFirstPosWhenLookingAtLeft = rightDot.localPosition;
        leftDotFirstPosWhenLookingAtLeft = leftDot.localPosition;

        sprites[0].Visible = false;
        sprites[1].Visible = true;

        leftDot.localPosition = leftDotFirstPosWhenLookingAtRight;
        rightDot.localPosition = rightDotFirstPosWhenLookingAtRight;
    }

    void _SaveRight()
    {
        rightDotFirstPosWhenLookingAtRight = rightDot.localPosition;
        leftDotFirstPosWhenLookingAtRight = leftDot.localPosition;

        sprites[0].Visible = true;
        sprites[1].Visible = false;

        leftDot.localPosition = leftDotFirstPosWhenLookingAtLeft;
        rightDot.localPosition = rightDotFirstPosWhenLookingAtLeft;
    }

    [ContextMenu("Save Look")]
    void SaveLook()
    {
        // Saves for whichever open frame is the only one visible; any other combination is only
        // logged.
        if (sprites[0].Visible && sprites[1].Visible)
        {
            Debug.Log("both looks are visible");
        }
        else if (sprites[0].Visible)
        {
            _SaveLeft();
        }
        else if (sprites[1].Visible)
        {
            _SaveRight();
        }
        else
            Debug.Log("neither looks are not visible");
    }

    /// <summary>
    /// Sizes sprites 0 to 7 as fixed fractions of sprites[8], and the dots as a tenth of sprite 5,
    /// then positions several of them relative to those sizes.
    /// </summary>
    [ContextMenu("Set Size")]
    void _SetSize()
    {
        Vector2 s = sprites[8].Size;

        sprites[0].Size = new Vector2(s.x * 0.61f, s.y * 0.42f);
        sprites[1].Size = new Vector2(s.x * 0.61f, s.y * 0.42f);
        sprites[2].Size = new Vector2(s.x * 0.42f, s.y * 0.23f);
        sprites[3].Size = new Vector2(s.x * 0.73f, s.y * 1.42f);
        sprites[4].Size = new Vector2(s.x * 0.8f, s.y * 1.38f);
        sprites[5].Size = new Vector2(s.x * 0.61f, s.y * 0.61f);
        sprites[6].Size = new Vector2(s.x * 0.33f, s.y * 1.23f);
        sprites[7].Size = new Vector2(s.x * 0.33f, s.y * 1.23f);

        rightDotSprite.Size = sprites[5].Size / 10f;
        leftDotSprite.Size = sprites[5].Size / 10f;

        sprites[5].transform.localPosition = new Vector3(0, -sprites[8].Size.y, sprites[5].transform.localPosition.z);

        Vector3 p = new Vector3(0, 1, 0);

        sprites[0].transform.localPosition = 
            sprites[1].transform.localPosition = 
                sprites[2].transform.localPosition = p;

        sprites[3].transform.localPosition = new Vector3(sprites[3].Size.x / 2 - 5, 5, sprites[3].transform.localPosition.z);
        sprites[4].transform.localPosition = new Vector3(-sprites[4].Size.x / 2 + 5, -18, sprites[4].transform.localPosition.z);
    }

    /// <summary>
    /// Disabling the component stops Update, so blinking, bobbing and tracking freeze with the
    /// closed frame shown.
    /// </summary>
    public void CloseEyes()
    {
        enabled = false;
        sprites[2].Visible = true;
        sprites[0].Visible = sprites[1].Visible = false;
        rightDotSprite.Visible = leftDotSprite.Visible = false;
    }

    /// <summary>
    /// Restores the frame stored in frameIndex and shows the dots again.
    /// </summary>
    public void OpenEyes()
    {
        enabled = true;
        for (int i = 0; i < 3; i++)
            sprites[i].Visible = i == frameIndex;
        rightDotSprite.Visible = leftDotSprite.Visible = true;
    }
}
