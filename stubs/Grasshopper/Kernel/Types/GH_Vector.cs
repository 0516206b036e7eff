// Stand-in for Grasshopper.
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types;

public class GH_Vector : GH_Goo<Vector3d>
{
    public GH_Vector() { }

    public GH_Vector(Vector3d value) : base(value) { }

    public override string TypeName => "Vector";
}
