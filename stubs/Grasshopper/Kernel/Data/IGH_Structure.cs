// Stand-in for Grasshopper.
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data;

public interface IGH_Structure
{
    IEnumerable<IGH_Goo> AllData(bool skipNulls);
}
