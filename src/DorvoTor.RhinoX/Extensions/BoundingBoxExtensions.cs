/*
 * Places points on the six faces of a bounding box as regular grids. PopulateSquareGrid turns a
 * target spacing into division counts. PopulatePoints builds one grid per face pair and moves it
 * across the box to the opposite face. Points on shared edges and corners appear in more than one
 * face list.
 */
using Rhino.Geometry;
using DorvoTor.RhinoX.Extensions;

namespace DorvoTor.RhinoX.Extensions;

public static class BoundingBoxExtensions {
    /// <summary>
    /// Counts are floored, so the real spacing can exceed size. For example, an edge of 10 with
    /// size 3 gives 3 divisions spaced 10/3 apart.
    /// </summary>
    public static List<Point3d> PopulateSquareGrid(this BoundingBox boundingBox, double size, bool includeBottom = true) {
        var corners = boundingBox.GetCorners();
        var Xcount = (int)Math.Floor((corners[1] - corners[0]).Length / size);
        var Ycount = (int)Math.Floor((corners[3] - corners[0]).Length / size);
        var Zcount = (int)Math.Floor((corners[4] - corners[0]).Length / size);
        return PopulatePoints(boundingBox, Xcount, Ycount, Zcount, includeBottom);
    }

    /// <summary>
    /// An invalid box returns null. GetCorners puts min at index 0, and indices 1, 3 and 4 are its
    /// neighbours along X, Y and Z. Each opposite face is its partner grid shifted by the box
    /// extent.
    /// </summary>
    public static List<Point3d> PopulatePoints(this BoundingBox boundingBox, int countX, int countY, int countZ, bool includeBottom = true) {
        if (!boundingBox.IsValid) return null;
        var corners = boundingBox.GetCorners();
        var ptsBottom = PopulatePtsGridOnRectangle(corners[0], corners[1], corners[3], countX, countY);
        var height = corners[4] - corners[0];
        var ptsTop = ptsBottom.Select(o => o + height);
        var ptsLeft = PopulatePtsGridOnRectangle(corners[0], corners[1], corners[4], countX, countZ);
        var lenY = corners[3] - corners[0];
        var ptsRight = ptsLeft.Select(o => o + lenY);
        var ptsFront = PopulatePtsGridOnRectangle(corners[0], corners[3], corners[4], countY, countZ);
        var lenX = corners[1] - corners[0];
        var ptsBack = ptsFront.Select(o => o + lenX);
        if (includeBottom) {
            return ptsBottom.Concat(ptsTop).Concat(ptsLeft).Concat(ptsRight).Concat(ptsFront).Concat(ptsBack).ToList();
        } else {
            return ptsTop.Concat(ptsLeft).Concat(ptsRight).Concat(ptsFront).Concat(ptsBack).ToList();
        }
    }

    /// <summary>
    /// Produces (countX+1)*(countY+1) points, edges included. For anchor (0,0,0), cornerX (10,0,0),
    /// cornerY (0,4,0) and counts 2 and 2, X steps at 0, 5 and 10 each get Y steps at 0, 2 and 4,
    /// giving 9 points. A count of 0 skips its loop, leaving only the anchor along that direction.
    /// </summary>
    public static List<Point3d> PopulatePtsGridOnRectangle(Point3d anchor, Point3d cornerX, Point3d cornerY, int countX, int countY) {
        var pts = new List<Point3d> { anchor };
        var lenX = cornerX - anchor;
        var incrementX = lenX.Length / countX;
        lenX.Unitize();
        for (int i = 1; i <= countX; i++) {
            pts.Add(anchor + (lenX * incrementX * i));
        }
        var ptsFinal = new List<Point3d>();
        var lenY = cornerY - anchor;
        var incrementY = lenY.Length / countY;
        lenY.Unitize();
        foreach (var pt in pts) {
            ptsFinal.Add(pt);
            for (int i = 1; i <= countY; i++) {
                ptsFinal.Add(pt + (lenY * incrementY * i));
            }
        }
        return ptsFinal;
    }
}
