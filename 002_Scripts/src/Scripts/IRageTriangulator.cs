public interface IRageTriangulator
{
    ///<summary>
    ///Returns an array of indices in CCW order that form the triangulation
    ///</summary>
    int[] Triangulate(UnityEngine.Vector2[] verts);
}
