// Stand-in for Grasshopper.
namespace Grasshopper.Kernel.Types;

public class GH_Integer : GH_Goo<int>
{
    public GH_Integer() { }

    public GH_Integer(int value) : base(value) { }

    public override string TypeName => "Integer";
}
