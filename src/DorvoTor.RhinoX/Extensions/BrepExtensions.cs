/*
 * Samples points from brep geometry. PopulatePointGrid grids each face's underlying surface and
 * keeps only points that GetDistanceTo finds on the brep. GetPointOnFlatBrep walks a fixed
 * parameter grid on a shrunk copy of the first face. It returns the first sample inside the trims,
 * or Point3d.Unset with a console message.
 */
using DorvoTor.Common;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorvoTor.RhinoX.Extensions;

public static class BrepExtensions
{
    /// <summary>
    /// Returns a list of points that are within the brep
    /// </summary>
    public static List<Point3d> PopulatePointGrid(this Brep brep, double gridSize)
    {
        var resultList = new List<Point3d>();
        foreach (var face in brep.Faces)
        {
            // A face with SurfaceIndex -1 has no underlying surface to sample, so it adds no
            // points.
            if (face.SurfaceIndex == -1) continue;
            var surface = brep.Surfaces[face.SurfaceIndex];

            if (surface.FrameAt(surface.Domain(0).Mid, surface.Domain(1).Mid, out var plane))
            {
                // The grid covers the whole untrimmed surface, so the distance filter drops points
                // lying in trimmed-away regions.
                var gridForFace = surface.PopulateGridPoints(gridSize)
                    .Where(pt => brep.GetDistanceTo(pt) < Constants.PRECISE_TOLERANCE).ToList();
                resultList.AddRange(gridForFace);
            }
        }
        return resultList;
    }

    /// <summary>
    /// For a planar brep, get a point inside its first face
    /// using a fixed grid search.
    /// </summary>
    public static Point3d GetPointOnFlatBrep(this Brep b)
    {
        var outPoint = Point3d.Unset;
        if (!b.IsValid){
            RhinoApp.WriteLine("PopulateFlatBrepWithPoint error: invalid brep");
            return outPoint;
        }
        // ShrinkFace runs on a duplicate, so the caller's brep is left unchanged while the copy's
        // domain tightens around its trimmed region.
        var newBrep = b.Faces.First().DuplicateFace(duplicateMeshes: false).Faces.First();
        newBrep.ShrinkFace(BrepFace.ShrinkDisableSide.ShrinkAllSides);
        var uInterval = newBrep.Domain(0);
        var vInterval = newBrep.Domain(1);

        var resolution = 20;
        var uSpan = System.Math.Abs(uInterval.Max - uInterval.Min) / resolution;
        var vSpan = System.Math.Abs(vInterval.Max - vInterval.Min)/ resolution;

        var iterations = 0;
        // Starting at 1 and stopping below resolution skips the domain edges, giving 19 by 19
        // samples. For example, a u domain of [0,10] gives a span of 0.5 and u values from 0.5 to
        // 9.5.
        for (double i = 1; i < resolution; i++)
        {
            for (double j = 1; j < resolution; j++)
            {
                var u = uInterval.Min + (i * uSpan);
                var v = vInterval.Min + (j * vSpan);
                if (newBrep.IsPointOnFace(u, v, Constants.TOLERANCE_MID) == PointFaceRelation.Interior)
                {
                    return newBrep.PointAt(u, v);
                }
                iterations++;
            }
        }
        // Reached when the brep is valid but none of the 361 samples is interior.
        RhinoApp.WriteLine("PopulateFlatBrepWithPoint unknown error.");
        return outPoint;
    }

    /// <summary>
    /// brep.ClosestPoint then .DistanceTo, for clarity
    /// </summary>
    public static double GetDistanceTo(this Brep brep, Point3d from) => 
        brep.ClosestPoint(from).DistanceTo(from);
}
