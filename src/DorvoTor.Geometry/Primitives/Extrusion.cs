/*
 * Models a prism: a 2D polyline swept straight up by Height along local Z, optionally closed with
 * caps, and placed in space by a stored Transformation matrix. Geometry is built in local
 * coordinates first (outline at z = 0, raised copy at z = Height) and the matrix is applied last,
 * in GetPolyline3D, ToMesh and GetBoundingBox alike. Transform only composes into the stored
 * matrix, so the polyline's own points are not moved.
 */
using DorvoTor.Collections;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Primitives
{
    public class Extrusion : ITransformable<Extrusion>, IDeepCopyable<Extrusion>, IBoundingBox
    {
        public Polyline2D Polyline { get; set; }

        public double Height { get; set; }

        public bool IsCapped { get; set; }

        public Matrix3D Transformation { get; set; } = Matrix3D.Identity;
        public Extrusion(Polyline2D boundary, double height, bool isCapped, Matrix3D? transformation = null)
        {
            Polyline = boundary;
            Height = height;
            IsCapped = isCapped;
            Transformation = transformation ?? Matrix3D.Identity;
        }

        public Polyline3D GetPolyline3D()
        {
            var pl3d = Polyline.ToPolyline3D();
            pl3d.Transform(Transformation);
            return pl3d;
        }
        /// <summary>
        /// Vertex layout: the n base points take indices 0..n-1 and their raised copies n..2n-1, so
        /// the top vertex above base vertex k is topStart + k.
        /// </summary>
        public Mesh ToMesh()
        {
            var vertices = Polyline.Points.Select(p => new Point3D(p.X, p.Y, 0)).ToList();
            var topVertices = vertices.Select(p => p + Vector3D.ZAxis * Height).ToList();
            var allVertices = new List<Point3D>();
            var indices = new List<int>();
            var verticesOffset = 0;
            var topStart = vertices.Count;

            allVertices.AddRange(vertices);
            allVertices.AddRange(topVertices);

            for (int i = 0; i < vertices.Count; i++)
            {
                // The modulo wraps the last edge back to vertex 0; with 4 points, i = 3 pairs with
                // next = 0, which closes the side wall.
                int next = (i + 1) % vertices.Count;

                // Side faces
                indices.Add(topStart + i);
                indices.Add(verticesOffset + i);
                indices.Add(verticesOffset + next);

                indices.Add(topStart + i);
                indices.Add(verticesOffset + next);
                indices.Add(topStart + next);
            }

            // Caps are fan-triangulated from vertex 0, which covers the outline correctly only
            // when it is convex; the top fan's local indices are shifted by topStart so they point
            // into the raised copy.
            if (IsCapped)
            {
                // Bottom and Top caps
                var bottomIndices = TriangulateConvexPolygon(vertices);
                var topIndices = TriangulateConvexPolygon(topVertices);

                indices.AddRange(bottomIndices);
                indices.AddRange(topIndices.Select(i => i + topStart));
            }

            var mesh = new Mesh(indices, allVertices);
            mesh.Transform(Transformation);
            return mesh;
        }

        private static List<int> TriangulateConvexPolygon(List<Point3D> polygon)
        {
            var indices = new List<int>();

            for (int i = 1; i < polygon.Count - 1; i++)
            {
                indices.Add(0);
                indices.Add(i);
                indices.Add(i + 1);
            }

            return indices;
        }

        /// <summary>
        /// Left-multiplies, so the new matrix is composed onto the existing one instead of
        /// replacing it; returns this for chaining.
        /// </summary>
        public Extrusion Transform(Matrix3D matrix)
        {
            Transformation = matrix * Transformation;
            return this;
        }

        /// <summary>
        /// Box of the base outline stretched up by Height along Z, then passed through
        /// Transformation.
        /// </summary>
        public BoundingBox GetBoundingBox()
        {
            var bbox = Polyline.GetBoundingBox();
            var solidBbox = new BoundingBox(bbox.Min, bbox.Max + Vector3D.ZAxis * Height);
            return solidBbox.Transform(Transformation);
        }

        public Extrusion DeepCopy()
        {
            return new Extrusion(Polyline.DeepCopy(), Height, IsCapped)
            {
                Transformation = Transformation
            };
        }
    }
}
