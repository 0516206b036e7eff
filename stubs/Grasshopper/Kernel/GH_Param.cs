// Stand-in for Grasshopper: a parameter holds one branch of goo of its own type.
using System.Collections;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel;

public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param where T : class, IGH_Goo
{
    protected GH_Structure<T> m_data = new();

    public GH_ParamAccess Access { get; set; }
    public bool Optional { get; set; }
    public IGH_Structure VolatileData => m_data;
    public int VolatileDataCount => m_data.DataCount;
    public override Guid ComponentGuid => GetType().GUID;

    // Items are appended to the one branch in the order they come.
    public void AddVolatileData(GH_Path path, int index, object data)
    {
        if (Convert(data, out var item)) m_data.Append(item);
    }

    public void AddVolatileDataList(GH_Path path, IEnumerable list)
    {
        foreach (var data in list) AddVolatileData(path, 0, data);
    }

    public virtual void CollectData() { }

    public void ClearData()
    {
        m_data.Clear();
        ClearRuntimeMessages();
    }

    // Data is turned into goo, then cast to this parameter's goo type; null stays a null item.
    protected bool Convert(object data, out T item)
    {
        item = null;
        var goo = GH_Convert.ToGoo(data);
        return goo == null || GH_Convert.CastGoo(goo, ref item, this);
    }
}
