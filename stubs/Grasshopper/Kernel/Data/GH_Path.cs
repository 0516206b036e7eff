// Stand-in for Grasshopper: the path of a branch in a data tree.
namespace Grasshopper.Kernel.Data;

public class GH_Path
{
    public GH_Path(params int[] path) { }
}
