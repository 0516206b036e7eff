/*
 * Wraps polygon booleans that run through Clipper2 for Rhino curve types. Each method converts its
 * inputs to the project's 2D polyline type, runs the boolean there, and converts the results back
 * to Rhino polylines or polyline curves. General curves are first approximated by
 * ToPolyline_Heavy.
 */
using Clipper2Lib;
using DorvoTor.Geometry.BooleanOperations;
using DorvoTor.RhinoX.Converters;
using Polyline = Rhino.Geometry.Polyline;

namespace DorvoTor.RhinoX.Extensions;

using Rhino.Geometry;

using System.Collections.Generic;
using System.Linq;

public static class Clipper2BooleanHelpers
{

    /// <summary>
    /// Similar to Polyline.CreateBooleanUnion, but using Clipper2. Curves are
    /// converted to polylines first.
    /// </summary>
    /// <param name="curves"></param>
    /// <param name="shortestSegmentLength"></param>
    /// <returns></returns>
    public static IEnumerable<Curve> CreateBooleanUnionClipper2_Heavy(this IEnumerable<Curve> curves, double shortestSegmentLength) =>
        curves.Select(curve => curve.ToPolyline_Heavy(shortestSegmentLength, 1d)).CreateBooleanUnionClipper2().Select(polyline => polyline.ToPolylineCurve());
    

    /// <summary>
    /// Similar to Polyline.CreateBooleanUnion, but using Clipper2.
    /// </summary>
    /// <param name="polylines"></param>
    /// <returns></returns>
    public static IEnumerable<Polyline> CreateBooleanUnionClipper2(this IEnumerable<Polyline> polylines) =>
        polylines.Select(polyline => polyline.ToPolyline2D()).BooleanUnion().Select(polyline => polyline.ToRhinoPolyline());
    
    /// <summary>
    /// Converts the inputs to Polylines and reuses the Polyline union, so both overloads share one
    /// boolean path.
    /// </summary>
    public static IEnumerable<PolylineCurve> CreateBooleanUnionClipper2(this IEnumerable<PolylineCurve> polylines) =>
        polylines.Select(polyline => polyline.ToPolyline()).CreateBooleanUnionClipper2().Select(polyline => polyline.ToPolylineCurve());
    
    /// <summary>
    /// The subject and every clip are made counterclockwise, and the clips are also closed, so all
    /// paths share one winding. Under the default NonZero rule, overlapping clips then add up
    /// rather than cancel. The fill rule and tolerance are passed through to BooleanDifference.
    /// </summary>
    public static IEnumerable<Polyline> CreateBooleanDifferenceClipper2(this Polyline polyline, IEnumerable<Polyline> clips,  FillRule fillRule = FillRule.NonZero, int tolerance = 2) =>
        polyline.ToPolyline2D().MakeCounterClockwise().BooleanDifference(clips.Select(a => a.ToPolyline2D().MakeClosed().MakeCounterClockwise()), fillRule, tolerance).Select(b => b.ToRhinoPolyline());
}
