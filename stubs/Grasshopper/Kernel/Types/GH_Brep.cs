// Stand-in for Grasshopper.
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types;

public class GH_Brep : GH_Goo<Brep>, IGH_GeometricGoo
{
    public GH_Brep() { }

    public GH_Brep(Brep value) : base(value) { }

    public override string TypeName => "Brep";
}
