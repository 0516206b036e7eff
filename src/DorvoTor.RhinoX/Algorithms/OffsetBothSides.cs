using DorvoTor.Common;
using DorvoTor.RhinoX.Extensions;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorvoTor.RhinoX.Algorithms
{
  /// <summary>
  /// Each curve is turned into a closed band: the curve is offset to both sides and, for open
  /// curves, the ends are capped.
  /// </summary>
  public static class OffsetBothSides
  {
    /// <summary>
    /// Creates an offset curve both sides using offset distance.
    /// </summary>
    /// <param name="curve"></param>
    /// <param name="plane"></param>
    /// <param name="offsetDistance"></param>
    /// <returns></returns>
    public static List<Curve> CreateOffsetBothSides(this Curve curve, Plane plane, double offsetDistance)
    {
      // Only exactly zero is rejected; a negative distance is halved and passed on.
      if (offsetDistance == 0)
        return null;

      if (curve == null)
        return null;

      // Prepare curve: delete edges if needed (curve will be used in pair with initial)
      // This needs to prevent artifacts appearance
      offsetDistance = offsetDistance / 2;
      // The distance was halved above, so each side lies offsetDistance/2 from the curve. Example:
      // 2.0 gives sides 1.0 away and a band 2.0 wide.
      var preparedCurve = curve.PrepareCurveForOffsetting(offsetDistance);

      // Create points on both sides of the curve to use as offset directions
      var pointBasedOnCurve = preparedCurve.CreatePointsBothSides(plane);

      // Give front points and back points
      return GetOffsetBothSides(preparedCurve, offsetDistance, plane, pointBasedOnCurve[0], pointBasedOnCurve[1]);
    }

    /// <summary>
    /// Creates one offset curve using list of curves and offset distance.
    /// </summary>
    /// <param name="curves"></param>
    /// <param name="plane"></param>
    /// <param name="offsetDistance"></param>
    /// <param name="shortestSegmentLength"></param>
    /// <returns></returns>
    public static List<Curve> CreateOffsetBothSides(this List<Curve> curves, Plane plane, double offsetDistance, double shortestSegmentLength)
    {
      if (offsetDistance == 0)
        return null;

      if (curves == null || curves.Count == 0)
        return null;

      offsetDistance = offsetDistance / 2;
      List<Curve> chunks = new List<Curve>();
      foreach (Curve curve in curves)
      {
        var preparedCurve = curve.PrepareCurveForOffsetting(offsetDistance);

        var pointBasedOnCurve = preparedCurve.CreatePointsBothSides(plane);

        var offsetCurves = GetOffsetBothSides(preparedCurve, offsetDistance, plane, pointBasedOnCurve[0], pointBasedOnCurve[1]);

        // Curves whose offset fails are skipped, so the union uses only the bands that were built.
        if(offsetCurves != null)
        chunks.AddRange(offsetCurves);

      }


      // Unify all the contours

      var unitedCurvesWithClipper2 = Clipper2BooleanHelpers.CreateBooleanUnionClipper2_Heavy(chunks, shortestSegmentLength);
      // The union merges overlapping bands from different curves into shared contours.
      return unitedCurvesWithClipper2.ToList();
    }

    /// <summary>
    /// Removes segment if corridor size is lesser than minimum offset distance. Function checks both sides of an open contour; a closed one is kept whole.
    /// </summary>
    /// <param name="curve"></param>
    /// <param name="offsetDistance"></param>
    /// <returns></returns>
    private static Curve PrepareCurveForOffsetting(this Curve curve, double offsetDistance)
    {
      if (curve is null) return null;
      // Closed curves are returned unchanged; only the end segments of open curves are trimmed.
      if (curve.IsClosed) return curve;

      List<Curve> segments = curve.DuplicateSegments().ToList();

      double firstEdgeDistance = 0;
      double lastEdgeDistance = 0;
      double firstAngle = 0;
      double secondAngle = 0;

      // Check first edge
      if (segments.Count > 1)
      {
        Curve first = segments[0];
        Curve second = segments[1];

        Vector3d firstVector = first.PointAtStart - first.PointAtEnd;
        Vector3d secondVector = second.PointAtEnd - second.PointAtStart;
        firstAngle = Vector3d.VectorAngle(firstVector, secondVector);
        // Both vectors point away from the shared vertex, so a straight continuation gives 180°.
        // At 180° the distance is 0 and the minimum is 0, so the segment is kept.
        firstEdgeDistance = GetDistanceFromCorridor(first.GetLength(), firstAngle);

        // Example with half-distance 1 and a 90° joint: the minimum is 1, so a first segment of
        // length 0.5 (distance 0.5) is removed, while one of length 1 is kept.
        if (firstEdgeDistance < GetMinOffsetDistance(offsetDistance, firstAngle))
        {
          segments.RemoveAt(0);
        }
      }

      // Check last edge
      if (segments.Count > 1)
      {
        int last = segments.Count - 1;
        Curve lastSegment = segments[last];
        Curve beforeLast = segments[last - 1];

        Vector3d lastSegmentVector = lastSegment.PointAtEnd - lastSegment.PointAtStart;
        Vector3d beforeLastVector = beforeLast.PointAtStart - beforeLast.PointAtEnd;
        secondAngle = Vector3d.VectorAngle(lastSegmentVector, beforeLastVector);
        lastEdgeDistance = GetDistanceFromCorridor(lastSegment.GetLength(), secondAngle);

        if (lastEdgeDistance < GetMinOffsetDistance(offsetDistance, secondAngle))
        {
          segments.RemoveAt(segments.Count - 1);
        }
      }

      var initialSegments = curve.DuplicateSegments();
      // With two segments where the first was removed, the last check is skipped. Its defaults
      // (distance 0, angle 0, minimum 2 × offsetDistance) then count as too short for a positive
      // distance, so the longer original segment is returned.
      if (initialSegments.Count() == 2 && firstEdgeDistance < GetMinOffsetDistance(offsetDistance, firstAngle) && lastEdgeDistance < GetMinOffsetDistance(offsetDistance, secondAngle))
      {
        return initialSegments.OrderByDescending(o => o.GetLength()).First();
      }

      // Only the first joined piece is returned, and the result is null if the join yields
      // nothing.
      return Curve.JoinCurves(segments, Constants.PRECISE_TOLERANCE).FirstOrDefault();
    }

    /// <summary>
    /// Calculates segment gap.
    /// </summary>
    /// <param name="offsetDistance"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    private static double GetDistanceFromCorridor(this double offsetDistance, double angle)
    {
      // Called with a segment length: length × sin(angle) is how far the segment's far end lies
      // from the line of its neighbour.
      return offsetDistance * Math.Sin(angle);
    }

    /// <summary>
    /// Calculates minimum corridor width based on angle between segments.
    /// This is needed not to wipe out initial shape, when there are sharp angles.
    /// </summary>
    /// <param name="offsetDistance">Depth of corridors around a room</param>
    /// <param name="angle">Angle between segments</param>
    /// <returns></returns>
    private static double GetMinOffsetDistance(this double offsetDistance, double angle)
    {
      // The result is offsetDistance × (1 + cos angle): 0 at 180°, offsetDistance at 90°, and
      // approaching twice offsetDistance as the angle closes.
      return offsetDistance + (offsetDistance * Math.Cos(angle));
    }

    /// <summary>
    /// Creates a point in the middle of the curve and offsets it perpendicular to initial curve.
    /// </summary>
    /// <param name="curve"></param>
    /// <param name="plane"></param>
    /// <returns></returns>
    private static Point3d[] CreatePointsBothSides(this Curve curve, Plane plane)
    {
      // The tangent is a unit vector taken at the middle of the parameter domain, which is not
      // necessarily the middle of the length.
      var tangent = curve.TangentAt(curve.Domain.Mid);
      // 90 deg rotation
      tangent.Rotate(Math.PI / 2, plane.Normal);

      // The two points lie one unit to either side of the curve in the plane and only pick the
      // offset sides.
      var pt = curve.PointAt(curve.Domain.Mid);
      return new Point3d[]
      {
        pt + tangent,
        pt - tangent
      };
    }

    /// <summary>
    /// Returns two contour curves on both sides of the curve.
    /// </summary>
    /// <param name="curve"></param>
    /// <param name="offsetDistance"></param>
    /// <param name="plane"></param>
    /// <param name="offsetDirection1"></param>
    /// <param name="offsetDirection2"></param>
    /// <returns></returns>
    private static List<Curve> GetOffsetBothSides(this Curve curve, double offsetDistance, Plane plane, Point3d offsetDirection1, Point3d offsetDirection2)
    {
      if (offsetDistance == 0)
        return null;

      List<Curve> result = new List<Curve>();

      if (curve.IsClosed)
      {
        var offset1 = curve.Offset(offsetDirection1, plane.Normal, offsetDistance, Constants.PRECISE_TOLERANCE, 0.1, false, CurveOffsetCornerStyle.Sharp, CurveOffsetEndStyle.Flat);
        var offset2 = curve.Offset(offsetDirection2, plane.Normal, offsetDistance, Constants.PRECISE_TOLERANCE, 0.1, false, CurveOffsetCornerStyle.Sharp, CurveOffsetEndStyle.Flat);
        if (offset1 == null || offset2 == null)
        {
          // A failed offset is reported on the Rhino command line, and the caller gets null.
          Rhino.RhinoApp.WriteLine("Offset distance is too big or too small.");
          return null;
        }
        result.AddRange(offset1);
        result.AddRange(offset2);
      }
      else
      {
        var offset1 = curve.Offset(offsetDirection1, plane.Normal, offsetDistance, Constants.PRECISE_TOLERANCE, 0.1, false, CurveOffsetCornerStyle.Sharp, CurveOffsetEndStyle.None);
        var offset2 = curve.Offset(offsetDirection2, plane.Normal, offsetDistance, Constants.PRECISE_TOLERANCE, 0.1, false, CurveOffsetCornerStyle.Sharp, CurveOffsetEndStyle.None);
        if (offset1 == null || offset2 == null)
        {
          Rhino.RhinoApp.WriteLine("Offset distance is too big or too small.");
          return null;
        }
        // Direction is preserved when joining, and only the first joined piece of each side is
        // used.
        var offset1Connected = Curve.JoinCurves(offset1, Constants.PRECISE_TOLERANCE, true).FirstOrDefault();
        var offset2Connected = Curve.JoinCurves(offset2, Constants.PRECISE_TOLERANCE, true).FirstOrDefault();

        // Lines join end to end and start to start, closing the two offsets into one loop. More
        // than one curve is added if the join does not close.
        var closed = Curve.JoinCurves(new List<Curve>
        {
          offset1Connected,
          new Line(offset1Connected.PointAtEnd,offset2Connected.PointAtEnd).ToNurbsCurve(),
          offset2Connected,
          new Line(offset1Connected.PointAtStart,offset2Connected.PointAtStart).ToNurbsCurve()
        }, Constants.PRECISE_TOLERANCE);
        result.AddRange(closed);
      }

      return result;
    }
  }

}
