/*
 * Feeds an unpacked preview geometry table into the display conduit inherited from
 * CustomPreview_GH, filters which named elements are visible, bakes them into Rhino when asked and
 * lists the preview names. The base class resets the conduit's container before each solution, and
 * this component then swaps in the unpacked one. After solving, the base applies the stored filter
 * again. The hide and show name lists are optional, and baking happens only while Bake is true.
 */
using Grasshopper.Kernel;
using DorvoTor.RhinoX.Preview;
using DorvoTor.RhinoX.Preview.Containers;
using System;
using System.Collections.Generic;

namespace DorvoTor.RhinoX.GH;

public class Conduit_GH : CustomPreview_GH
{
    public Conduit_GH()
        : base
        (
              "Conduit",
              "Conduit",
              "Custom DorvoTor conduit that displays elements of GeometryMainContainer",
              "DorvoTor",
              "PreviewHatch"
        )
    { }
    public override Guid ComponentGuid => new Guid("9ACD3BA6-0B44-4988-AA3D-EA7ECA6D720E");
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddGenericParameter("GeometryMainContainer", "GeometryMainContainer", "", GH_ParamAccess.item);
        pManager.AddTextParameter("Hide Elements Names", "Hide Elements Names", "", GH_ParamAccess.list);
        pManager.AddTextParameter("Show Elements Names", "Show Elements Names", "", GH_ParamAccess.list);
        pManager[1].Optional = true;
        pManager[2].Optional = true;
        pManager.AddBooleanParameter("Bake", "Bake", "", GH_ParamAccess.item, false);
        pManager[3].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddTextParameter("Preview object names", "Preview object names", "", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        var previewContainer = new PreviewGeometryTable_RH();

        var hideLayersFilter = new List<string>();
        var showLayersFilter = new List<string>();
        var bake = false;
        DA.GetData(0, ref previewContainer);
        DA.GetDataList(1, hideLayersFilter);
        DA.GetDataList(2, showLayersFilter);
        DA.GetData(3, ref bake);

        // Replaces the empty container the base class made in BeforeSolveInstance, so the conduit
        // draws only what this input holds.
        SetPreviewContainer(previewContainer.Unpack());

        PreviewFilter = new PreviewFilter_RH(hideLayersFilter, showLayersFilter);
        // The filter stays on the component, so AfterSolveInstance applies it to this same
        // container a second time.
        Conduit.PreviewContainer.UpdateVisibility(PreviewFilter);

        if (bake)
            Conduit.PreviewContainer.PutToRhino();

        DA.SetDataList(0,Conduit.PreviewContainer.GetPreviewNames());
    }
}
