// Stand-in for Grasshopper.
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data;

public interface IGH_Structure
{
    int DataCount { get; }
    bool IsEmpty { get; }
    IEnumerable<IGH_Goo> AllData(bool skipNulls);
}
