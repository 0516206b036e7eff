/*
 * Reads every object on one layer of the active Rhino document, hidden ones included, and outputs
 * their geometry as a list. The layer is found by exact match on its full path. When no layer
 * matches, the component raises a warning and outputs nothing.
 */
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Linq;

namespace DorvoTor.Rhinocommon.GH;

public class GeometryPipeline_GH : GH_Component
{
    #region GH_Stuff
    public GeometryPipeline_GH() : base("GeometryPipeline_GH", "GeoPipeline_GH", "", "DorvoTor", "Helpers") { }
    public override Guid ComponentGuid => new Guid("6ADCA557-3890-4B84-92E5-9F3689DD1BF9");

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddTextParameter("Layer full path", "Layer full path", "", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("GeometryMainContainer from layer", "GeometryMainContainer from layer", "", GH_ParamAccess.list);
    }
    #endregion

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        var layerName = string.Empty;
        if (!DA.GetData(0, ref layerName)) return;
        var doc = RhinoDoc.ActiveDoc;

        // FullPath joins layer names with Rhino's "::" separator, so a nested layer must be given
        // as Parent::Child, spelled and cased exactly.
        var layer = doc.Layers.FirstOrDefault(o => o.FullPath == layerName);
        if (layer == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Layer with given path wasn't found in active document");
            return;
        }

        var settings = new ObjectEnumeratorSettings();
        // Without this flag, hidden objects on the layer would be left out of the list.
        settings.HiddenObjects = true;
        settings.LayerIndexFilter = layer.Index;
        var objects = doc.Objects.GetObjectList(settings);
        // Only the geometry of each object is passed on; its attributes, such as name or colour,
        // are not.
        DA.SetDataList(0, objects.Select(o => o.Geometry));
    }
}
