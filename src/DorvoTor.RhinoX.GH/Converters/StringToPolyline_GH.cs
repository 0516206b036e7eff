/*
 * Parses text back into a polyline: GeometrySerializers turns the string into a sequence of
 * two-number tuples, and each tuple becomes one vertex on the world XY plane.
 */
using Grasshopper.Kernel;
using DorvoTor.RhinoX.Serializers;
using Rhino.Geometry;
using System;
using Grasshopper.Kernel.Data;

namespace DorvoTor.Rhinocommon.GH.Converters;

public class StringToPolyline_GH : GH_Component
{
    #region GH_Stuff
    public StringToPolyline_GH() : base("String to Polyline 2D parser", "ToPl2d", "", "DorvoTor", "Parsers") { }
    public override Guid ComponentGuid => new Guid("716C9FAA-A796-4B41-87EC-8224B136A750");

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddTextParameter("string", "string", "Polyline in a string format of array with tuples", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Polyline", "Polyline", "", GH_ParamAccess.item);
    }
    #endregion

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        string points = string.Empty;

        if (!DA.GetData(0, ref points)) return;
        var pointsList = GeometrySerializers.StringToPolyline2d(points);

        // Vertices keep the parsed order, and an empty sequence gives a polyline with no points.
        var polyline = new Polyline();
        foreach (var point in pointsList)
            polyline.Add(new Point3d(point.Item1, point.Item2, 0));

        DA.SetData(0, polyline);
    }
}
