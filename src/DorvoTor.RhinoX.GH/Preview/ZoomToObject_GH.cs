/*
 * Moves the active viewport so that the input geometry fills it, but only in a solution where
 * Trigger is true; with false or missing inputs the view stays as it was.
 */
using Grasshopper.Kernel;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Drawing;

namespace DorvoTor.Rhinocommon.GH.Preview;

public class ZoomToObject_GH : GH_Component
{
	public ZoomToObject_GH() : base("ZoomToObjectComponent", "Zoom", "Once triggered, changes camera to the object in the input", "DorvoTor", "Utilities") { }

	#region Inputs/Outputs
	protected override void RegisterInputParams(GH_InputParamManager pManager)
	{
		pManager.AddGeometryParameter("GeometryMainContainer", "Geo", "GeometryMainContainer to zoom to.", GH_ParamAccess.item);
		pManager.AddBooleanParameter("Trigger", "T", "Works if true.", GH_ParamAccess.item);
	}

	protected override void RegisterOutputParams(GH_OutputParamManager pManager) { }
	#endregion

	protected override void SolveInstance(IGH_DataAccess DA)
	{
		GeometryBase geometry = null;
		bool trigger = false;
		if (!DA.GetData(0, ref geometry)) return;
		if (!DA.GetData(1, ref trigger)) return;
		if (!trigger) return;

		// Passing true asks for the accurate bounding box, which is slower but tighter than the
		// estimate, so the zoom frames the object closely.
		var boundingBox = geometry.GetBoundingBox(true);
		RhinoView view = RhinoDoc.ActiveDoc.Views.ActiveView;
		view.ActiveViewport.ZoomBoundingBox(boundingBox);
		// Redraw shows the new camera at once instead of waiting for the next repaint.
		view.Redraw();
	}
	protected override Bitmap Icon => null;
	public override Guid ComponentGuid => new Guid("54501699-9774-402D-A686-864A598F2A76");
}
