/*
 * Builds a one-quad sprite mesh of four vertices and two triangles (0-1-2 and 2-3-0). Vertices,
 * both UV sets and colours are kept in arrays, and each setter first writes its array. When the
 * instance was made with a mesh, the setter then pushes that array to the Unity Mesh. Because the
 * arrays hold everything, RecreateMesh can rebuild a destroyed mesh once NeedRecreation reports
 * it. SetBodyParams sets the anchor and vertices, both UV rects and the colour in one call.
 */
using System;
using UnityEngine;



public class SpriteMesh
{
	UnityEngine.Vector2 			_anchor;
	UnityEngine.Vector2[]			_uv; 	//Coordinates for sprite atlas
	UnityEngine.Vector2[]			_uv1;	//Coordinates for sprite atlas
	UnityEngine.Vector3[]			_vertices; //4 Vertices required!
	UnityEngine.Color[] 			_colors;
	UnityEngine.Mesh    			_mesh;
	
	int					_z;
			
	bool				_got_mesh;


	public SpriteMesh(bool create_mesh)
	{
		_vertices 	= new UnityEngine.Vector3[]{UnityEngine.Vector3.zero,UnityEngine.Vector3.zero,
		UnityEngine.Vector3.zero,UnityEngine.Vector3.zero};
		
		// Without a mesh, the setters only fill the arrays and never touch _mesh.
		_got_mesh 	= create_mesh;
		if(create_mesh)
		{
			_mesh 				= new UnityEngine.Mesh();
			_mesh.vertices 		= _vertices;
			_mesh.triangles 	= new int[]{0,1,2,2,3,0};
		}
		
		_colors 	= new UnityEngine.Color[4];
		_uv			= new UnityEngine.Vector2[4];
		_uv1		= new UnityEngine.Vector2[4];
		_anchor 	= UnityEngine.Vector2.zero;
		_z			= 0;
	}
	
	public void SetMeshfilter(UnityEngine.MeshFilter m)
	{
		if(UnityEngine.Application.isEditor)
		{
			// In the editor, the filter's previous shared mesh is destroyed (assets allowed)
			// before this quad's mesh replaces it.
			if(m.sharedMesh != null ) 
				UnityEngine.Object.DestroyImmediate(m.sharedMesh, true);
		}
		
		m.sharedMesh = _mesh;
		m.mesh 		= m.sharedMesh;
	}
	
	public bool NeedRecreation()
	{
		// True only for an instance built with a mesh whose Mesh has since been destroyed, since
		// Unity's null comparison treats destroyed objects as null.
		return (_got_mesh) && (_mesh == null);
	}
	
	public void RecreateMesh()
	{
		_mesh				= new UnityEngine.Mesh();
		_mesh.vertices 		= _vertices;
		_mesh.colors 		= _colors;
		_mesh.uv			= _uv;
		_mesh.uv1			= _uv1;
		_mesh.triangles 	= new int[]{0,1,2,2,3,0};
	}
	
	public void SetCoord(UnityEngine.Rect coord)
	{
		SetQuadCoord(_uv, coord);
		if(_got_mesh)
			_mesh.uv = _uv;
	}
	
	public void SetCoord1(UnityEngine.Rect coord)
	{
		SetQuadCoord(_uv1, coord);
		if(_got_mesh)
			_mesh.uv1 = _uv1;
	}
	
	static void SetQuadCoord(UnityEngine.Vector2[] uv, UnityEngine.Rect coord)
	{
		// Corners run bottom-left, top-left, top-right, bottom-right; rect (0.25, 0.5, 0.25, 0.5)
		// gives (0.25,0.5), (0.25,1), (0.5,1), (0.5,0.5).
		uv[0].x = coord.x;
		uv[0].y = coord.y;
		
		uv[1].x = uv[0].x;
		uv[1].y = uv[0].y+coord.height;
		
		uv[2].x = uv[1].x+coord.width;
		uv[2].y = uv[1].y;

		uv[3].x = uv[2].x;
		uv[3].y = uv[0].y;
	}
	
	public void SetAnchor(int anchor,UnityEngine.Vector2 size,bool clockwise)
	{
		// The remainder mod 3 picks the x offset and the tens range picks the y offset; anchor 22
		// gives x -0.5, y -0.5, centring the quad on the origin.
		if(anchor % 3 == 0) _anchor.x = 0;
		else if(anchor % 3 == 1) _anchor.x = -0.5f;
		else _anchor.x = -1;
		
		if(anchor < 20) _anchor.y = -1;
		else if (anchor < 30) _anchor.y = -0.5f;
		else _anchor.y = 0;
		SetVertices(size,clockwise);
	}
	
	//the custom pivot is the point of the sprite (0-1 of its size, from the bottom left) that stands at the origin
	public void SetAnchor(UnityEngine.Vector2 customPivot,UnityEngine.Vector2 size,bool clockwise)
	{
		_anchor = -customPivot;
		SetVertices(size,clockwise);
	}
	
	public void SetVertices(UnityEngine.Vector2 size,bool clockwise)
	{
		// Clockwise fills indices 0..3 as bottom-left, top-left, top-right, bottom-right;
		// otherwise the same corners go into 3..0, reversing the winding.
		int first = clockwise ? 0 : 3, dir = clockwise ? 1 : -1;
		
		// Size (100, 50) with anchor (-0.5, -0.5) gives corners (-50,-25), (-50,25), (50,25),
		// (50,-25).
		_vertices[first].x = _anchor.x*size.x;
		_vertices[first].y = _anchor.y*size.y;
		
		_vertices[first+dir].x = _vertices[first].x;
		_vertices[first+dir].y = _vertices[first].y + size.y;
		
		_vertices[first+2*dir].x = _vertices[first+dir].x + size.x;
		_vertices[first+2*dir].y = _vertices[first+dir].y;
		
		_vertices[first+3*dir].x = _vertices[first+2*dir].x;
		_vertices[first+3*dir].y = _vertices[first].y;
		
		_vertices[0].z = _vertices[1].z = _vertices[2].z = _vertices[3].z = _z;
		
		if(_got_mesh)
		{
			_mesh.vertices 		= _vertices;
			// Bounds must follow the new vertices, or culling keeps using the old extent.
			_mesh.RecalculateBounds();
		}
	}

	public void SetVertexColor(UnityEngine.Color c)
	{
		_colors[0] = _colors[1] = _colors[2] = _colors[3] = c;
		if(_got_mesh)
			_mesh.colors 		= _colors;
	}
	
	public void SetBodyParams(UnityEngine.Vector2 size,bool clockwise,UnityEngine.Rect uv,UnityEngine.Rect uv1,UnityEngine.Color c,AnchorPoint a,UnityEngine.Vector2 customPivot)
	{
		if(a == AnchorPoint.CustomPivot)
			SetAnchor(customPivot,size,clockwise);
		else
			SetAnchor((int)a,size,clockwise);
		SetCoord(uv);
		SetCoord1(uv1);

		SetVertexColor(c);
	}
}
