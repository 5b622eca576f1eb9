/*
 * Drives a hand sprite that demonstrates gestures. It can follow a transform and/or tap in place,
 * drag again and again from one point to another while a dashed line grows behind it, or move back
 * and forth between two points. A caller picks a mode with FollowAndTap, Tap, Follow, DrawLine or
 * PointTwoPoints, each of which resets the shared state and enables the component, and stops it
 * with Deactivate. Update runs a small per-frame state machine with tapSprite showing frame 0 or 1
 * and tapTime as the single timer of every mode. Drag moves are run by tapSprite's animator, whose
 * end callbacks advance the line state.
 */
using UnityEngine;
using Assets.Scripts;

public enum HandState { FollowAndOrTap, DrawLine, Point2Points }
/// <summary>
/// Point2Points reuses these states with its own meaning: there, Dragging only waits for the
/// animator's end callback.
/// </summary>
public enum DrawLineState { Pointing, Dragging, Releasing }

public class Hand : MonoBehaviour
{    
    /// <summary>
    /// Cached in Start; every positioning method uses it, so none of them may be called before
    /// Start has run.
    /// </summary>
    Transform myTransform;
    
    public FSprite tapSprite;
    /// <summary>
    /// Time the hand rests at each stop of a DrawLine or PointTwoPoints cycle before it moves on.
    /// </summary>
    public float frameTime;
    /// <summary>
    /// Interval between frame flips while tapping.
    /// </summary>
    public float tapDuration;

    public Transform dashLineTransform;
    public NSpriteBase dashLineSprie;
    
    HandState state;
    DrawLineState linestate;
    bool follow, tap;
    /// <summary>
    /// Line ends for DrawLine and PointTwoPoints, stored with the z the hand keeps while moving
    /// between them.
    /// </summary>
    Vector3 p1, p2;
    Transform followingTransform;

    int currentFrameIndex;

    /// <summary>
    /// Wraps into the two frames 0 and 1, so incrementing from 1 gives 0 and decrementing from 0
    /// gives 1; every set also pushes the frame to tapSprite.
    /// </summary>
    int CurrentFrameIndex
    {
        get { return currentFrameIndex; }
        set
        {
            currentFrameIndex = value;
            if (currentFrameIndex > 1)
                currentFrameIndex = 0;

            if (currentFrameIndex < 0)
                currentFrameIndex = 1;

            tapSprite.CurrentFrame = currentFrameIndex;
        }
    }
    
    bool drawDashedLine;

    void Start()
    {
        myTransform = transform;
        
        if (tapSprite == null)
            tapSprite = GetComponent<FSprite>();
    }

    public Transform FollowingTransform
    {
        get{ return followingTransform; }
    }

    public float GetZ()
    {
        return myTransform.position.z;
    }

    public void SetZ(float z)
    {
        myTransform.position = new Vector3(myTransform.position.x, 
            myTransform.position.y, z);
    }

    public void FollowAndTap(Transform transform)
    {
        FollowAndTap(transform, 0);
    }

    public void FollowAndTap(Transform transform, float rotation)
    {
        state = HandState.FollowAndOrTap;
        follow = tap = true;
        followingTransform = transform;
        tapTime = 0;
        myTransform.rotation = Quaternion.AngleAxis(rotation, Vector3.forward);
        // Places the hand 0.1 lower on z than the followed object; Update then copies only x and
        // y, so this z is kept while following.
        SetZ(followingTransform.position.z - 0.1f);
        this.enabled = true;
    }

    public void Tap(Vector3 pos)
    {
        state = HandState.FollowAndOrTap;
        followingTransform = null;
        tap = true;
        follow = false;
        // Uses the same 0.1 z offset as following, taken from the given position.
        myTransform.position = new Vector3(pos.x, pos.y, pos.z - 0.1f);
        tapTime = 0;
        this.enabled = true;
    }

    public void Follow(Transform transform, bool fingerUp)
    {
        state = HandState.FollowAndOrTap;
        tap = false;
        follow = true;
        followingTransform = transform;
        SetZ(followingTransform.position.z - 0.1f);
        // No tap timer runs in this mode, so the chosen frame stays fixed.
        CurrentFrameIndex = fingerUp ? 0 : 1;
        this.enabled = true;
    }

   

    public void DrawLine(Vector3 p1, Vector3 p2, bool drawDashedLine)
    {
        // Example: p1.z 5 and p2.z 3 give a line z of 2.9999.
        float z = Mathf.Min(p1.z, p2.z) - 0.0001f;

        DrawLine(p1, p2, z, drawDashedLine);
    }

    public void DrawLine(Vector3 p1, Vector3 p2, float z, bool drawDashedLine)
    {
        state = HandState.DrawLine;
        linestate = DrawLineState.Pointing;
        followingTransform = null;
        this.p1 = new Vector3(p1.x, p1.y, z);
        this.p2 = new Vector3(p2.x, p2.y, z);
        SetZ(Mathf.Min(p1.z, p2.z) - 0.1f);
        this.drawDashedLine = drawDashedLine;

        if (drawDashedLine)
        {
            // The dashed line starts at p1 shifted by (+7, -8), keeps its own z and is turned
            // about the z axis toward p2; its width starts at zero and grows in Update.
            dashLineTransform.position = new Vector3(p1.x + 7, p1.y - 8, dashLineTransform.position.z);
            dashLineTransform.rotation = Quaternion.AngleAxis(MathHelper.AngleBetween(this.p1, this.p2, true), Vector3.forward);
        }

        tapTime = 0;

        // Each cycle starts at p1 with frame 0 in the Pointing state.
        myTransform.position = this.p1;

        CurrentFrameIndex = 0;

        this.enabled = true;
    }

    public void PointTwoPoints(Vector3 p1, Vector3 p2)
    {
        // Setting z first lets both points take the hand's new z, so animated moves between them
        // keep the hand 0.1 below the lower of the two input z values.
        SetZ(Mathf.Min(p1.z, p2.z) - 0.1f);
        this.p1 = new Vector3(p1.x, p1.y, myTransform.position.z);
        this.p2 = new Vector3(p2.x, p2.y, myTransform.position.z);

        tapTime = 0;
        state = HandState.Point2Points;
        // Starting in Releasing with firstTime set: the first wait switches to Pointing with frame
        // 1, a second wait returns to Releasing with frame 0, and only the wait after that starts
        // the move to p2.
        linestate = DrawLineState.Releasing;

        myTransform.position = this.p1;
        CurrentFrameIndex = 0;

        followingTransform = null;

        // gotoP2 picks the next destination and flips after each move, so the hand alternates p2,
        // p1, p2 and so on.
        gotoP2 = firstTime = true;

        this.enabled = true;

    }    

    public void Deactivate()
    {
        this.enabled = false;
        tap = follow = false;
        tapSprite.animator.StopMove();

        // Moves the hand to x = -2000 while keeping its z.
        myTransform.position = new Vector3(-2000, 0, myTransform.position.z);

        dashLineSprie.Visible = false;

        // Pause independence lasts only until the next Deactivate.
        doNotDependOnPause = false; 
    }

    bool doNotDependOnPause;

    public void DonotDependOnPause(bool value)
    {
        doNotDependOnPause = value;
    }
    
    void Update()
    {
        // Unless pause independence is on, the animator is switched off or on once at each change
        // of Gameplay.Main.Paused, tracked by paused, and no timer or state advances while paused.
        if (!doNotDependOnPause)
        {
            if (!paused && Gameplay.Main.Paused)
            {
                paused = true;
                tapSprite.animator.enabled = false;
            }

            if (paused && !Gameplay.Main.Paused)
            {
                paused = false;
                tapSprite.animator.enabled = true;
            }

            if (Gameplay.Main.Paused)
                return;
        }

        switch (state)
        {
            case HandState.FollowAndOrTap:
                {
                    // Copies only x and y of the followed transform; followingTransform must be
                    // set whenever follow is true.
                    if (follow)
                        if (this.enabled)
                            myTransform.position = new Vector3(followingTransform.position.x,
                                followingTransform.position.y, myTransform.position.z);

                    if (tap)
                    {
                        tapTime += Time.deltaTime;

                        // Resetting tapTime to 0 rather than subtracting drops the overshoot, so
                        // flips come at least tapDuration apart and a full tap of both frames
                        // takes at least 2 * tapDuration.
                        if (tapTime >= tapDuration)
                        {
                            tapTime = 0;
                            CurrentFrameIndex++;
                        }
                    }

                    break;
                }
            case HandState.DrawLine:
                {
                    switch (linestate)
                    {
                        case DrawLineState.Pointing:
                            {
                                tapTime += Time.deltaTime;

                                // After resting frameTime at p1, the dashed line is shown at zero
                                // width and the animator moves the hand to p2; movingFinished
                                // switches to Releasing when that move ends.
                                if (tapTime >= frameTime)
                                {
                                    if (drawDashedLine)
                                    {
                                        dashLineSprie.Size = new Vector2(0, dashLineSprie.Size.y);
                                        dashLineSprie.Visible = true; 
                                    }

                                    tapTime = 0;
                                    CurrentFrameIndex = 1;
                                    linestate = DrawLineState.Dragging;
                                    tapSprite.animator.MovePosTo(p2, new ActionSetting(1.4f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, movingFinished));
                                }

                                break;
                            }

                        case DrawLineState.Dragging:
                            {
                                if (drawDashedLine)
                                {
                                    Vector2 lineStart = new Vector2(p1.x, p1.y);
                                    Vector2 handPos = new Vector2(myTransform.position.x, myTransform.position.y);
                                    // Dash width equals the xy distance from p1 to the hand, e.g.
                                    // p1 (0, 0) and the hand at (30, 40) give 50.
                                    float magnitude = (lineStart - handPos).magnitude;

                                    dashLineSprie.Size = new Vector2(magnitude, dashLineSprie.Size.y);
                                }

                                break;
                            }

                        case DrawLineState.Releasing:
                            {
                                tapTime += Time.deltaTime;

                                // After resting at p2, the dash is hidden and the hand jumps back
                                // to p1, so the DrawLine cycle repeats until another mode is
                                // chosen or Deactivate is called.
                                if (tapTime >= frameTime)
                                {
                                    if (drawDashedLine)
                                        dashLineSprie.Visible = false;

                                    tapTime = 0;
                                    linestate = DrawLineState.Pointing;
                                    myTransform.position = p1;
                                }

                                break;
                            }
                    }

                    break;
                }
            case HandState.Point2Points:
                {
                    switch (linestate)
                    {
                        case DrawLineState.Pointing:
                            {
                                tapTime += Time.deltaTime;

                                // Frame 0 follows the press, then the hand waits again in
                                // Releasing.
                                if (tapTime >= frameTime)
                                {
                                    tapTime = 0;
                                    CurrentFrameIndex = 0;
                                    linestate = DrawLineState.Releasing;
                                }

                                break;
                            }

                        case DrawLineState.Dragging:
                            {
                                break;
                            }

                        case DrawLineState.Releasing:
                            {
                                tapTime += Time.deltaTime;

                                if (tapTime >= frameTime)
                                {
                                    tapTime = 0;

                                    // The first wait after PointTwoPoints only presses in place;
                                    // every later wait starts a move.
                                    if (firstTime)
                                    {
                                        linestate = DrawLineState.Pointing;
                                        CurrentFrameIndex = 1;
                                        firstTime = false;
                                    }
                                    else
                                    {
                                        linestate = DrawLineState.Dragging;
                                        Vector3 destination = gotoP2 ? p2 : p1;
                                        gotoP2 = !gotoP2;
                                        tapSprite.animator.MovePosTo(destination, new ActionSetting(1f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, this.movingFinished2));
                                    }
                                }

                                break;
                            }
                    }

                    break;
                }
        }
    }

    bool gotoP2;
    bool firstTime;

    /// <summary>
    /// Only the Ended event advances DrawLine's cycle; other animator events are ignored.
    /// </summary>
    void movingFinished(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            CurrentFrameIndex = 0;
            linestate = DrawLineState.Releasing;
        }
    }


    /// <summary>
    /// Ends a PointTwoPoints move with frame 1 and Pointing, which after frameTime flips to frame 0
    /// and Releasing, and the next wait starts the move to the other point.
    /// </summary>
    void movingFinished2(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            CurrentFrameIndex = 1;
            linestate = DrawLineState.Pointing;
        }
    }

    /// <summary>
    /// Shared timer of every mode; each mode entry resets it to 0.
    /// </summary>
    float tapTime;
    bool paused;
}
