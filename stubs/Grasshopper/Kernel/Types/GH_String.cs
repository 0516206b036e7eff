// Stand-in for Grasshopper.
namespace Grasshopper.Kernel.Types;

public class GH_String : GH_Goo<string>
{
    public GH_String() { }

    public GH_String(string value) : base(value) { }

    public override string TypeName => "Text";
}
