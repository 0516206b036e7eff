/*
 * Holds the coefficients of A·x + B·y + C = 0 for the infinite line through a Line2D's two end
 * points; both points satisfy it.
 */
namespace DorvoTor.Geometry.Primitives
{
    public struct Line2DGeneralEquation
    {
        public double A { get; set; }
        public double B { get; set; }
        public double C { get; set; }

        public Line2DGeneralEquation(Line2D line)
        {
            A = line.End.Y - line.Start.Y;
            B = line.Start.X - line.End.X;
            C = line.End.X * line.Start.Y - line.Start.X * line.End.Y;
        }
    }
}
