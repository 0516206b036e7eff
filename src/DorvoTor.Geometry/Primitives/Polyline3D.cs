using DorvoTor.Common;
using Newtonsoft.Json;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Converters.JsonNewtonsoft;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorvoTor.Geometry.Primitives
{
    /// <summary>
    /// 3D polyline
    /// </summary>
    [JsonConverter(typeof(Polyline3DJsonConverter))]
    public class Polyline3D : ITransformable<Polyline3D>, IReprojectable<Polyline3D>, IMovable<Polyline3D>, IYToZMappable<Polyline3D>, IDeepCopyable<Polyline3D>, IBoundingBox
    {
        /// <summary>
        /// List of points forming polyline
        /// </summary>
        public List<Point3D> Points { get; set; }

        /// <summary>
        /// Is polyline closed?
        /// </summary>
        public bool IsClosed => GetIsClosed();

        /// <summary>
        /// Tolerance for closure test
        /// </summary>
        private double _toleranceForClosureTest { get; } = 0.00001;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="points"></param>
        public Polyline3D(IEnumerable<Point3D> points)
        {
            Points = points.ToList();
        }

        /// <summary>
        /// Constructor for emtpy polyline
        /// </summary>
        public Polyline3D()
        {
            Points = new List<Point3D>();
        }

        /// <summary>
        /// Check object validity
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (Points.Count < 2)
                    return false;

                if (!Points[0].IsValid)
                    return false;

                for (int i = 1; i < Points.Count; i++)
                {
                    if (!Points[i].IsValid)
                        return false;

                    // Only neighbouring points are compared. A point may still reappear later, as
                    // the closing point does.
                    if (Points[i] == Points[i-1])
                        return false;
                }

                // A closed polyline repeats its first point at the end, so it needs at least three
                // distinct vertices plus that repeat. For example, A-B-A with three points is
                // rejected.
                if (Points.Count < 4 && IsClosed)
                    return false;

                return true;
            }
        }

        private bool GetIsClosed()
        {
            if (this == null || Points.Count < 2)
            {
                return false;
            }

            // Closure allows the first and last points to differ by up to the tolerance, so an
            // almost-closed ring still counts as closed.
            return Points[0].IsDuplicate(Points[Points.Count - 1], _toleranceForClosureTest);
        }


        /// <summary>
        /// Get polyline length
        /// </summary>
        /// <returns></returns>
        public double GetLength()
        {

            // An empty or single-point polyline has zero length.
            if (Points.Count < 2)
            {
                return 0.0;
            }

            double result = 0.0;
            // A closed polyline gets its closing segment only because its last point repeats the
            // first.
            for (int i = 0; i < Points.Count - 1; i++)
            {
                result += Points[i].DistanceTo(Points[i + 1]);
            }

            return result;
        }

        /// <summary>
        /// Transform in place
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public Polyline3D Transform(Matrix3D matrix)
        {
            // This changes the points in place and returns this so that calls can be chained.
            for (int i = 0 ; i < Points.Count ; i++)
            {
                Points[i] = Points[i].Transform(matrix);
            }
            return this;
        }

        /// <summary>
        /// Remove all the points which are on polyine with distance to previous point < minDistanceToNextPoint
        /// </summary>
        /// <param name="minDistanceToNextPoint"></param>
        public void RemoveDuplicatePoints(double minDistanceToNextPoint = Constants.PRECISE_TOLERANCE)
        {
            if (Points == null || Points.Count < 2)
                return;

            // The first point is always kept, while the last point can be dropped when it falls
            // within the threshold.
            List<Point3D> newPoints = new List<Point3D>() { Points[0] }; // initialize the new list with the first point
            for (int i = 1; i < Points.Count; i++)
            {
                Point3D currentPoint = Points[i];
                // Each point is compared with the last kept point, not the previous input point,
                // so a run of short steps collapses until the total distance reaches the
                // threshold. With x = 0, 0.4, 0.8, 1.2 and a threshold of 1, only 0 and 1.2
                // remain.
                if (newPoints.Last().DistanceTo(currentPoint) >= minDistanceToNextPoint) // compare against the last unique point
                {
                    newPoints.Add(currentPoint);
                }
            }

            // Points is replaced with a new list, so any code still holding the old list will not
            // see the filtering.
            Points = newPoints; // assign the filtered list back to the original points
        }

        /// <summary>
        /// Map polyline to YZ plane - Y is z kybos is 2D
        /// </summary>
        /// <returns></returns>
        public Polyline3D MapYToZ()
        {
            return Transform(Matrix3D.CreateMapZToY());
        }

        /// <summary>
        /// Map polyline to XZ plane - Y is z kybos is 2D
        /// </summary>
        /// <returns></returns>
        public Polyline3D MapBackYToZ()
        {
            return Transform(Matrix3D.CreateMapBackZToY());
        }

        /// <summary>
        /// Operator +
        /// </summary>
        /// <param name="polyline3D"></param>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static Polyline3D operator +(Polyline3D polyline3D, Vector2D vector)
        {
            // This mutates and returns the left operand instead of creating a new polyline. Use
            // DeepCopy first if the original must stay unchanged.
            return polyline3D.Move(vector);
        }

        /// <summary>
        /// Move
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Polyline3D Move(Vector2D direction)
        {
            for (int i = 0 ; i < Points.Count ; i++)
            {
                Points[i] = Points[i] + direction;
            }
            return this;
        }

        public Polyline3D Move(Vector3D direction)
        {
            for (int i = 0; i < Points.Count; i++)
            {
                Points[i] = Points[i] + direction;
            }
            return this;
        }

        /// <summary>
        /// Reproject to target cs (given as reprojection method)
        /// </summary>
        /// <param name="reprojectionMethod"></param>
        /// <returns></returns>
        public Polyline3D Reproject(ReprojectionDelegate reprojectionMethod)
        {
            // Apply the reprojection function to each point in the polyline
            for (int i = 0 ; i < Points.Count ; i++)
            {
                Point3D point = Points[i]; // avoid multiple calls to index of - performance reason
                (double x, double y) = reprojectionMethod(point.X, point.Y);
                Points[i] = new Point3D(x, y, point.Z);
            }

            return this;
        }


        /// <summary>
        /// Reprojects the points of the polyline using the provided reprojection delegate.
        /// The reprojection center is moved from the current center to the true center before reprojecting the points.
        /// </summary>
        /// <param name="currentCenter">The current center point.</param>
        /// <param name="trueCenter">The true center point.</param>
        /// <param name="reprojectionDelegate">The reprojection delegate.</param>
        public Polyline3D Reproject(Point3D currentCenter, Point3D trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            (Matrix3D toTrueCenter, Matrix3D backToCurrentCenter) = CoordinatesConverter.GetTransformsToTrueCenterAndBack(currentCenter, trueCenter, reprojectionDelegate);
            // The order matters. The points are shifted to the true center, reprojected there, and
            // then shifted back to the current frame.
            Transform(toTrueCenter)
                .Reproject(reprojectionDelegate)
                .Transform(backToCurrentCenter);

            return this;
        }

        /// <summary>
        /// Convert polyline to 2D
        /// </summary>
        /// <returns></returns>
        public Polyline2D ToPolyline2D()
        {
            // Z is dropped.
            return new Polyline2D(Points.Select(o => new Point2D(o.X, o.Y)));
        }

        public Polyline3D DeepCopy()
        {
            Polyline3D p = new Polyline3D();
            // The new polyline gets its own list, so later changes to either list do not affect
            // the other.
            for (int i = 0; i < Points.Count; i++)
            {
                p.Points.Add(Points[i]);
            }
            return p;
        }

        /// <summary>
        /// Return centoid
        /// </summary>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public Point3D CalculateCentroid()
        {
            if (this == null || !Points.Any())
            {
                throw new InvalidOperationException("Polyline must contain at least one point");
            }

            // This is the plain mean of the vertices, not weighted by segment length, so a closed
            // polyline counts its repeated first point twice. For (0,0,0), (2,0,0), (2,2,0),
            // (0,0,0) the result is (1, 0.5, 0).
            double sumX = 0, sumY = 0, sumZ = 0;
            int pointCount = Points.Count;

            foreach (Point3D point in Points)
            {
                sumX += point.X;
                sumY += point.Y;
                sumZ += point.Z;
            }

            double centroidX = sumX / pointCount;
            double centroidY = sumY / pointCount;
            double centroidZ = sumZ / pointCount;

            return new Point3D(centroidX, centroidY, centroidZ);
        }

        /// <summary>
        /// Convert to array points of Point2f - 
        /// </summary>
        /// <returns></returns>
        public double[][] ToArrayPt2D()
        {
            double[][] result = new double[Points.Count][];
            for (int i = 0 ; i < Points.Count ; i++)
            {
                // Each row is [X, Y] with Z dropped, and the rows follow the point order.
                result[i] = new double[] { Points[i].X, Points[i].Y };
            }
            return result;
        }

        public BoundingBox GetBoundingBox()
        {
            return BoundingBox.FromPoints(Points);
        }
    }
}
