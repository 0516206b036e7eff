// Stand-in for Grasshopper.
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters;

public class Param_Colour : GH_PersistentParam<GH_Colour> { }
