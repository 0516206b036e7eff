/*
 * Triangle mesh stored as a vertex list and a flat index list in which each consecutive triple
 * names one triangle. Transform moves the vertices in place, while DeepCopy builds new lists.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.Geometry.Primitives
{
    public partial class Mesh : IDeepCopyable<Mesh>, ITransformable<Mesh>, IBoundingBox
    {
        public IList<int> Indices { get; set; }
        public IList<Point3D> Vertices { get; set; }
        /// <summary>
        /// Checks only that the count is a multiple of 3; index values are not range-checked.
        /// </summary>
        public static bool ValidateIndices(IList<int> indices)
        {
            return (indices.Count % 3) == 0;
        }

        public Mesh DeepCopy()
        {
            return new Mesh(new List<int>(Indices), new List<Point3D>(Vertices));
        }

        /// <summary>
        /// Overwrites the existing Vertices list in place and returns this.
        /// </summary>
        public Mesh Transform(Matrix3D matrix)
        {
            for (int i = 0; i < Vertices.Count; i++)
            {
                Vertices[i] = Vertices[i].Transform(matrix);
            }
            return this;
        }
        /// <summary>
        /// Eight corners of a cube centred on the origin with edge length size, covered by twelve
        /// triangles, two per face.
        /// </summary>
        public static Mesh CreateCube(double size)
        {
            var vertices = new List<Point3D>
            {
                new Point3D(-size/2, -size/2, -size/2), new Point3D(size/2, -size/2, -size/2), new Point3D(size/2, size/2, -size/2), new Point3D(-size/2, size/2, -size/2),
                new Point3D(-size/2, -size/2, size/2),  new Point3D(size/2, -size/2, size/2),  new Point3D(size/2, size/2, size/2),  new Point3D(-size/2, size/2, size/2)
            };

            var indices = new List<int>
            {
                0, 2, 1, 0, 3, 2, // Front
                4, 5, 6, 4, 6, 7, // Back
                0, 1, 5, 0, 5, 4, // Bottom
                2, 3, 7, 2, 7, 6, // Top
                0, 4, 7, 0, 7, 3, // Left
                1, 2, 6, 1, 6, 5  // Right
            };
            return new Mesh(indices, vertices);
        }

        public BoundingBox GetBoundingBox()
        {
            return BoundingBox.FromPoints(Vertices);
        }
    }
}
