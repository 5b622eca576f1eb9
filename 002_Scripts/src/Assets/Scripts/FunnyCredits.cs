/*
 * Shows the end credits as a block of text lines that scrolls upward. Start creates one TextMesh
 * child per credits entry, and then disables the component. Activate, which must run after Start,
 * lays the lines out from top to bottom with spacing and size chosen by line type, then enables
 * scrolling. Update moves the block up at Speed until local y reaches 3700, then disables itself.
 * Story forwards touches here while the component is enabled; a touch stops the automatic scroll
 * and a drag moves the block by hand.
 */
using UnityEngine;

public class FunnyCredits : MonoBehaviour 
{
	TextMesh[] texts;
	public string[] credits;
	public int[] boldLines; // 0 based, boldlines are not normal font size
	public int[] endParagraphLines; // 0 based
	public float lineSpace;
	public float characterSize;
	public GOAnimator animator;
	public GameObject TextLinePrefab;
	public TextMesh lastLine;
	public float normalSpeed;
	public float fastSpeed;
	/// <summary>
	/// Returns fastSpeed while faster is set, and normalSpeed otherwise.
	/// </summary>
	public float Speed
	{
		get
		{
			if (!faster)
				return normalSpeed;
			return fastSpeed;
		}
	}
	public bool faster;
	private float startY;
	
	[ContextMenu("Add Line to credits")]
	void AddLineToCredits()
	{
		// Copies the old entries into the new array shifted by one, so the new empty slot is index
		// 0. The indices in boldLines and endParagraphLines are left unchanged.
		string[] oldCredits = new string[credits.Length];
		credits.CopyTo(oldCredits, 0);
		credits = new string[credits.Length+1];
		oldCredits.CopyTo(credits, 1);
	}
	
	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
		
		texts = new TextMesh[credits.Length];
		textTransforms = new Transform[credits.Length];
		for (int i=0; i<texts.Length; i++)
		{
			GameObject go = (GameObject)Instantiate(TextLinePrefab);
			textTransforms[i] = go.transform;
			textTransforms[i].parent = myTransform;
			texts[i] = go.GetComponent<TextMesh>();
			textTransforms[i].localPosition = Vector3.zero;
		}
		
		// Kept disabled so Update does not scroll the lines before Activate positions them.
		this.enabled = false;
		
	}
	
	public void Activate()
	{
		// The start height depends on the device, and the drag clamp in the touch handler reuses
		// it.
		if (SharedManager.Device.iPadDevice)
			startY = -440;
		else
			startY = -400;
		myTransform.localPosition = new Vector3(-420, startY, myTransform.localPosition.z);
		
		float y = 0;
		for (int i=0; i<textTransforms.Length; i++)
		{
			// Type 0 is normal, 1 is bold and 2 is end of paragraph. A line listed in both arrays
			// counts as bold, because the paragraph search only runs while the type is still 0.
			int lineType = 0;
			for (int j=0; j<boldLines.Length; j++)
			{
				if (boldLines[j] == i)
				{
					lineType = 1;
					break;
				}
			}
			if (lineType == 0)
			{
				for (int j=0; j<endParagraphLines.Length; j++)
				{
					if (endParagraphLines[j] == i)
					{
						lineType = 2;
						break;
					}
				}
			}
			
			
			// With lineSpace 30, a normal line takes 30 units. A bold line drops 30 before itself
			// and 60 after, so it takes 90. An end-of-paragraph line drops 30 before and 30 after,
			// so it takes 60.
			if (lineType == 0) // normal
			{
				textTransforms[i].localPosition = new Vector3(0, y, 0);
				texts[i].characterSize = characterSize;
				y -= lineSpace;
			}
			else if (lineType == 1) // bold
			{
				y -= lineSpace;
				textTransforms[i].localPosition = new Vector3(0, y, 0);
				texts[i].characterSize = characterSize + 8;
				y -= lineSpace * 2;
			}
			else // end of the paragraph
			{
				y -= lineSpace;
				textTransforms[i].localPosition = new Vector3(0, y, 0);
				texts[i].characterSize = characterSize;
				y -= lineSpace;
			}
			
			if (i < credits.Length)
				texts[i].text = credits[i];
			else
				texts[i].text = string.Empty;
			
		}
		
		// The last line sits eight line spaces below the final y, leaving a gap after the credits.
		lastLine.transform.localPosition = new Vector3(0, y - lineSpace * 8, 0);
		
		this.enabled = true;
	}
	
	public void TouchManager_OnScreenTouchEvent(TouchEvent e, TouchData t)
	{
		switch (e)
		{
		case TouchEvent.Touched:
			controlByUser = true;
			firstTouchPos = t.TouchPos;
			break;
		case TouchEvent.Detouched:
			controlByUser = false;
			break;
		case TouchEvent.Moved:
			float dif = t.TouchPos.y - firstTouchPos.y;
			// Adds the finger's vertical movement since the previous event. The result is clamped
			// between startY + 80 and 3700, the same height at which Update stops scrolling.
			dif = Mathf.Clamp(myTransform.localPosition.y + dif, startY + 80, 3700);
			myTransform.localPosition = new Vector3(myTransform.localPosition.x, dif, myTransform.localPosition.z);
			
			// Resets the reference point so the next Moved event applies only the new movement.
			firstTouchPos = t.TouchPos;
			break;
		}
	}
	Transform[] textTransforms;
	Transform myTransform;
	Vector2 firstTouchPos;
	bool controlByUser;
	// Update is called once per frame
	void Update () 
	{
		if (!controlByUser)
		{
			// Translate moves along the object's own up axis, and the speed is scaled by frame
			// time.
			myTransform.Translate(Vector3.up * Speed * Time.deltaTime);
			if (myTransform.localPosition.y >= 3700)
			{
				// Story forwards touches only while this component is enabled. Once it turns
				// itself off, a touch goes to Story's ending logic instead.
				this.enabled = false;
			}
			

		}
	}
}
