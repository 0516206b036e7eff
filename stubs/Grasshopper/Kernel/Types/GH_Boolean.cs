// Stand-in for Grasshopper.
namespace Grasshopper.Kernel.Types;

public class GH_Boolean : GH_Goo<bool>
{
    public GH_Boolean() { }

    public GH_Boolean(bool value) : base(value) { }

    public override string TypeName => "Boolean";
}
