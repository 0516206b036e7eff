/*
 * Turns an input curve into a polyline and returns it as text through project extension methods;
 * the output's description calls the format an array of tuples.
 */
using Grasshopper.Kernel;
using DorvoTor.RhinoX.Extensions;
using Rhino.Geometry;
using System;
using Grasshopper.Kernel.Data;

namespace DorvoTor.Rhinocommon.GH.Converters;

public class PolylineToString_GH : GH_Component
{
    #region GH_Stuff
    public PolylineToString_GH() : base("Polyline to String 2D parser", "PlToTxt2d", "", "DorvoTor", "Parsers") { }
    public override Guid ComponentGuid => new Guid("56A82408-8403-4ABD-950A-655F117AFE32");

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddCurveParameter("Polyline", "Polyline", "", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddTextParameter("string", "string", "Polyline in a string format of array with tuples", GH_ParamAccess.item);
    }
    #endregion

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        Curve curve = null;

        // Without a curve the iteration stops and the output stays empty.
        if (!DA.GetData(0, ref curve)) return;

        // ToPolyline and ConvertPolylineToString come from DorvoTor.RhinoX.Extensions, which
        // decide how curves that aren't already polylines are converted.
        var polyline = curve.ToPolyline();
        var points = polyline.ConvertPolylineToString();

        DA.SetData(0, points);
    }
}
