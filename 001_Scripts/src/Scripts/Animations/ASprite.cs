/*
 * Plays frame animations by writing one texture rect per frame into the sprite, chosen from a
 * mixed array of AnimFrame sets. AnimBase advances a 0..1 flow value in Update and calls back into
 * PrepareForSet, SetFlowFrame, SetFrame and DoEndAction here. PrepareForSet must succeed before
 * the others run, since it stores the active set in _frame, which they all read. _current_set and
 * _current are shared with AnimBase, which uses them for set changes and play counts.
 */
using UnityEngine;


// ====================================================================
/*** 
 * Animated NSprite implementation.
 * Animations here will be combination of instance of type "NSprite" and "AnimFrame"
 ***/


[AddComponentMenu("Nemo 2D/Animated NSprite")]
public class ASprite : AnimBase {

    // ---------------------------	
    //
    // public properties
    //
    
    /** 
    * Frame based animation data, it's all in one.	
    * The animations will be a mixed array of both single frame and multiple frame animations.
    */
    public AnimFrame[] Animations = null;



    // ---------------------------	
    //
    // private properties
    //
    
    /**
     * Class definition per each animation frameset
     */
    private AnimFrame _frame = null;


    // ============================================================
    //
    // public function
    // 
    
    public int CurrentSetFrames { 
        get { 
            // Valid only after a set is prepared; CurrentSet starts at -1.
            return Animations[CurrentSet].FrameRect.Length; 
        }
    }


    // ============================================================
    //
    // protected functions
    // 

    protected override bool PrepareForSet(int index) {
        // Leaves all state untouched and returns false on a null or empty array or an out-of-range
        // index, so PlayAnim stops without playing.
        if(Animations == null || index < 0 || Animations.Length == 0 || index >= Animations.Length) return false;

        _frame = Animations[index];
        _current_set = index;
        _current = _frame;

        // Flow runs 0 to 1 over one pass, so the scale is FPS divided by frame count; 10 frames at
        // 20 FPS gives 2, one pass in 0.5 seconds.
        _time_scale = 1.0f / ((1.0f * _frame.framesGUID.Length) / (1.0f * _frame.FPS));

        SetFrame(_frame.DefaultFrame);
        return true;
    }


    protected override void DoEndAction() {
        switch(_frame.EndAction) {
            case AnimationEndAct.DefaultFrame:
                SetFrame(_frame.DefaultFrame);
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
                SetFrame(_frame.framesGUID.Length-1);
                break;
            case AnimationEndAct.StaticTexture:
                if(!_frame.DoCoord1) {
                    ManualCoord = _static_coord;
                } else {
                    Coord1 = _static_coord;
                }
                break;
        }
    }


    protected override void SetFlowFrame() {
       // Eased flow times (n-1) is rounded by adding 0.5 and truncating, offset by DefaultFrame,
       // then wrapped modulo n. With n=5, DefaultFrame 2 and linear flow 0.5: 2.5 truncates to 2,
       // plus 2 gives 4; flow 1 gives 4+2=6, wrapping to 1.
       SetFrame( ((int)( (AnimHelper.getEaseFlow(_flow, _frame.PlayEase) ) * (_frame.framesGUID.Length-1) + 0.5f ) + _frame.DefaultFrame) % _frame.framesGUID.Length );
    }


    protected override void SetFrame(int index) {
        if(!_frame.DoCoord1) {
            ManualCoord = _frame.FrameRect[index];
        } else {
            Coord1 = _frame.FrameRect[index];
        }
    }
}
