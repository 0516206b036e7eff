/*
 * Draws one curve per iteration in the viewport through the conduit inherited from
 * CustomPreview_GH. The base class swaps in a fresh container before each solution. Every
 * iteration then adds its curve to that container, so what is drawn follows the latest solution's
 * inputs. PreviewOn turns the conduit on or off for the whole component.
 */
using Grasshopper.Kernel;
using DorvoTor.RhinoX.Preview.Conduits;
using DorvoTor.RhinoX.Preview.PreviewTypes;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Drawing;
using Grasshopper.Kernel.Data;

namespace DorvoTor.RhinoX.GH;

public class CurvePreview_GH : CustomPreview_GH
{
    public CurvePreview_GH() : base("Curve PreviewHatch", "Curve PreviewHatch", "Description", "DorvoTor", "PreviewHatch") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddCurveParameter("Curve", "Crv", "", GH_ParamAccess.item);
        pManager.AddColourParameter("Color", "Color", "", GH_ParamAccess.item, Color.HotPink);
        pManager.AddIntegerParameter("Width", "Width", "", GH_ParamAccess.item, 1);
        pManager.AddTextParameter("Text", "Text", "", GH_ParamAccess.item);
        pManager.AddBooleanParameter("IsBackgroundOn", "Bg", "", GH_ParamAccess.item, false);
        pManager.AddBooleanParameter("PreviewOn", "PreviewOn", "", GH_ParamAccess.item, true);

        // Only Width, Text and Background are optional; Width falls back to 1 when nothing is
        // connected.
        pManager[2].Optional = true;
        pManager[3].Optional = true;
        pManager[4].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager) { }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        Curve curve = null;
        Color color = Color.White;
        int width = 0;
        string text = null;
        bool isBackgroundOn = false;
        bool previewOn = false;

        // These early returns add nothing, but the container has still been reset, so a missing
        // curve, colour or width means nothing is drawn for that iteration.
        if (!DA.GetData(0, ref curve)) return;
        if (!DA.GetData(1, ref color)) return;
        if (!DA.GetData(2, ref width)) return;
        DA.GetData(3, ref text);
        DA.GetData(4, ref isBackgroundOn);
        DA.GetData(5, ref previewOn);


        if (previewOn)
            EnableConduit();
        else
            DisbleConduit();

        if (previewOn)
            Conduit.PreviewContainer.Curves.Add(new CurvePreview_RH(curve, color, width, "Curve"));
    }
    public override Guid ComponentGuid => new Guid("9EF280A0-2D03-446C-A3C8-FBDAB606FD4D");
}
