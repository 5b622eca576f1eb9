using UnityEngine;

/// <summary>
/// An abstract based class for frame animation prototype.
/// Matched with NSprite.cs base class
/// </summary>
public abstract class AnimBase : NSprite {

    public delegate void HandlerAnimationEnded(AnimBase anim);
    public delegate void HandlerAnimationLooped(AnimBase anim);
    public delegate void HandlerAnimationStarted(AnimBase anim);

    public event HandlerAnimationEnded OnAnimationEnded;
    public event HandlerAnimationLooped OnAnimationLooped;
    public event HandlerAnimationStarted OnAnimationStarted;

    /// <summary>
    /// To automatic start an animation on start, set this flag to true.
    /// </summary>
    public bool PlayOnStart = false;
    /// <summary>
    /// See property "PlayOnStart". To play the first animation, set to 0. Or any other set.
    /// </summary>
    public int AutoPlaySet = 0;

    protected AnimDef _current = null;
    protected int _current_set = -1;
    protected int _play_count = 0;
    protected int _play_dir;
    protected int _current_frame = 0;
    protected float _flow = 0f;
    protected float _time_scale = 0f;
    protected float _step = 0f;
    protected bool _playing = false;

    public int CurrentSet {
        get {
            return _current_set;
        }
        set {
            PrepareForSet(value);
        }
    }

    public int CurrentFrame {
        get {
            return _current_frame;
        }
        set {
            _current_frame = value;
            SetFrame(value);
        }
    }

    void Start() {
        UseManualCoord = true;
        if(PlayOnStart && Application.isPlaying) {
            PlayAnim(AutoPlaySet);
        } else {
            PrepareForSet( Mathf.Max(0, _current_set) );
        }
    }
			
    void Update() {

        if(_playing) {
            // increase flow
            _flow += Time.deltaTime * _time_scale * _play_dir;
			
            // check if out of bound
            if( (_flow >= 1.0f) || (_flow <= 0.0f && _play_dir == -1) ) {
				
                // force flow to be 0 or 1
                _flow = (_play_dir == 1) ? 1 : 0;
                SetFlowFrame();

                // increase play count
                ++_play_count;

                // check if play count is full
                if(_play_count == _current.PlayCount) {
                    DoEndAction();
                    _playing = false;
                    notifyAnimationEnded();
                }
                else  {
                    // if pingpong, reverse the flow dir
                    if(_current.PingPong) {
                        _play_dir *= -1;
                    }
                    else {
                        // if not pingpong, just reset to 0
                        _flow = 0f;
                    }

                    notifyAnimationLooped();
                }

            } else { // when flow is still valid, calculate and do animation
                SetFlowFrame();
            }
        }
    }

    /// <summary>
    /// Notify a listener in anim systemEvent "AnimationEnded"
    /// </summary>
    protected void notifyAnimationEnded ()
    {
        if (OnAnimationEnded != null) {
            OnAnimationEnded(this);
        }
    }

    /// <summary>
    /// Notify a listener in anim systemEvent "AnimationStarted"
    /// </summary>
    protected void notifyAnimationStarted ()
    {
        if (OnAnimationStarted != null) {
            OnAnimationStarted(this);
        }
    }

    /// <summary>
    /// Notify a listener in anim systemEvent "OnAnimationLooped"
    /// </summary>
    protected void notifyAnimationLooped ()
    {
        if (OnAnimationLooped != null) {
            OnAnimationLooped(this);
        }
    }

    /// <summary>
    /// Main method to call in order to start an animation block (set)
    /// </summary>
    /// <param name="index">Frame/Clip animation set</param>
    public void PlayAnim(int index) {

        // only change if the index is different
        if(index != _current_set) {
            if (!PrepareForSet(index))
                return;
        }

        _playing = true;
        _flow = 0f;
        _play_count = 0;
        _play_dir = 1;

        notifyAnimationStarted();
    }

    public bool isAnimPlaying() {
        return _playing;
    }

    public void StopAnim() {
        _playing = false;
    }

    // resume animation from a stop state
    public void ResumeAnim() {
        _playing = true;
    }

    protected abstract void SetFlowFrame();
    protected abstract void SetFrame(int index);
    protected abstract bool PrepareForSet(int index);
    protected abstract void DoEndAction();

    #region override _implUpdate
    protected override void _implUseManualCoord() {
        _UseManualCoord = true;
        base._implUseManualCoord();
    }
    protected override void _implUpdateStaticCoord() {
        ManualCoord = _static_coord;
        base._implUpdateStaticCoord();
    }
    #endregion
}
