/*
 * Builds an eight-vertex mesh for a sprite with a rectangular hole: vertices 0 to 3 are the outer
 * corners, 4 to 7 the hole corners, and eight triangles fill the four strips between them. The
 * vertex, colour and uv arrays are kept alongside the Mesh. Each setter writes the arrays first
 * and pushes them to the mesh only if one was created, so RecreateMesh can rebuild a lost mesh
 * from them. SetBodyParams applies anchor and vertices, both uv sets and colour in one call.
 */
using System;
using UnityEngine;



public class HoleSpriteMesh
{
	UnityEngine.Vector2 			_anchor;
	UnityEngine.Vector2				_size;
	UnityEngine.Vector2[]			_uv; 	//Coordinates for sprite atlas
	UnityEngine.Vector2[]			_uv1;	//Coordinates for sprite atlas
	UnityEngine.Vector3[]			_vertices; //8 Vertices required!
	UnityEngine.Color[] 			_colors;
	UnityEngine.Mesh    			_mesh;
	
	int					_z;
			
	bool				_got_mesh;


	public HoleSpriteMesh(bool create_mesh)
	{
		init(create_mesh);
	}
	
	void init(bool create_mesh)
	{
		_vertices 	= new UnityEngine.Vector3[]{UnityEngine.Vector3.zero,UnityEngine.Vector3.zero,
		UnityEngine.Vector3.zero,UnityEngine.Vector3.zero,
		UnityEngine.Vector3.zero,UnityEngine.Vector3.zero,
		UnityEngine.Vector3.zero,UnityEngine.Vector3.zero,
		};
		
		//This sheouldn't ever change apart from the draw order
		//First 4 for the sprite second for the hole, this version expects clockwise atm!
			
		if(create_mesh)
		{
			_got_mesh 			= true;
			
			_mesh 				= new UnityEngine.Mesh();
			// Vertices must be assigned before triangles, because Unity checks triangle indices
			// against the current vertex count.
			_mesh.vertices 		= _vertices;
			// In the clockwise layout, the pairs cover the bottom (0,3,4,7), right (2,3,6,7), top
			// (1,2,5,6) and left (0,1,4,5) strips.
			_mesh.triangles 	= new int[]{	0,4,3,
												3,4,7,
												7,2,3,
												7,6,2,
												2,6,1,
												1,6,5,
												5,0,1,
												0,5,4
												};
		
		} else
		{
			_got_mesh 			= false;
		}
		
		_colors = new UnityEngine.Color[8];
		
		_uv		= new UnityEngine.Vector2[8];
		_uv1		= new UnityEngine.Vector2[8];
		_anchor 	= UnityEngine.Vector3.zero;
		_z		= 0;
	}
		
	
	/// <summary>
	/// In the editor, the filter's previous shared mesh is destroyed immediately before this
	/// object's mesh is assigned.
	/// </summary>
	public void SetMeshfilter(UnityEngine.MeshFilter m)
	{
		if(UnityEngine.Application.isEditor)
		{
			if(m.sharedMesh != null ) 
				UnityEngine.Object.DestroyImmediate(m.sharedMesh, true);
		}
		
		m.sharedMesh = _mesh;
		m.mesh 		= m.sharedMesh;
	}
	
	public bool NeedRecreation()
	{
		// Unity's == also reports a destroyed mesh as null, so this detects a mesh that was
		// destroyed while the cached arrays survive.
		return (_got_mesh) && (_mesh == null);
	}
	
	/// <summary>
	/// Rebuilds from the cached arrays. _got_mesh is left unchanged, so setters push to this mesh
	/// only for an instance built with create_mesh true.
	/// </summary>
	public void RecreateMesh()
	{
		_mesh				= new UnityEngine.Mesh();
		_mesh.vertices 		= _vertices;
		_mesh.colors 		= _colors;
		_mesh.uv			= _uv;
		_mesh.uv1			= _uv1;
		
		_mesh.triangles 	= new int[]{0,4,3,3,4,7,
											7,2,3,7,6,2,
											2,6,1,1,6,5,
											5,0,1,0,5,4
											};
	}
	
	
	/// <summary>
	/// Only the four outer corners get coordinates: 0 at (x,y), 1 at (x,y+height), 2 at
	/// (x+width,y+height) and 3 at (x+width,y).
	/// </summary>
	public void SetCoord(UnityEngine.Rect coord)
	{
		_uv[0].x = coord.x;
		_uv[0].y = coord.y;
		
		_uv[1].x = _uv[0].x;
		_uv[1].y = _uv[0].y+coord.height;
		
		_uv[2].x = _uv[1].x+coord.width;
		_uv[2].y = _uv[1].y;

		_uv[3].x = _uv[2].x;
		_uv[3].y = _uv[0].y;
		
		if(_got_mesh)
			_mesh.uv = _uv;
	}
		
	
	public void SetCoord1(UnityEngine.Rect coord)
	{
		_uv1[0].x = coord.x;
		_uv1[0].y = coord.y;
		
		_uv1[1].x = _uv1[0].x;
		_uv1[1].y = _uv1[0].y+coord.height;
		
		_uv1[2].x = _uv1[1].x+coord.width;
		_uv1[2].y = _uv1[1].y;

		_uv1[3].x = _uv1[2].x;
		_uv1[3].y = _uv1[0].y;
		
		if(_got_mesh)
			_mesh.uv1 = _uv1;
	}
	
	
	/// <summary>
	/// anchor % 3 picks a horizontal offset of 0, -0.5 or -1 times the width, and the value range
	/// (below 20, below 30, or higher) picks -1, -0.5 or 0 times the height. Example: 21 with size
	/// (60,40) gives offsets (0,-0.5), so the outer corners run from (0,-20) to (60,20).
	/// </summary>
	public void SetAnchor(int anchor,UnityEngine.Vector2 size,UnityEngine.Vector2 holesize,UnityEngine.Vector2 holeCenter,bool clockwise)
	{
		if(anchor % 3 == 0) _anchor.x = 0;
		else if(anchor % 3 == 1) _anchor.x = -0.5f;
		else _anchor.x = -1;
		
		if(anchor < 20) _anchor.y = -1;
		else if (anchor < 30) _anchor.y = -0.5f;
		else _anchor.y = 0;
		SetVertices(size,holesize,holeCenter,clockwise);
	}
	
	public void SetVertices(UnityEngine.Vector2 size,UnityEngine.Vector2 holesize,UnityEngine.Vector2 holeCenter,bool clockwise)
	{
		if(clockwise)
		{
			_vertices[0].x = _anchor.x*size.x;
			_vertices[0].y = _anchor.y*size.y;
			
			_vertices[1].x = _vertices[0].x;
			_vertices[1].y = _vertices[0].y + size.y;
			
			_vertices[2].x = _vertices[1].x + size.x;
			_vertices[2].y = _vertices[1].y;
			
			_vertices[3].x = _vertices[2].x;
			_vertices[3].y = _vertices[0].y;
			
			// The hole is placed by its center in the mesh's own space, not relative to the
			// anchored corner.
			_vertices[4].x = holeCenter.x - holesize.x/2;
			_vertices[4].y = holeCenter.y - holesize.y/2;
			
			_vertices[5].x = holeCenter.x - holesize.x/2;
			_vertices[5].y = holeCenter.y + holesize.y/2;
			
			_vertices[6].x = holeCenter.x + holesize.x/2;
			_vertices[6].y = holeCenter.y + holesize.y/2;
			
			_vertices[7].x = holeCenter.x + holesize.x/2;
			_vertices[7].y = holeCenter.y - holesize.y/2;
			
			
		}
		else //counterclockwise
		{
			_vertices[3].x = 	_anchor.x*size.x;
			_vertices[3].y = 	_anchor.y*size.y;
			
			_vertices[2].x = _vertices[3].x;
			_vertices[2].y = _vertices[3].y + size.y;
			
			_vertices[1].x = _vertices[2].x + size.x;
			_vertices[1].y = _vertices[2].y;
			
			_vertices[0].x = _vertices[1].x;
			_vertices[0].y = _vertices[3].y;
			
			
		}
		
		_vertices[0].z = _vertices[1].z = _vertices[2].z = _vertices[3].z = _z;
		_vertices[4].z = _vertices[5].z = _vertices[6].z = _vertices[7].z = _z;
		
		
		
		
		if(_got_mesh)
		{
			_mesh.vertices 		= _vertices;
			
			
			// Bounds are recomputed so the renderer's culling matches the new extent.
			_mesh.RecalculateBounds();
		}
	}

	public void SetVertexColor(UnityEngine.Color c)
	{
		_colors[0] = _colors[1] = _colors[2] = _colors[3] = c;
		_colors[4] = _colors[5] = _colors[6] = _colors[7] = c;
		if(_got_mesh)
			_mesh.colors 		= _colors;
	}
	
	
	public void SetBodyParams(UnityEngine.Vector2 size,UnityEngine.Vector2 holesize,UnityEngine.Vector2 holeCenter,bool clockwise,UnityEngine.Rect uv,UnityEngine.Rect uv1,UnityEngine.Color c,AnchorPoint a)
	{
		SetAnchor((int)a,size,holesize,holeCenter,clockwise);
		SetCoord(uv);
		SetCoord1(uv1);

		SetVertexColor(c);
	}
	


}
