/*
 * Hands one hatch, a list of colour stops and two reference points to the preview container, which
 * builds the gradient fill that the conduit draws. The hatch usually comes from the Hatches2D
 * component and the stops from Color Stop, both through generic inputs. Because CustomPreview_GH
 * resets the container before each solution, only the current solution's gradients are shown. The
 * reference points are read as linear or radial depending on the is linear input.
 */
using Grasshopper.Kernel;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DorvoTor.RhinoX.GH;

public class GradientHatch_GH : CustomPreview_GH
{
    public GradientHatch_GH() : base("Gradient hatch", "Gradient hatch", "Description", "DorvoTor", "PreviewHatch") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddGenericParameter("Hatches2D", "Hatches2D", "", GH_ParamAccess.item);
        pManager.AddGenericParameter("Color stops", "Color stops", "", GH_ParamAccess.list);
        pManager.AddPointParameter("Pt1", "Pt1", "", GH_ParamAccess.item);
        pManager.AddPointParameter("Pt2", "Pt2", "", GH_ParamAccess.item);
        pManager.AddBooleanParameter("is linear", "is linear", "", GH_ParamAccess.item);
        pManager.AddNumberParameter("Repeat", "Repeat", "", GH_ParamAccess.item);
        pManager.AddNumberParameter("boundary thickness", "boundary thickness", "", GH_ParamAccess.item);
        pManager.AddColourParameter("boundary color", "boundary color", "", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager) { }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        Hatch hatch = null;
        List<ColorStop> colorStops = new List<ColorStop>();
        Point3d linearOrRadialPt1 = Point3d.Unset;
        Point3d linearOrRadialPt2 = Point3d.Unset;
        bool isLinear = false;
        double repeat = 0;
        double boundaryThickness = 0;
        Color boundaryColor = Color.White;

        if (!DA.GetData(0, ref hatch)) return;
        // The hatch, the stops and both points are required; if any fails to arrive, the iteration
        // returns before anything is added to the preview.
        if (!DA.GetDataList(1, colorStops)) return;
        if (!DA.GetData(2, ref linearOrRadialPt1)) return;
        if (!DA.GetData(3, ref linearOrRadialPt2)) return;
        DA.GetData(4, ref isLinear);
        DA.GetData(5, ref repeat);
        DA.GetData(6, ref boundaryThickness);
        DA.GetData(7, ref boundaryColor);

        // Repeat and boundary thickness are narrowed to float for Preview, which keeps about seven
        // significant digits.
        Conduit.PreviewContainer.Preview(hatch, colorStops, linearOrRadialPt1, linearOrRadialPt2, isLinear, (float)repeat, (float)boundaryThickness, boundaryColor);
    }
    public override Guid ComponentGuid => new Guid("2B5E36BF-4F33-4FF1-B1F9-98CE4DB4AB2E");
}
