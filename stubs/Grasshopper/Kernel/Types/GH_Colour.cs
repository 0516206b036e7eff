// Stand-in for Grasshopper.
using System.Drawing;

namespace Grasshopper.Kernel.Types;

public class GH_Colour : GH_Goo<Color>
{
    public GH_Colour() { }

    public GH_Colour(Color value) : base(value) { }

    public override string TypeName => "Colour";
}
