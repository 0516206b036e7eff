// Stand-in for Grasshopper.
namespace Grasshopper.Kernel.Types;

public class GH_Number : GH_Goo<double>
{
    public GH_Number() { }

    public GH_Number(double value) : base(value) { }

    public override string TypeName => "Number";
}
