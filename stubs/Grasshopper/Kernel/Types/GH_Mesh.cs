// Stand-in for Grasshopper.
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types;

public class GH_Mesh : GH_Goo<Mesh>, IGH_GeometricGoo
{
    public GH_Mesh() { }

    public GH_Mesh(Mesh value) : base(value) { }

    public override string TypeName => "Mesh";
}
