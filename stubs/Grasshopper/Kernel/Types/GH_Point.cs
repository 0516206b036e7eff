// Stand-in for Grasshopper.
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types;

public class GH_Point : GH_Goo<Point3d>, IGH_GeometricGoo
{
    public GH_Point() { }

    public GH_Point(Point3d value) : base(value) { }

    public override string TypeName => "Point";
}
