// Stand-in for Grasshopper.
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types;

public class GH_Surface : GH_Goo<Surface>, IGH_GeometricGoo
{
    public GH_Surface() { }

    public GH_Surface(Surface value) : base(value) { }

    public override string TypeName => "Surface";
}
