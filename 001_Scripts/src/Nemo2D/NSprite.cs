/*
 * Draws one textured quad through a SpriteMesh helper and keeps that mesh in step with the sprite
 * settings. Awake, or OnEnable in the editor, builds the SpriteMesh, binds it to the MeshFilter
 * and pushes size, winding, UV rect, second UV rect, color and anchor in one call. After that,
 * each _implUpdate override forwards only the changed value, and does nothing while no mesh
 * exists. The UV rect drawn is _final_coord, picked by _calcFinalCoord.
 */
using UnityEngine;


// ====================================================================
/*** 
 * A core class inherit by all other Nemo custom anchored sprite class.
 * Including only codes which needed to generate a single geometry sprite object.
 ***/


[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
[AddComponentMenu("Nemo 2D/NSprite")]
public class NSprite : NSpriteBase {


    // ---------------------------	
    //
    // protected properties
    //
    

    /**
     * References to internal system
     */
    protected SpriteMesh         _meshref = null;
    protected MeshFilter    _meshfilter = null;

    // ============================================================
    //
    // protected function 
    //

    protected virtual void Awake() {
        // Builds the mesh only once; _final_coord is computed before SetBodyParams so the first
        // upload already uses the chosen UV rect.
        if(null == _meshref) {
            _meshfilter = GetComponent(typeof(MeshFilter)) as MeshFilter;
            _meshref = new SpriteMesh(true);
            
            _calcFinalCoord();
            _meshref.SetMeshfilter(_meshfilter);
            _meshref.SetBodyParams(_size, _Clockwise, _final_coord, _coord1, _color, _anchor, _customPivot);
        }
    }

    void OnEnable() {
        // In edit mode, a mesh dropped by OnDisable is rebuilt here, and a surviving mesh that
        // reports NeedRecreation is recreated and rebound to the MeshFilter.
        if(!Application.isPlaying) {
            if(_meshref == null) {
                _meshref = new SpriteMesh(true);
                _meshref.SetMeshfilter(_meshfilter);
                _calcFinalCoord();
                _meshref.SetBodyParams(_size, _Clockwise, _final_coord, _coord1, _color, _anchor, _customPivot);
            } else {
                if(_meshref.NeedRecreation()) {
                    _meshref.RecreateMesh();
                    _meshref.SetMeshfilter(_meshfilter);
                }
            }
        }
    }

    void OnDisable() {
        if(!Application.isPlaying) {
            // Clearing the reference makes the next editor OnEnable rebuild the mesh from current
            // settings.
            _meshref = null;
        }
    }

    private void _calcFinalCoord () {
        // Manual rect wins when UseManualCoord is on; otherwise the static texture rect is drawn.
        if(_UseManualCoord) {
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
            // Adds an Animator only when none is referenced, then points it at this sprite.
            _animator = gameObject.AddComponent(typeof(Animator)) as Animator;
            _animator.TargetSprite = this;
        }
    }

    [ContextMenu("Size Manual UV")]
    public void SetSizeAsManualUV() {
        // Converts the UV rect back to pixels: a 0.25 by 0.5 rect on a 512 by 256 texture gives
        // Size 128 by 128.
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
        // In manual mode the static rect is copied into ManualCoord; otherwise it becomes
        // _final_coord and is uploaded through _implUpdateCoord.
        if(UseManualCoord) {
            SetManualCoordAsStaticTexture();
        }
        else {
            _final_coord = _static_coord;
            _implUpdateCoord();
        }
    }

    protected override void _implUpdateVertices() {
        if(null != _meshref) {
            // Predefined anchors are passed as their enum index, while CustomPivot passes the
            // pivot value itself.
            if( _anchor != AnchorPoint.CustomPivot) {
                _meshref.SetAnchor((int)_anchor, _size, Clockwise);
            } else {
                _meshref.SetAnchor(CustomPivot, _size, Clockwise);
            }
        }
    }

    protected override void _implUpdateVisibility() {
        renderer.enabled = _visible;
    }

    protected override void _implUpdateCoord1 () {
        if(null != _meshref) {
            _meshref.SetCoord1(_coord1);
        }
    }
	
    protected override void _implUpdateCoord() {
        // Recomputed before upload so a coord change made while manual mode is off still shows the
        // static rect.
        _calcFinalCoord();

        if(null != _meshref) {
            _meshref.SetCoord(_final_coord);
        }
    }

    protected override void _implUpdateVertexColor() {
        if(null != _meshref) {
            _meshref.SetVertexColor(_color);
        }
    }

    protected override void _implUpdateAnchor() {
        if(null != _meshref) {
            if( _anchor != AnchorPoint.CustomPivot) {
                _meshref.SetAnchor((int)_anchor, _size, _Clockwise);
            } else {
                _meshref.SetAnchor(CustomPivot, _size, _Clockwise);
            }
        }
    }

    protected override void _implUseManualCoord () {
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
