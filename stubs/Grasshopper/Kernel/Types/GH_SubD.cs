// Stand-in for Grasshopper.
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types;

public class GH_SubD : GH_Goo<SubD>, IGH_GeometricGoo
{
    public GH_SubD() { }

    public GH_SubD(SubD value) : base(value) { }

    public override string TypeName => "SubD";
}
