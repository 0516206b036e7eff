/*
 * Mesh constructor that keeps the given index and vertex lists, not copies of them.
 */
namespace DorvoTor.Geometry.Primitives
{
    public partial class Mesh
    {
        public Mesh(IList<int> indices, IList<Point3D> vertices)
        {
            Indices = indices;
            Vertices = vertices;
        }
    }
}
