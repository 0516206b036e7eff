/*
 * Builds hatches from closed boundary curves using a pattern index, a rotation and a scale. It
 * previews each hatch with a fill colour and an outline colour. It also outputs the hatches for
 * use downstream, for example by the gradient hatch component. Iterations add to the container
 * that CustomPreview_GH resets before each solution.
 */
using Grasshopper.Kernel;
using DorvoTor.Common;
using DorvoTor.RhinoX.Preview.PreviewTypes;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel.Data;

namespace DorvoTor.RhinoX.GH;

public class Hatch_GH : CustomPreview_GH
{
    public Hatch_GH() : base("Hatches2D", "Hatches2D", "Description", "DorvoTor", "PreviewHatch") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddCurveParameter("Curves", "Curves", "", GH_ParamAccess.list);
        // The index selects an entry in the document's hatch pattern table and is passed to
        // Hatch.Create unchanged.
        pManager.AddIntegerParameter("Hatches2D Pattern Index", "Hatches2D Pattern Index", "", GH_ParamAccess.item);
        pManager.AddNumberParameter("Rotation Radians", "Rotation Radians", "", GH_ParamAccess.item);
        pManager.AddNumberParameter("Scale", "Scale", "", GH_ParamAccess.item);
        pManager.AddColourParameter("Color", "Color", "", GH_ParamAccess.item, Constants.COLOR);
        pManager.AddColourParameter("Color Polyline", "Color Polyline", "", GH_ParamAccess.item, Constants.COLOR);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Hatches2D", "Hatches2D", "", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        var curves = new List<Curve>();
        var index = 0;
        double rotationRadians = 0;
        var scale = 0d;
        var color = Constants.COLOR;
        var colorPolyline = Constants.COLOR;

        if (!DA.GetDataList(0, curves)) return;
        DA.GetData(1, ref index);
        DA.GetData(2, ref rotationRadians);
        DA.GetData(3, ref scale);
        DA.GetData(4, ref color);
        DA.GetData(5, ref colorPolyline);

        // Hatch.Create can return several hatches from one set of curves, or null when the curves
        // can't form any; null ends the iteration with nothing previewed or output.
        var hatches = Hatch.Create(curves, index, rotationRadians, scale, Constants.PRECISE_TOLERANCE);
        if (hatches == null) return;

        foreach (var hatch in hatches)
            Conduit.PreviewContainer.Hatches.Add(new HatchPreview_RH(hatch, color, colorPolyline, "hatch"));

        DA.SetDataList(0, hatches);
    }
    public override Guid ComponentGuid => new Guid("DA4A206A-B469-43B8-AB7F-259BC8BD835C");
}
