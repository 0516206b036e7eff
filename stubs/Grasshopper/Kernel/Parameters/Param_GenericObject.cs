// Stand-in for Grasshopper.
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters;

public class Param_GenericObject : GH_PersistentParam<IGH_Goo> { }
