// Stand-in for Grasshopper.
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types;

public class GH_Line : GH_Goo<Line>, IGH_GeometricGoo
{
    public GH_Line() { }

    public GH_Line(Line value) : base(value) { }

    public override string TypeName => "Line";
}
