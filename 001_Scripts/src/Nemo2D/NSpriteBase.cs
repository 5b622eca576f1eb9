/*
 * Holds the serialized state shared by the sprite components. Each property setter stores its
 * field and then calls a virtual _impl hook, which is empty here and left for a derived class to
 * fill. GizmoSprite keeps a snapshot of the inspector-editable values, and OnDrawGizmos compares
 * against it so that edits made in the editor re-run every hook once. The animator property adds
 * an Animator on first use and points it at this sprite.
 */
using UnityEngine;

/// <summary>
/// Snapshot of the sprite values last seen by OnDrawGizmos. isSame and makeSame cover the same nine
/// values, so changes outside them, such as StaticCoord or the texture size, never trigger a
/// refresh.
/// </summary>
public class GizmoSprite
{
		
	bool						Visible 	= false;
	bool						UseManual	= false;	
	bool						Clockwise;
	AnchorPoint					Anchor;
	UnityEngine.Rect			ManualCoord;
	UnityEngine.Rect			Coord1;
	UnityEngine.Vector2			Size;
	UnityEngine.Vector2			Pivot;
	UnityEngine.Color			VertexColor;
	
	public bool isSame(NSpriteBase b)
	{
		if(b.UseManualCoord != UseManual) return false;
		if(b.Visible != Visible) return false;
		if(b.Clockwise != Clockwise) return false;			
		if(b.Anchor != Anchor) return false;
		if(b.Size != Size) return false;
		if(b.VertexColor != VertexColor) return false;
		if(b.Coord1 != Coord1) return false;
		if(b.ManualCoord != ManualCoord) return false;
		if(b.CustomPivot != Pivot) return false;
		
		return true;
	}
	
	public void makeSame(NSpriteBase b)
	{
		UseManual 		= b.UseManualCoord;
		Visible 		= b.Visible;
		Clockwise 		= b.Clockwise;	
		Anchor 			= b.Anchor;
		Size 			= b.Size;
		Coord1 			= b.Coord1;
		ManualCoord 	= b.ManualCoord;
		VertexColor 	= b.VertexColor;
		Pivot			= b.CustomPivot;
	}
}

public class NSpriteBase : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField] protected bool						_visible		= true;
	[UnityEngine.SerializeField] protected bool						_Clockwise		= true;
	
	[UnityEngine.SerializeField] protected AnchorPoint				_anchor		=	AnchorPoint.MiddleCenter;
	[UnityEngine.SerializeField] protected UnityEngine.Vector2		_size			= new UnityEngine.Vector2(60,60);
	
	
	[UnityEngine.SerializeField] protected	bool					_UseManualCoord		= false;
	[UnityEngine.SerializeField] protected	UnityEngine.Vector2		_customPivot;
	[UnityEngine.SerializeField] protected	UnityEngine.Rect		_ManualCoord;
	[UnityEngine.SerializeField] protected	UnityEngine.Rect		_coord1;
	
	[UnityEngine.SerializeField] protected UnityEngine.Vector2		_texSize;

	[UnityEngine.HideInInspector, UnityEngine.SerializeField]	protected	Animator		_animator;
	/// <summary>
	/// Serialized but hidden; going through the StaticCoord property is what also calls its hook.
	/// </summary>
	[UnityEngine.HideInInspector,UnityEngine.SerializeField]	public		UnityEngine.Rect	_static_coord;
	[UnityEngine.HideInInspector]	public	UnityEngine.Vector2		TextureSize;

	
	[UnityEngine.SerializeField] protected UnityEngine.Color 			_color = UnityEngine.Color.white;
	public string textureGUID;
	public string texturePath;
	
	protected UnityEngine.Rect			_final_coord;
	private GizmoSprite					_gizmosprite;
	
	

	public bool Visible
	{
		set
		{
			_visible = value;
			_implUpdateVisibility();
		}
		get
		{
			return _visible;
		}
	}
	
	public bool UseManualCoord
	{
		set
		{
			_UseManualCoord = value;
			_implUpdateCoord();
		}
		get
		{
			return _UseManualCoord;
		}
	}
	
	
	public bool Clockwise
	{
		set
		{
			_Clockwise = value;
			_implUpdateVertices();
		}
		get
		{
			return _Clockwise;
		}
	}
	
	public AnchorPoint Anchor
	{
		set
		{
			_anchor = value;
			_implUpdateAnchor();
		}
		get
		{
			return _anchor;
		}
	}
	
	/// <summary>
	/// Size, Width and Height all go through _implUpdateVertices, so Animator's scale channel
	/// triggers a vertex update on every frame it runs.
	/// </summary>
	public UnityEngine.Vector2 Size
	{
		set
		{
			_size = value;
			_implUpdateVertices();
		}
		get
		{
			return _size;
		}
	}
	
	public UnityEngine.Rect ManualCoord
	{
		set
		{
			_ManualCoord = value;
			_implUpdateCoord();
		}
		get
		{
			return _ManualCoord;
		}
	}
	
	public UnityEngine.Rect Coord1
	{
		set
		{
			_coord1 = value;
			_implUpdateCoord1();
		}
		get
		{
			return _coord1;
		}
	}
	
	public UnityEngine.Color VertexColor
	{
		set
		{
			_color = value;
			_implUpdateVertexColor();
		}
		get
		{
			return _color;
		}
	}
	
	public UnityEngine.Rect StaticCoord
	{
		set
		{
			_static_coord = value;
			_implUpdateStaticCoord();
		}
		get
		{
			return _static_coord;
		}
	}
	
	/// <summary>
	/// The pivot shares the anchor hook, so changing either one re-runs _implUpdateAnchor.
	/// </summary>
	public UnityEngine.Vector2 CustomPivot
	{
		set
		{
			_customPivot = value;
			_implUpdateAnchor();
		}
		get
		{
			return _customPivot;
		}
	}
	
	/// <summary>
	/// Unity runs the new Animator's Awake inside AddComponent, which disables it because nothing
	/// plays, before TargetSprite is set here. Unity's == also treats a destroyed component as
	/// null, so a removed animator is replaced on the next access.
	/// </summary>
	public Animator animator
	{
		get
		{
			if(_animator == null)
			{
				_animator = gameObject.AddComponent(typeof(Animator)) as Animator;
				_animator.TargetSprite = this;
			}
			return _animator;
		}
	}
	
	public float Width
	{
		get
		{
			return _size.x;
		}
		set
		{
			_size.x = value;
			_implUpdateVertices();
		}
	}
	
	public float Height
	{
		get
		{
			return _size.y;
		}
		set
		{
			_size.y = value;
			_implUpdateVertices();
		}
	}
	


	protected	virtual void _implUpdateCoord(){}
	protected	virtual void _implUpdateVisibility(){}
	protected	virtual void _implUpdateCoord1(){}
	protected	virtual void _implUpdateVertices(){}
	protected	virtual void _implUpdateVertexColor(){}
	protected	virtual void _implUpdateAnchor(){}
	protected	virtual void _implUseManualCoord(){}
	protected	virtual void _implUpdateStaticCoord(){}
	
	
	/// <summary>
	/// The first call only records the snapshot, so no hooks run until a value differs from it.
	/// </summary>
	protected virtual void OnDrawGizmos()  {
		if(!UnityEngine.Application.isEditor)
			return;
		
		//This is slightly absurd, but usually HSprite/NSpriteQuad instances get deselected when you're adapting the game since the sprite has to be changed accoudingly.
		//The suitable solution would be probably to write a gizmo for the whole selection but this requires additional CPU cycles at a time when no application is running.
		//So this is most likely going to be the best solution which can be implemented to be run on a variety of platforms.
		if(_gizmosprite == null)
		{
			 _gizmosprite = new GizmoSprite();
			_gizmosprite.makeSame(this);
		}
		
		// The hooks run in a fixed order, vertices first and manual-coordinate mode last. The
		// snapshot is then refreshed, so later draws do nothing until another edit is made.
		if(!_gizmosprite.isSame(this))
		{
			_implUpdateVertices();
			_implUpdateCoord1();
			_implUpdateCoord();
			_implUpdateVertexColor();
			_implUpdateVisibility();
			_implUpdateAnchor();
			_implUseManualCoord();
			
			
			_gizmosprite.makeSame(this);
		}
		
		
	}	
	
	
	/// <summary>
	/// Changes alpha only and leaves r, g and b as they are; Animator's fade channel calls this
	/// every frame.
	/// </summary>
	public void SetAlpha(float a)
	{
		_color.a = a;
		_implUpdateVertexColor();
	}
	
	
	/// <summary>
	/// Copies all four components, so unlike SetAlpha it also replaces alpha.
	/// </summary>
	public void SetColor(UnityEngine.Color c)
	{
		_color.r = c.r;
		_color.g = c.g;
		_color.b = c.b;
		_color.a = c.a;
		_implUpdateVertexColor();
	}
	
	public UnityEngine.Color GetColor()
	{
		return _color;
	}

	/// <summary>
	/// A context-menu entry that re-runs the colour hook without changing _color.
	/// </summary>
	[UnityEngine.ContextMenu("Color effect")]
	public void coloreffect()
	{
		_implUpdateVertexColor();
	}
		
			

}
