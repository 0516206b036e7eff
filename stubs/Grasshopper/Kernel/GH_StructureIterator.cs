// Stand-in for Grasshopper: the data access handed to SolveInstance, one iteration: an item input gives its first item.
using System.Collections;
using Grasshopper.Kernel.Data;

namespace Grasshopper.Kernel;

internal class GH_StructureIterator : IGH_DataAccess
{
    private readonly GH_Component _owner;

    internal GH_StructureIterator(GH_Component owner) => _owner = owner;

    public bool GetData<T>(int index, ref T destination)
    {
        var goo = Input(index)?.VolatileData.AllData(false).FirstOrDefault();
        return goo != null && GH_Convert.CastGoo(goo, ref destination, _owner);
    }

    public bool GetDataList<T>(int index, List<T> list)
    {
        var param = Input(index);
        if (param == null) return false;
        foreach (var goo in param.VolatileData.AllData(true))
        {
            T item = default;
            if (GH_Convert.CastGoo(goo, ref item, _owner)) list.Add(item);
        }
        return true;
    }

    public bool SetData(int paramIndex, object data) => SetDataList(paramIndex, new[] { data });

    public bool SetDataList(int paramIndex, IEnumerable data)
    {
        if (paramIndex < 0 || paramIndex >= _owner.Params.Output.Count) return false;
        var param = _owner.Params.Output[paramIndex];
        param.ClearData();
        param.AddVolatileDataList(new GH_Path(0), data);
        return true;
    }

    private IGH_Param Input(int index) => index >= 0 && index < _owner.Params.Input.Count ? _owner.Params.Input[index] : null;
}
