/*
 * Four-component double vector, serialised by a custom converter; Create lifts a Point3D with w
 * set to 1, and Invalid fills every component with NaN.
 */
using DorvoTor.Geometry.Converters.JsonNewtonsoft;
using Newtonsoft.Json;

namespace DorvoTor.Geometry.Primitives
{
    [JsonConverter(typeof(Vector4DJsonConverter))]
    public struct Vector4D
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double W { get; set; }

        public Vector4D(double x, double y, double z, double w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public static Vector4D Invalid { get { return new Vector4D(double.NaN, double.NaN, double.NaN, double.NaN); } }

        public static Vector4D Create(Point3D point)
        {
            // The point (2,3,4) becomes (2,3,4,1); Vector3D.Transform uses 0 instead of 1 for
            // directions.
            return new Vector4D(point.X, point.Y, point.Z, 1);
        }
    }
}
