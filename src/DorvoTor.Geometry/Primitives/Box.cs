/*
 * Models an oriented box as a plane plus three sizes measured along that plane's X, Y and Z axes.
 * GetCorners derives the eight corners from the plane origin and the scaled axes, and
 * GetBoundingBox and GetCorner both read from it. Transform moves the plane and rescales each size
 * by how much the matrix stretches the matching axis.
 */
using System.Collections.Generic;
using System.Linq;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.Geometry.Primitives
{
    public struct Box : ITransformable<Box>, IBoundingBox
    {
        public Plane3D Plane { get; set; }
        public double XSize { get; set; }
        public double YSize { get; set; }
        public double ZSize { get; set; }

        public Box(Plane3D plane, double xSize, double ySize, double zSize)
        {
            Plane = plane;
            XSize = xSize;
            YSize = ySize;
            ZSize = zSize;
        }

        /// <summary>
        /// Transforms the box by applying the specified transformation matrix.
        /// </summary>
        public readonly Box Transform(Matrix3D matrix)
        {
            Plane3D newPlane = Plane.Transform(matrix);
            newPlane.Normalize();
            // The sizes are computed from the untransformed Plane axes, so the length each axis
            // gains or loses under the matrix is carried into the size.
            double xSize = TransformSize(XSize, Plane.XAxis, matrix);
            double ySize = TransformSize(YSize, Plane.YAxis, matrix);
            double zSize = TransformSize(ZSize, Plane.ZAxis, matrix);
            return new Box(newPlane, xSize, ySize, zSize);
        }

        /// <summary>
        /// Gets the axis-aligned bounding box that fully contains this box.
        /// </summary>
        public readonly BoundingBox GetBoundingBox()
        {
            // GetCorners is a lazy iterator, so each Min and Max call below walks all eight
            // corners again; taking min and max per axis keeps the BoundingBox constructor's min ≤
            // max check satisfied.
            var corners = GetCorners();
            double minX = corners.Min(o => o.X);
            double maxX = corners.Max(o => o.X);
            double minY = corners.Min(o => o.Y);
            double maxY = corners.Max(o => o.Y);
            double minZ = corners.Min(o => o.Z);
            double maxZ = corners.Max(o => o.Z);

            return new BoundingBox(new Point3D(minX, minY, minZ), new Point3D(maxX, maxY, maxZ));
        }

        /// <summary>
        /// Returns all corner points of the box.
        /// </summary>
        public readonly IEnumerable<Point3D> GetCorners()
        {
            Point3D p0 = Plane.Origin;
            Vector3D xAxis = Plane.XAxis;
            Vector3D yAxis = Plane.YAxis;
            Vector3D zAxis = Plane.ZAxis;

            Vector3D xVec = xAxis * XSize;
            Vector3D yVec = yAxis * YSize;
            Vector3D zVec = zAxis * ZSize;

            // Corners 0 to 3 go round the base face from the origin via X and then Y; corners 4 to
            // 7 repeat that order offset by the Z edge.
            yield return p0;
            yield return p0 + xVec;
            yield return p0 + xVec + yVec;
            yield return p0 + yVec;
            yield return p0 + zVec;
            yield return p0 + zVec + xVec;
            yield return p0 + zVec + xVec + yVec;
            yield return p0 + zVec + yVec;
        }

        /// <summary>
        /// Returns the specified corner point of the box by index.
        /// </summary>
        public readonly Point3D GetCorner(int index)
        {
            if (index < 0 || index > 7)
            {
                throw new System.ArgumentOutOfRangeException(nameof(index), "Index must be between 0 and 7.");
            }
            return GetCorners().ElementAt(index);
        }

        /// <summary>
        /// Returns the length of axis * size after the matrix. For example, a size of 2 on a unit
        /// axis under a uniform scale of 3 becomes 6.
        /// </summary>
        private static double TransformSize(double size, Vector3D axis, Matrix3D matrix)
        {
            Vector3D vec = axis * size;
            vec = vec.Transform(matrix);
            return vec.GetLength();
        }
    }
}
