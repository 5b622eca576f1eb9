/*
 * Reveals a TextMesh's text a few characters at a time and raises LineFinished once the whole
 * string is shown, which lets a caller chain several lines. StartAnimate restarts the reveal,
 * Update advances it one step per animatingTime, and ShowAllText jumps to the end without raising
 * the event.
 */
using UnityEngine;
using System;

public class TextLine : MonoBehaviour
{
    public Transform myTransform;
    public TextMesh textMesh;
    public string text;
    public float animatingTime;

    int letterIndex;

    public bool animating;

    float time;

    public event linefinished LineFinished;

    public delegate void linefinished(TextLine sender);

    public float CharacterSize
    {
        get { return textMesh.characterSize; }
        set { textMesh.characterSize = value; }
    }

    public void StartAnimate()
    {
        textMesh.text = string.Empty;
        letterIndex = 0;
        animating = true;
    }

    void Start()
    {
    }

    void Update()
    {
        if (animating)
        {
            time += Time.deltaTime;

            // Example with "Hi yo": the ticks show "", "H", "Hi ", "Hi y" and then "Hi yo", and
            // that fifth tick also raises LineFinished; a space after the shown prefix is taken in
            // with the next tick instead of costing a tick of its own.
            if (time >= animatingTime)
            {
                textMesh.text = text.Substring(0, letterIndex);
                time = 0;
                letterIndex++;

                if (letterIndex > text.Length)
                {
                    animating = false;

                    if (LineFinished != null)
                        LineFinished(this);
                }
                else if(letterIndex < text.Length && text[letterIndex] == ' ')
                {
                    letterIndex++;

                    if (letterIndex > text.Length)
                    {
                        animating = false;

                        if (LineFinished != null)
                            LineFinished(this);
                    }
                }

            }
        }
    }
    
    /// <summary>
    /// Stops the reveal without raising LineFinished, so a caller chaining lines must handle
    /// completion itself.
    /// </summary>
    public void ShowAllText()
    {
        animating = false;
        textMesh.text = text;
    }

    public void SetLocalPosition(float x, float y)
    {
        myTransform.localPosition = new Vector3(x, y, myTransform.localPosition.z);
    }

    public void SetLocalPosition(float x, float y, float z)
    {
        myTransform.localPosition = new Vector3(x, y, z);
    }

    /// <summary>
    /// Unlike Clear, this also empties the stored text, so a later StartAnimate shows nothing.
    /// </summary>
    public void Reset()
    {
        text = textMesh.text = String.Empty;
    }

    public void Clear()
    {
        textMesh.text = String.Empty;
    }
}
