using Rhino.Geometry;
using System.Collections.Generic;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.RhinoX.Extensions
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Returns rotation by 90 degrees around X axis transformation. Used to map from Revit XYZ to SVG XYZ coordinates
        /// </summary>
        public static Transform GetMapYToZTransformation()
        {

            // Rotating -90 degrees about X sends (0,0,1) to (0,1,0) and (0,1,0) to (0,0,-1).
            return Transform.Rotation(-System.Math.PI / 2, Vector3d.XAxis, Point3d.Origin
                );

        }

        public static Transform GetMapBackYToZTransformation()
        {

            // Inverse of GetMapYToZTransformation: the opposite angle about the same axis undoes
            // it.
            return Transform.Rotation(System.Math.PI / 2, Vector3d.XAxis, Point3d.Origin
                );

        }

        public static double[,] ToArray4x4(this Transform transform)
        {

            // Row-major: [i, j] holds Mij, so column 3 of the first three rows carries the
            // translation.
            return new double[,]{
                            { transform.M00, transform.M01, transform.M02, transform.M03},
                            { transform.M10, transform.M11, transform.M12, transform.M13 },
                            { transform.M20, transform.M21, transform.M22, transform.M23 },
                            { transform.M30, transform.M31, transform.M32, transform.M33} };
        }

        public static Matrix3D ToMatrix3D(this Transform transform)
        {
            // Flattened row by row, matching the matrix.M[row, column] order that ToTransform
            // reads back.
            return new Matrix3D(new double[]{
                transform.M00, transform.M01, transform.M02, transform.M03,
                transform.M10, transform.M11, transform.M12, transform.M13,
                transform.M20, transform.M21, transform.M22, transform.M23,
                transform.M30, transform.M31, transform.M32, transform.M33});
        }

        public static Transform ToTransform(this Matrix3D matrix)
        {

            return new Transform()
            {
                M00 = matrix.M[0, 0],
                M01 = matrix.M[0, 1],
                M02 = matrix.M[0, 2],
                M03 = matrix.M[0, 3],

                M10 = matrix.M[1, 0],
                M11 = matrix.M[1, 1],
                M12 = matrix.M[1, 2],
                M13 = matrix.M[1, 3],

                M20 = matrix.M[2, 0],
                M21 = matrix.M[2, 1],
                M22 = matrix.M[2, 2],
                M23 = matrix.M[2, 3],

                M30 = matrix.M[3, 0],
                M31 = matrix.M[3, 1],
                M32 = matrix.M[3, 2],
                M33 = matrix.M[3, 3],
            };
        }
        /// <summary>
        /// This considers only the specific case when normal of the planes is opposite and returns the mirror transformation along the Z axis. 
        /// </summary>
        /// <param name="b"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public static void TransformPlaneToPlaneWithMirrorCase(this GeometryBase b, Plane from, Plane to)
        {
            var transform = GetXFormPlaneToPlaneWithMirror(from, to);
            // Applies the transform to b in place rather than returning a copy.
            b.Transform(transform);
        }

        /// <summary>
        /// This considers only the specific case when normal of the planes is opposite and returns the mirror transformation along the Z axis. 
        /// </summary>
        /// <param name="pts"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public static List<Point3d> TransformPlaneToPlaneWithMirrorCase(this List<Point3d> pts, Plane from, Plane to)
        {
            var transform = GetXFormPlaneToPlaneWithMirror(from, to);
            List<Point3d> result = new List<Point3d>();
            foreach (var item in pts)
            {
                // Point3d is a struct and the foreach variable is read-only, so a copy is
                // transformed and the input list is left unchanged.
                var point = item;
                point.Transform(transform);
                result.Add(point);
            }
            return result;
        }

        /// <summary>
        /// This considers only the specific case when normal of the planes is opposite and returns the mirror transformation along the Z axis. 
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static Transform GetXFormPlaneToPlaneWithMirror(this Plane from, Plane to)
        {
            var transform = Transform.PlaneToPlane(from, to);

            // IsParallelTo gives -1 only for opposite Z axes, within 0.001 tolerance. Mirror sits
            // on the left, so it acts after PlaneToPlane and reflects the placed geometry across
            // the to plane. Parallel or skewed normals get PlaneToPlane alone.
            if (from.ZAxis.IsParallelTo(to.ZAxis, 0.001) == -1)
            {
                //mirror the transformed items
                transform = Transform.Mirror(to) * transform;
            }

            return transform;
        }
    }
}
