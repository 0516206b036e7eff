using Newtonsoft.Json;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.Geometry.Primitives
{
    /// <summary>
    /// Plane is a surface that lays in 3D and goes infinitely outwards.
    /// Axes should be orthonormal to properly define a plane.
    /// </summary>
    public struct Plane3D : ITransformable<Plane3D>, IBoundingBox
    {
        /// <summary>
        /// The origin of the plane.
        /// </summary>
        public Point3D Origin { readonly get; set; }

        /// <summary>
        /// The x-axis of the plane.
        /// </summary>
        public Vector3D XAxis { readonly get; set; }

        /// <summary>
        /// The y-axis of the plane.
        /// </summary>
        public Vector3D YAxis { readonly get; set; }

        /// <summary>
        /// The z-axis of the plane. It is set automatically by the cross product of the XAxis and YAxis.
        /// </summary>
        public Vector3D ZAxis { readonly get; set; }

        /// <summary>
        /// The D coefficient of the plane equation. Automatically calculated by the value of the normal unit vector and the origin.
        /// </summary>
        [JsonIgnore]
        public readonly double D
        {
            get { return CalculateD(); }
        }

        public Plane3D(Point3D origin, Vector3D xAxis, Vector3D yAxis)
        {
            Origin = origin;
            XAxis = xAxis.Normalize();
            YAxis = yAxis.Normalize();
            SetZAxis(XAxis, YAxis);
        }

        public Plane3D(Point3D origin, Vector3D normal)
        {
            Origin = origin;
            ZAxis = normal.Normalize();
            XAxis = ComputeArbitraryXAxis(ZAxis).Normalize();
            // Z × X keeps the frame right-handed, so XAxis × YAxis points along ZAxis.
            YAxis = Vector3D.Cross(ZAxis, XAxis).Normalize();
        }

        public Plane3D(Point3D origin, Point3D xAxisPt, Point3D yAxisPt)
        {
            Origin = origin;
            XAxis = (xAxisPt - origin).Normalize();
            YAxis = (yAxisPt - origin).Normalize();
            // YAxis is not made perpendicular to XAxis, so the two points must already give
            // perpendicular directions.
            SetZAxis(XAxis, YAxis);
        }

        public static Plane3D operator +(Plane3D plane, Vector3D moveVector)
        {
            return new Plane3D(plane.Origin + moveVector, plane.XAxis, plane.YAxis);
        }

        public static Plane3D operator -(Plane3D plane, Vector3D moveVector)
        {
            return new Plane3D(plane.Origin - moveVector, plane.XAxis, plane.YAxis);
        }

        private static Vector3D ComputeArbitraryXAxis(Vector3D normal)
        {
            // The helper must not be nearly parallel to the normal, or the cross product would be
            // near zero. A unit normal with |Z| > 0.99 is close to the world Z axis, so world X is
            // used instead. For example, normal (0,0,1) with helper (1,0,0) gives X axis (0,1,0).
            Vector3D ptZ = Math.Abs(normal.Z) > 0.99f ? new Vector3D(1,0,0) : new Vector3D(0,0,1);
            Vector3D ptX = Vector3D.Cross(normal,ptZ);

            return new Vector3D(ptX.X, ptX.Y, ptX.Z);
        }

        private void SetZAxis(Vector3D xAxis, Vector3D yAxis)
        {
            ZAxis = Vector3D.Cross(xAxis, yAxis).Normalize();
        }

        public Plane3D Normalize()
        {
            XAxis = XAxis.Normalize();
            YAxis = YAxis.Normalize();
            ZAxis = ZAxis.Normalize();

            // This is a struct, so the caller gets a copy of the normalized value.
            return this;
        }

        public readonly double CalculateD()
        {
            // The plane satisfies ZAxis·p + D = 0. For example, ZAxis (0,0,1) and Origin (0,0,5)
            // give D = -5.
            return -Vector3D.Dot(ZAxis, Origin.ToVector3D());
        }

        public static Plane3D WorldXY
        {
            get
            {
                // Origin keeps its default value, and the axes are set directly without going
                // through a constructor.
                return new Plane3D()
                {
                    XAxis = new Vector3D(1, 0, 0),
                    YAxis = new Vector3D(0, 1, 0),
                    ZAxis = new Vector3D(0, 0, 1)
                };
            }
        }

        public static Plane3D GetXYFrom(Point3D origin)
        {
            return new Plane3D(origin, new Vector3D(1, 0, 0), new Vector3D(0, 1, 0));
        }

        public readonly Plane3D Transform(Matrix3D matrix)
        {
            return new Plane3D(Origin.Transform(matrix), XAxis.Transform(matrix), YAxis.Transform(matrix));
        }

        public readonly Plane3D Translate(Vector3D vector3d)
        {
            return new Plane3D(Origin + vector3d, XAxis, YAxis);
        }

        public override readonly string ToString()
        {
            return $"Plane3D(Normal: {ZAxis}, D: {D})";
        }

        public BoundingBox GetBoundingBox()
        {
            // The plane is infinite, so only its origin is boxed.
            return Origin.GetBoundingBox();
        }
    }
}
