/*
 * A speech balloon that shows up to MaxTextLines lines of text, revealing them one after another
 * through pooled TextLine children created in Start. DisplayText loads the lines and starts the
 * first; each LineFinished starts the next, and after the last the tap-to-continue marker appears
 * and ShowingTextCompleted fires. A touch on the balloon's collider first reveals all remaining
 * text at once and, once the marker is showing, raises TextFinished a single time per DisplayText.
 * Hide clears the lines and fades the balloon, then moves it aside when the fade ends; the
 * positioning methods restore full alpha.
 */
using UnityEngine;

public class Window : MonoBehaviour
{
    bool userTapped;

    public GameObject TextLinePrefab;
    public int MaxTextLines = 10;
    public float characterSize;
    public Renderer tapToContinueRenderer;

    ActionSetting fadeSetting;

    Transform windowTransform;
    NSpriteBase baloon;
    BoxCollider collider;

    Sides pointerSide;
    float pointerPos;
    Vector2 size;

    TextLine[] textlines;

    Vector2 mouthOffset = new Vector2(-55, -30);

    #region temp

    public delegate void textfinished();
    public event textfinished TextFinished;
    public event textfinished ShowingTextCompleted;

    public bool UserSkipped
    {
        get { return userTapped; }
        set { userTapped = value; }
    }

    bool eventFired;

    #endregion

    void Start()
    {
        // The fade used by Hide; its end callback _ChangeLocation moves the balloon away.
        fadeSetting = new ActionSetting(0.2f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, _ChangeLocation);
        
        windowTransform = transform;
        baloon = GetComponent<NSprite>();
        collider = GetComponent<BoxCollider>();

        GameObject thisObject = gameObject;

        // Every TextLine is created once here and reused by each DisplayText, so a message with
        // more lines than MaxTextLines would index past this array.
        textlines = new TextLine[MaxTextLines];

        for (int i = 0; i < MaxTextLines; i++)
        {
            GameObject textLineObject = (GameObject)Instantiate(TextLinePrefab);
            textLineObject.transform.parent = windowTransform;
            textlines[i] = textLineObject.GetComponent<TextLine>();
            textlines[i].gameObject.layer = thisObject.layer;
            textlines[i].CharacterSize = characterSize;
            textlines[i].LineFinished += new TextLine.linefinished(Text_LineFinished);
        }

        tapToContinueRenderer.enabled = false;


        SharedManager.TouchManager.RegisterColliderListener(touched, collider);

        SetSize(700, 330);
    }

    void touched(TouchColliderEvent ev, TouchData data)
    {
        switch (ev)
        {
            case TouchColliderEvent.Touched:
                userTapped = true;
                _Skip();
                break;
        }
    }

    void _Skip()
    {
        // The marker doubles as the all-text-shown flag: the first tap reveals, the second raises
        // TextFinished. eventFired, cleared by DisplayText, limits that to one call and is only
        // set when a handler is attached.
        if (tapToContinueRenderer.enabled)
        {
            if (!eventFired)
                if (TextFinished != null)
                {
                    eventFired = true;
                    TextFinished();
                }
        }
        else
            ShowAllText();
    }

    public void Skip()
    {
        // Clears UserSkipped so listeners can tell a skip made in code from a touch.
        userTapped = false;
        _Skip();
    }

    void ShowAllText()
    {
        // Nothing has been displayed yet.
        if (lines == null)
            return;

        for (int i = 0; i < lines.Length; i++)
        {
            textlines[i].ShowAllText();
        }
        tapToContinueRenderer.enabled = true;
        SharedManager.SoundManager.StopSFXSound(43);

        if (ShowingTextCompleted != null)
            ShowingTextCompleted();
    }

    #region the lines of text that are copied to the "textlines" array

    string[] lines;

    #endregion

    #region setting sizes and positions

    /// <summary>
    /// it sets the side and the position of a triangle pointing to the guy
    /// </summary>
    public void SetPointerPosition(Sides side)
    {
        pointerSide = side;
        // Reset to 80, the smallest value the clamp below allows.
        pointerPos = 80;
    }

    void SetPointerPosition()
    {
        // Keeps the pointer at least 80 from both ends of its side: along the width for top and
        // bottom, along the height otherwise; e.g. width 700 allows 80 to 620.
        if (pointerSide == Sides.Top || pointerSide == Sides.Bottom)
            pointerPos = Mathf.Clamp(pointerPos, 80, size.x - 80);
        else
            pointerPos = Mathf.Clamp(pointerPos, 80, size.y - 80);
    }

    /// <summary>
    /// it sets positioning of the dialog window to appear above
    /// the main guy
    /// </summary>
    /// <param name="pos"></param>
    public void SetPosition(Vector3 pos)
    {
        SetPosition(pos.x, pos.y);
    }

    /// <summary>
    /// it sets positioning of the dialog window to appear above
    /// the main guy
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void SetPosition(float x, float y)
    {
        baloon.SetAlpha(1);
        // Example: a point at (300, 200) puts the window origin at (245, 170).
        windowTransform.position = new Vector3(x + mouthOffset.x, y + mouthOffset.y, windowTransform.position.z);
    }

    public void SetZ(float zAmount)
    {
        baloon.SetAlpha(1);
        windowTransform.position = new Vector3(windowTransform.position.x, windowTransform.position.y, zAmount);
    }
    public void SetLocalPosition(Vector3 pos)
    {
        baloon.SetAlpha(1);
        // Local placement shifts only y, down by 30, and keeps the local z.
        windowTransform.localPosition = new Vector3(pos.x, pos.y - 30, windowTransform.localPosition.z);
    }

    #endregion

    #region these three parts display, reset and animate texts

    public void DisplayText(string[] lines)
    {
        DisplayText(lines, false);
    }
    /// <summary>
    /// it copies texts to the textlines array and lets them
    /// animate in order
    /// </summary>
    /// <param name="lines"></param>
    public void DisplayText(string[] lines, bool silent)
    {
        // Resetting every line first clears text left over from a longer earlier message.
        foreach (TextLine t in textlines)
            t.Reset();

        tapToContinueRenderer.enabled = eventFired = false;

        this.lines = lines;

        lineIndex = 0;

        for (int i = 0; i < lines.Length; i++)
            textlines[i].text = lines[i];

        if(!silent)
            SharedManager.SoundManager.PlaySFXSound(43, true);
        
        textlines[0].StartAnimate();
        SetLinesPos(lines.Length);
    }

    void SetLinesPos()
    {
        SetLinesPos(textlines.Length);
    }

    void SetLinesPos(int lines)
    {
        // The starting y grows by 20 per displayed line, and each line sits characterSize * 6
        // below the previous one; e.g. 3 lines with characterSize 5 give y 70, 40 and 10, then -20
        // and lower for the unused lines.
        float cursor = 10 + (lines * 20);
        float x = 180;
  
        for(int i = 0; i < textlines.Length; i++)
        {
            textlines[i].SetLocalPosition(x, cursor, - 0.1f);
            cursor -= characterSize * 6;
        }
    }

    int lineIndex;
    
    /// <summary>
    /// when one line of text has animated fully, it let the next one animate
    /// </summary>
    /// <param name="sender"></param>
    void Text_LineFinished(TextLine sender)
    {
        // Chains the reveal: each finished line starts the next, and finishing the last one
        // completes the message.
        lineIndex++;

        if (lineIndex < lines.Length)
            textlines[lineIndex].StartAnimate();
        else
        {
            SharedManager.SoundManager.StopSFXSound(43);
            tapToContinueRenderer.enabled = true;

            if (ShowingTextCompleted != null)
                ShowingTextCompleted();
        }



    }

    #endregion

    #region setting visibility and animations

    /// <summary>
    /// it hides the baloon
    /// </summary>
    public void Hide()
    {
        // Emptying each line and calling ShowAllText also stops any reveal still running.
        foreach (TextLine t in textlines)
        {
            t.text = string.Empty;
            t.ShowAllText();
        }

        tapToContinueRenderer.enabled = false;
        SharedManager.SoundManager.StopSFXSound(43); 
        
        baloon.animator.FadeTo(0, fadeSetting);
        
    }

    //this method is called after window opacity
    //reaches 0 value
    void _ChangeLocation(object sender, AnimatorEvent ev)
    {
        // Moves the faded balloon to x = 1500, keeping its z.
        if (ev == AnimatorEvent.Ended)
            windowTransform.position = new Vector3(1500, 0, windowTransform.position.z);
    }

    #endregion

    /// <summary>
    /// it sets size of baloon image on the screen and size
    /// of the collider in the scene
    /// </summary>
    /// <param name="w"></param>
    /// <param name="h"></param>
    public void SetSize(float w, float h)
    {
        baloon.Size = size = new Vector2(w, h);
        collider.size = new Vector3(w, h);
        // Centering the collider at w / 2 makes it span x from 0 to w from the window origin,
        // centred on y = 0.
        collider.center = new Vector3(size.x / 2, 0, 0.1f);
        // Positions the whole pool, so textlines must already exist; Start creates them before its
        // own SetSize call.
        SetLinesPos();
    }
}
