/*
 * Packs a colour and a gradient position into one Rhino ColorStop and outputs it as generic data,
 * so a list of such stops can feed the Color stops input of the gradient hatch component.
 */
using Grasshopper.Kernel;
using Rhino.Display;
using System;

namespace DorvoTor.RhinoX.GH;

public class ColorStop_GH : GH_Component
{
    #region GH_Stuff
    public ColorStop_GH() : base("Color Stop", "Color Stop", "Description", "DorvoTor", "PreviewHatch") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddColourParameter("Color", "Color", "", GH_ParamAccess.item);
        pManager.AddNumberParameter("param t", "param t", "", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.Register_GenericParam("Color stop", "Color stop", "");
    }

    public override Guid ComponentGuid => new Guid("53D67AF8-519B-4168-BEA9-7B19A2F74776");
    #endregion

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        System.Drawing.Color color = default;
        double param = 0;

        DA.GetData(0, ref color);
        DA.GetData(1, ref param);

        // ColorStop pairs the colour with position t along the gradient, and this component uses
        // the incoming number without clamping it.
        DA.SetData(0, new ColorStop(color, param));
    }
}
