/*
 * Renders a sprite with a rectangular hole through a HoleSpriteMesh. The NSpriteBase property
 * setters reach the _impl overrides here, and each one forwards its value to the mesh only when a
 * mesh exists. The mesh is built in Awake, or in OnEnable outside play mode, and OnDisable drops
 * it in edit mode so the next enable builds a fresh one. GizmoHoleSprite caches the hole center
 * and size, so OnDrawGizmos pushes every property to the mesh again only when one of those two
 * values changes. _calcFinalCoord picks the rect the mesh shows, either the manual or the static
 * coord.
 */
using UnityEngine;
using System.Runtime.InteropServices;


// ====================================================================
/*** 
 * A class for keeping "Gizmo drawer" sane. In order to not to heavy refresh/regenerate mesh.
 ***/

public class GizmoHoleSprite {
    private Vector2 HoleSize;
    private Vector2 HoleCenter;

    /// <summary>
    /// Compares only hole center and size, so other property changes do not count as a difference
    /// here.
    /// </summary>
    public bool isSame (HSprite b) {
        if (b.HoleCenter != HoleCenter) {return false;}
        if (b.HoleSize != HoleSize) {return false;}

        return true;
    }

    public void makeSame (HSprite b) {
        HoleCenter = b.HoleCenter;
        HoleSize = b.HoleSize;
    }
}

// ====================================================================
/*** 
 * NSpriteBase inherited class for Holed Sprite. Not tested, but in theory it should works.
 ***/


[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
[AddComponentMenu("Nemo 2D/NSprite")]
public class HSprite : NSpriteBase {


    // ---------------------------	
    //
    // protected properties
    //
    
    /**
     * Special controllers
     */
    [SerializeField]
    protected HoleAnimator      _holeanimator = null;


    /**
     * References to internal system
     */
    private GizmoHoleSprite     _gizmoholesprite = null;
    protected HoleSpriteMesh          _meshref = null;
    protected MeshFilter        _meshfilter = null;

    /**
     * Exposed properties
     */
    [SerializeField]
    protected Vector2           _holeCenter = new Vector2(0, 0);
    [SerializeField]
    protected Vector2           _holeSize = new Vector2(10,10);

    // ============================================================
    //
    // public properties
    //
    
    /*** 
     * Exposed Properties to Inspector
     ***/
    public Vector2       HoleCenter {
        get { return _holeCenter; }
        // Pushes new vertices to the mesh at once; assigning a value does not go through
        // _implUpdateAnchor.
        set { _holeCenter = value; _implUpdateVertices(); }
    }

    public Vector2       HoleSize {
        get { return _holeSize; }
        set { _holeSize = value; _implUpdateVertices(); }
    }

    public HoleAnimator animator_Hole
    {
        get {
            if(_holeanimator == null) {
                // First access adds a HoleAnimator component and binds it to this sprite, so
                // reading the property can modify the GameObject.
                _holeanimator = gameObject.AddComponent(typeof(HoleAnimator)) as HoleAnimator;
                _holeanimator.TargetSprite = this;
            }

            return _holeanimator; 
        }
    }

    
    // ============================================================
    //
    // protected function 
    //

    protected virtual void Awake() {
        // Skips setup when a mesh already exists.
        if(null == _meshref) {
            _meshfilter = GetComponent(typeof(MeshFilter)) as MeshFilter;
            _meshref = new HoleSpriteMesh(true);
            
            // Runs before SetBodyParams so the mesh starts with the current manual or static rect.
            _calcFinalCoord();
            _meshref.SetMeshfilter(_meshfilter);
            _meshref.SetBodyParams(_size, HoleSize, HoleCenter, _Clockwise, _final_coord, _coord1, _color, _anchor);
        }
    }

    protected override void OnDrawGizmos() {
        base.OnDrawGizmos();

        // Gizmo-driven refresh happens only in the editor.
        if(!Application.isEditor)
            return;

        // if another testing objects is spawned
        if(_gizmoholesprite == null) {
            // The first draw seeds the cache from current values, so that call does not refresh.
            _gizmoholesprite = new GizmoHoleSprite();
            _gizmoholesprite.makeSame(this);
        }

        if(!_gizmoholesprite.isSame(this)) { // whenever the value is change, refresh everything
            // Re-sends every property to the mesh, then updates the cache so later draws skip
            // until the hole changes again.
            _implUpdateVertices();
            _implUpdateCoord1();
            _implUpdateCoord();
            _implUpdateVertexColor();
            _implUpdateVisibility();
            _implUpdateAnchor();
            _implUseManualCoord();
            _gizmoholesprite.makeSame(this);
        }
    }
    
    void OnEnable() {
        if(!Application.isPlaying) {
            if(_meshref == null) {
                _meshref = new HoleSpriteMesh(true);
                _meshref.SetMeshfilter(_meshfilter);
                _calcFinalCoord();
                _meshref.SetBodyParams(_size, HoleSize, HoleCenter, _Clockwise, _final_coord, _coord1, _color, _anchor);
            } else {
                // An existing mesh is rebuilt only when it reports that it needs recreation, and
                // then re-bound to the filter.
                if(_meshref.NeedRecreation()) {
                    _meshref.RecreateMesh();
                    _meshref.SetMeshfilter(_meshfilter);
                }
            }
        }
    }
			
    void OnDisable() {
        if(!Application.isPlaying) {
            // Dropping the reference in edit mode makes the next OnEnable build a new mesh with
            // the current parameters.
            _meshref = null;
        }
    }

    private void _calcFinalCoord () {
        if(_UseManualCoord) {
            // With manual coords on, ManualCoord wins; otherwise the static texture rect is shown.
            _final_coord = _ManualCoord;
        } else {
            _final_coord = _static_coord;
        }
    }

    // ============================================================
    //
    // public function 
    //
    [ContextMenu("Size Static Tex")]
    public void SetSizeAsStaticTexture () {
		
    }

    [ContextMenu("Add Sprtie Animator")] 
    void addAnimator() {
        if(_animator == null) {
            _animator = gameObject.AddComponent(typeof(Animator)) as Animator;
            _animator.TargetSprite = this;
        }
    }

    [ContextMenu("Size Manual UV")]
    public void SetSizeAsManualUV() {
        // Converts the UV rect fraction to pixels; a width of 0.25 on a 512-wide texture gives
        // 128.
        Size = new Vector2( ManualCoord.width * TextureSize.x, ManualCoord.height * TextureSize.y);
    }

    [ContextMenu("Static Tex Coord")]
    public void SetManualCoordAsStaticTexture () {
        ManualCoord = _static_coord;
    }

    [ContextMenu("Static Tex Coord1")]
    public void SetCoord1AsStaticTexture () {
        Coord1 = _static_coord;
    }

    public void DisplayStaticTexture() {
        // In manual mode this goes through the ManualCoord setter; otherwise _implUpdateCoord
        // recomputes _final_coord, which resolves to the static rect again.
        if(UseManualCoord) {
            SetManualCoordAsStaticTexture();
        }
        else {
            _final_coord = _static_coord;
            _implUpdateCoord();
        }
    }

    protected override void _implUpdateVertices() {
        if(_meshref != null) {
            _meshref.SetVertices(_size, HoleSize, HoleCenter, _Clockwise);
        }
    }

    protected override void _implUpdateVisibility() {
        renderer.enabled = _visible;
    }

    protected override void _implUpdateCoord1() {
        if(null != _meshref) {
            _meshref.SetCoord1(_coord1);
        }
    }
	
    protected override void _implUpdateCoord() {
        _calcFinalCoord();

        if(null != _meshref) {
            _meshref.SetCoord(_final_coord);
        }
    }

    protected override void _implUpdateVertexColor() {
        if(_meshref != null) {
            _meshref.SetVertexColor(_color);
        }
    }

    protected override void _implUpdateAnchor() {
        if(null != _meshref) {
            // The anchor is passed as an int, and the mesh repositions vertices using size and
            // hole values.
            _meshref.SetAnchor((int)_anchor, _size, HoleSize, HoleCenter, _Clockwise);
        }
    }

    protected override void _implUseManualCoord() {
        // Same recompute-and-push as _implUpdateCoord, so toggling manual mode switches the
        // displayed rect.
        _calcFinalCoord();

        if(null != _meshref) {
            _meshref.SetCoord(_final_coord);
        }
    }

    protected override void _implUpdateStaticCoord() {
        _calcFinalCoord();

        if(null != _meshref) {
            _meshref.SetCoord(_final_coord);
        }
    }
}
