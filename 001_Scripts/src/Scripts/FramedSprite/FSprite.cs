/*
 * Shows one frame at a time from a list of precomputed UV rects, and in the editor watches the
 * serialized frame index so inspector edits get applied. FClassDef holds a snapshot of the last
 * applied frame that OnDrawGizmos compares against.
 */
using UnityEngine;

// ====================================================================
/*** 
 * A class def, to keep track the change of frames without properties.
 ***/


public class FClassDef {
    private int CurrentFrame;
    private bool AutoResize;
    public void makeSame(FSprite f) {
        CurrentFrame = f.CurrentFrame;
    }

    public bool isSame (FSprite f) {
        if (CurrentFrame != f.CurrentFrame) {return false;}
        return true;
    }
}

[AddComponentMenu("Nemo 2D/Framed NSprite")]
public class FSprite : NSprite {
    public string[] framesGUID;
    public string[] framesPath;
    [HideInInspector]
    public Rect[] FrameRects = null;
    FClassDef _def = null;

    [SerializeField]
    private int _CurrentFrame = -1;
    [SerializeField]
    private bool _AutoResize = true;

    public int CurrentFrame {
        get { return _CurrentFrame; }
        set {
            SetFrame(value);
        }
    }

    public bool AutoResize {
        get { return _AutoResize; }
        set {
            _AutoResize = value;
            SetFrameSize();
        }
    }

    void Start () {
        UseManualCoord = true;
    }

    private void SetFrame (int index) {
        // The range is checked against framesGUID while the rect comes from FrameRects, so both
        // arrays need matching lengths; any other index stores -1 and shows the static texture.
        if(index >= 0 && index < framesGUID.Length) {
            _CurrentFrame = index;
            ManualCoord = FrameRects[index];
        }
        else {
            _CurrentFrame = -1;
            DisplayStaticTexture();
        }

        if(_AutoResize) {
            SetFrameSize();
        }
    }

    [ContextMenu("Current Frame Size")]
    private void SetFrameSize ()
    {
        // Pixel size is the UV rect width and height times the texture size.
        Size = new Vector2(_ManualCoord.width * TextureSize.x, _ManualCoord.height * TextureSize.y);
    }

    protected override void OnDrawGizmos() {
        if (!Application.isPlaying) {

            base.OnDrawGizmos();
            // The first call only takes the snapshot; later calls reapply the frame when the
            // serialized index differs from it.
            if(_def == null) {
                _def = new FClassDef();
                _def.makeSame(this);
            }
            else
            if(!_def.isSame(this)) 
            {
                SetFrame(_CurrentFrame);
                _def.makeSame(this);
            }
        }
    }

    protected override void _implUseManualCoord ()
    {
        _UseManualCoord = true;
        base._implUseManualCoord ();
    }

}
