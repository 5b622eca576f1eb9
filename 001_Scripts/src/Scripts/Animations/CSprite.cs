/*
 * Plays clip animations cut from a regular grid of cells on the sprite's texture, writing each
 * frame's UV rect into ManualCoord or, with DoCoord1, into Coord1. PrepareForSet precomputes one
 * clip's rects and playback speed; AnimBase's Update then calls SetFlowFrame as flow advances and
 * DoEndAction when the play count is reached.
 */
using UnityEngine;


// ====================================================================
/*** 
 * Animated NSprite implementation
 ***/


[AddComponentMenu("Nemo 2D/Cliped NSprite")]
public class CSprite : AnimBase {

    // ---------------------------	
    //
    // public properties
    //
    
    /** 
    * Clips based animation data, animations will be at single texture,
    *  with calculated frames width and height.
    */
    public AnimClip[]       Clips = null;
    // ---------------------------	
    //
    // private properties
    //
    
    /**
     * Class definition per each animation frameset
     */
    private AnimClip        _clip = null;
	
    /**
     * Frames cache used in animation playback.
     */
    private Rect[]  _frames = null;


    // ============================================================
    //
    // protected functions
    // 

    protected override bool PrepareForSet(int index) {
        // Invalid indices leave the current clip untouched and return false, which makes PlayAnim
        // stop before playing.
        if(index < 0 || Clips.Length == 0 || index >= Clips.Length) return false;

        _clip = Clips[index];
        _current_set = index;
        _current = _clip;

        // Equals FPS / Frames, so one pass of flow from 0 to 1 lasts Frames / FPS seconds: 8
        // frames at 16 FPS give a scale of 2 and 0.5 s.
        _time_scale = 1.0f / ( ( 1.0f * _clip.Frames) / (1.0f * _clip.FPS) );
        _frames = new Rect[_clip.Frames];
		
        int cur = 0;

        // Rows run from the highest down so frame 0 sits in the top row in UV space, where y grows
        // upward; counting stops at Frames, so the last row may be partly used.
        for( int j = _clip.Rows-1; j >= 0; --j ) {
            for( int i = 0; i < _clip.Columns && cur < _clip.Frames; ++i, ++cur) {
                _frames[cur].x = ( _clip.x + i * _clip.CellWidth ) / TextureSize.x;
                _frames[cur].y = ( _clip.y + j * _clip.CellHeight ) / TextureSize.y;

                _frames[cur].width 	= _clip.CellWidth / TextureSize.x;
                _frames[cur].height = _clip.CellHeight / TextureSize.y;

                // Cell offsets are relative to the static texture rect's origin.
                _frames[cur].x += _static_coord.x;
                _frames[cur].y += _static_coord.y;
            }
        }
		
        SetFrame(_clip.DefaultFrame);
        return true;
    }

    protected override void DoEndAction() {
        switch(_clip.EndAction) {
            case AnimationEndAct.DefaultFrame:
                SetFrame(_clip.DefaultFrame);
                break;
            case AnimationEndAct.Destroy:
                Destroy(gameObject);
                break;
            case AnimationEndAct.Disable:
                gameObject.active = false;
                break;
            case AnimationEndAct.DisableResc:
                gameObject.SetActiveRecursively(false);
                break;
            case AnimationEndAct.FirstFrame:
                SetFrame(0);
                break;
            case AnimationEndAct.LastFrame:
                SetFrame(_clip.Frames-1);
                break;
            case AnimationEndAct.StaticTexture:
                if(!_clip.DoCoord1) {
                    ManualCoord = _static_coord;
                } else {
                    Coord1 = _static_coord;
                }
                break;
        }
    }

    protected override void SetFlowFrame() {
       // Eased flow is scaled to 0..Frames-1, rounded, shifted by DefaultFrame and wrapped: 8
       // frames, DefaultFrame 2 and linear flow 0.5 give 3.5+0.5, so 4, then 6.
       SetFrame( ((int)( (AnimHelper.getEaseFlow(_flow, _clip.PlayEase) ) * (_clip.Frames-1) + 0.5f ) + _clip.DefaultFrame) % _clip.Frames );
    }


    protected override void SetFrame(int index) {
        if(!_clip.DoCoord1) {
            ManualCoord = _frames[index];
        } else {
            Coord1 = _frames[index];
        }
    }


}
