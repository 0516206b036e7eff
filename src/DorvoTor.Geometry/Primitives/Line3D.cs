/*
 * Value type for a 3D segment between Start and End, offering length, closest-point and distance
 * queries and the midpoint. Transform and Move return new lines and leave this one unchanged.
 */
using DorvoTor.Common;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.Geometry.Primitives
{
    public struct Line3D : ITransformable<Line3D>
    {
        public Point3D Start { get; set; }
        public Point3D End { get; set; }

        /// <summary>
        /// Ends closer than 1e-6 count as invalid, as do invalid end points.
        /// </summary>
        public readonly bool IsValid
        {
            get
            {
                if (Start.IsValid && End.IsValid)
                {
                    return !Start.IsDuplicate(End, 1e-6);
                }
                return false;
            }
        }
        public Line3D(double xStart, double yStart, double zStart, double xEnd, double yEnd, double zEnd)
        {
            Start = new Point3D(xStart, yStart, zStart);
            End = new Point3D(xEnd, yEnd, zEnd);
        }
        public Line3D(Point3D start, Point3D end)
        {
            Start = start;
            End = end;
        }
        public Line3D(Point3D start, Vector3D direction)
        {
            Start = start;
            End = start + direction;
        }
        public Line3D(Point3D start, Vector3D direction, double length)
        {
            Start = start;
            End = start + direction.Normalize() * length;
        }
        public readonly double GetLength()
        {
            var dX = End.X - Start.X;
            var dY = End.Y - Start.Y;
            var dZ = End.Z - Start.Z;
            return Math.Sqrt(dX * dX + dY * dY + dZ * dZ);
        }
        /// <summary>
        /// Projection onto the unbounded line with no clamping, so the result may lie past either
        /// end.
        /// </summary>
        public readonly Point3D ClosestPoint_InifiniteLine(Point3D point)
        {
            var dir = new Vector3D(End, Start);
            dir.Normalize();
            var start = new Vector3D(point, Start);
            var dot = start.DotProduct(dir);
            return Start + dir * dot;
        }
        /// <summary>
        /// Like the infinite version, but the projected distance is clamped to [0, length], so
        /// points beyond an end map to that end.
        /// </summary>
        public readonly Point3D ClosestPoint(Point3D point)
        {
            var dir = new Vector3D(End, Start);
            dir.Normalize();
            var p = Vector3D.Dot(new Vector3D(point, Start), dir);
            p = Math.Clamp(p, 0, GetLength());
            return Start + dir * p;
        }
        public readonly double ClosestDistance(Point3D point)
        {
            var cp = ClosestPoint(point);
            return point.DistanceTo(cp);
        }
        public readonly Point3D GetMiddle()
        {
            return new Point3D((End.X + Start.X) / 2, (End.Y + Start.Y) / 2, (End.Z + Start.Z) / 2);
        }

        public readonly Line3D Transform(Matrix3D matrix)
        {
            return new Line3D(Start.Transform(matrix), End.Transform(matrix));
        }
        /// <summary>
        /// Translates both ends by the same vector, keeping length and direction.
        /// </summary>
        public readonly Line3D Move(Vector3D vector)
        {
            return new Line3D(Start + vector, End + vector);
        }
    }
}
