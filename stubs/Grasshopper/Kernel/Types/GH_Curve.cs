// Stand-in for Grasshopper.
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types;

public class GH_Curve : GH_Goo<Curve>, IGH_GeometricGoo
{
    public GH_Curve() { }

    public GH_Curve(Curve value) : base(value) { }

    public override string TypeName => "Curve";
}
