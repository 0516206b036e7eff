/*
 * Describes a 2D line as a start point plus a direction vector, built from a vector, two points or
 * a Line2D.
 */
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Primitives
{
    public struct Line2DParametricForm
    {
        public Point2D Start { get; }
        public Vector2D Direction { get; }

        public Line2DParametricForm(Point2D start, Vector2D direction)
        {
            Start = start;
            Direction = direction;
        }

        public Line2DParametricForm(Point2D start, Point2D end)
        {
            Start = start;
            Direction = new Vector2D(end.X - start.X, end.Y - start.Y);
        }

        public Line2DParametricForm(Line2D line)
        {
            var a = line.Start;
            var b = line.End;
            Start = a;
            Direction = new Vector2D(b.X - a.X, b.Y - a.Y);
        }

        /// <summary>
        /// Start + Direction·t; for the point-based constructors t = 0 gives the start and t = 1
        /// the end.
        /// </summary>
        public readonly Point2D PointAt(double t)
        {
            return Start + Direction * t;
        }
    }
}
