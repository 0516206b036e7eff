// Stand-in for Grasshopper: persistent data (a default) is what an input without other data collects.
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel;

public abstract class GH_PersistentParam<T> : GH_Param<T> where T : class, IGH_Goo
{
    public GH_Structure<T> PersistentData { get; } = new();

    public bool SetPersistentData(params object[] values)
    {
        PersistentData.Clear();
        foreach (var value in values)
        {
            if (!Convert(value, out var item)) return false;
            PersistentData.Append(item);
        }
        return true;
    }

    public override void CollectData()
    {
        if (m_data.IsEmpty)
            foreach (var item in PersistentData.AllData(false)) m_data.Append((T)item);
    }
}
