/*
 * Closure helpers for Clipper2 PathD outlines; a path counts as closed when its first and last
 * points match per axis within a tolerance.
 */
using Clipper2Lib;
using DorvoTor.Common;

namespace DorvoTor.Geometry.Extensions;

public static class PathDExtensions
{
    public static void Close(this PathD path, double tolerance)
    {
        if (path.Count < 2 || path.IsClosed(tolerance))
        {
            return;
        }
        path.Add(path[0]);
    }

    public static bool IsClosed(this PathD path, double tolerance)
    {
        // Paths of two or fewer points never count as closed.
        if (path.Count <= 2)
        {
            return false;
        }
        return path[0].IsDuplicate(path[path.Count - 1], tolerance);
    }

    public static bool IsDuplicate(this PointD pt1, PointD pt2, double tolerance)
    {
        return Maths.IsApproxEqual(pt1.x, pt2.x, tolerance) && Maths.IsApproxEqual(pt1.y, pt2.y, tolerance);
    }
}
