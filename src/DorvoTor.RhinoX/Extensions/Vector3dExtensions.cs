/*
 * Vector helpers for Rhino curves and vectors. They turn a curve tangent into a perpendicular
 * about a plane normal, choose the inside or outside normal of a closed planar curve from its
 * orientation, and rotate, bisect, normalize and project vectors. Failure cases return
 * Vector3d.Unset or Vector3d.Zero rather than throwing.
 */
using System;
using Rhino.Geometry;

namespace DorvoTor.RhinoX.Extensions;

public static class Vector3dExtensions
{
    public enum PerpVectorSide
    {
        Inside,
        Outside
    }

    /// <summary>
    /// The tangent is rotated +90° about the plane's Z axis for Inside and −90° for Outside. Curve
    /// orientation is not checked, so Inside here only means the positive rotation.
    /// </summary>
    public static Vector3d Perpendicular(this Curve c, double t, PerpVectorSide side, Plane pl)
    {
        var v = c.TangentAt(t);
        if (side == PerpVectorSide.Inside)
        {
            v.Rotate(Math.PI / 2, pl.ZAxis);
        }
        else
        {
            v.Rotate(-Math.PI / 2, pl.ZAxis);
        }

        return v;
    }

    public static Vector3d GetClosedCurvePerpendicularVector(this Curve c, double t, PerpVectorSide side)
    {
        // An open curve, a non-planar curve or a curve with undefined orientation has no defined
        // inside, and each of these returns Vector3d.Unset.
        if (!c.IsClosed)
        {
            return Vector3d.Unset;
        }

        if (!c.IsPlanar() || !c.TryGetPlane(out var plane))
        {
            return Vector3d.Unset;
        }

        var orientation = c.ClosedCurveOrientation(plane);
        if (orientation == CurveOrientation.Undefined)
        {
            return Vector3d.Unset;
        }
        else if (orientation == CurveOrientation.Clockwise)
        {
            // inside a clockwise curve is on the other side of its tangent
            side = side == PerpVectorSide.Inside ? PerpVectorSide.Outside : PerpVectorSide.Inside;
        }

        var v = c.TangentAt(t);
        //inside
        if (side == PerpVectorSide.Inside)
        {
            v.Rotate(Math.PI / 2, plane.ZAxis);
        }
        else
        {
            v.Rotate(-Math.PI / 2, plane.ZAxis);
        }

        return v;
    }

    /// <summary>
    /// Documentation unclear about whether clockwise or counter-clockwise is in effect;
    /// the names are a guess on which rotation direction is which based on the coordinates
    /// </summary>
    public static Vector3d Rotate90(this Vector3d v, Rotate90Style orientation = Rotate90Style.Clockwise)
    {
        // Clockwise turns (1,0,0) into (0,−1,0) and the other style turns it into (0,1,0); Z is
        // kept unchanged.
        return orientation switch
        {
            Rotate90Style.Clockwise => new Vector3d(v.Y, -v.X, v.Z),
            _ => new Vector3d(-v.Y, v.X, v.Z)
        };
    }

    public enum Rotate90Style
    {
        Clockwise,
        Counterclockwise
    }

    public static Vector3d GetBisector(this Vector3d v1, Vector3d v2)
    {
        // Both inputs are unitized first so the longer vector does not pull the result toward
        // itself. For example, (2,0,0) and (0,1,0) give about (0.707,0.707,0). Opposite vectors
        // sum to zero and leave no direction.
        var w1 = v1;
        var w2 = v2;
        w1.Unitize();
        w2.Unitize();
        var out1 = w1 + w2;
        out1.Unitize();
        return out1;
    }

    public static Vector3d ToUnitVector(this Vector3d vector)
    {
        // Vector3d is a struct, so the caller's vector is not modified.
        vector.Unitize();
        return vector;
    }

    public static Vector3d Project(this Vector3d v1, Vector3d v2)
    {
        if (v2.IsZero)
        {
            return Vector3d.Zero;
        }

        // Vector3d.Multiply of two vectors is their dot product, so the result is (v1·v2 /
        // |v2|²)·v2. For example, (2,3,0) onto (4,0,0) gives 8/16·(4,0,0) = (2,0,0).
        var n = Vector3d.Multiply(v1, v2);
        var d = v2.SquareLength;
        return n / d * v2;
    }
}
