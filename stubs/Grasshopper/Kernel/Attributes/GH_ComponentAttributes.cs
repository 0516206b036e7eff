// Stand-in for Grasshopper.
namespace Grasshopper.Kernel.Attributes;

public class GH_ComponentAttributes : GH_Attributes<IGH_Component>
{
    public GH_ComponentAttributes(IGH_Component component) : base(component) { }
}
