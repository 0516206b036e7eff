/*
 * Both Fillet overloads give the polyline, the radii and the angle indexes to ignore to a new
 * Filleter2DComputer and return the ArcCurve2D it produces.
 */
using DorvoTor.Geometry.Intersect;
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Filleters;

public static class Filleter2D
{
    public static ArcCurve2D Fillet(this Polyline2D polyline2D, double radius, IEnumerable<int> angleIndexesToIgnore)
    {
        // The single-radius overload passes 0 as the second radius and calls RunSingleRadius
        // instead of RunDoubleRadii.
        return new Filleter2DComputer(polyline2D, radius, 0, angleIndexesToIgnore).RunSingleRadius();
    }

    public static ArcCurve2D Fillet(this Polyline2D polyline2D, double leftRadius, double rightRadius, IEnumerable<int> angleIndexesToIgnore)
    {
        return new Filleter2DComputer(polyline2D, leftRadius, rightRadius, angleIndexesToIgnore).RunDoubleRadii();
    }
}
