// Stand-in for Grasshopper: a data tree, here a single branch.
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data;

public class GH_Structure<T> : IGH_Structure where T : IGH_Goo
{
    private readonly List<T> _data = new();

    public int DataCount => _data.Count;
    public bool IsEmpty => _data.Count == 0;

    public void Append(T data) => _data.Add(data);

    public void Clear() => _data.Clear();

    public IEnumerable<IGH_Goo> AllData(bool skipNulls) => _data.Where(d => !skipNulls || d != null).Cast<IGH_Goo>();
}
