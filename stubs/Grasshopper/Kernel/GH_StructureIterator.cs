// Stand-in for Grasshopper: the data access handed to SolveInstance, one iteration: an item input gives its first item.
using System.Collections;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel;

internal class GH_StructureIterator : IGH_DataAccess
{
    private readonly GH_Component _owner;

    internal GH_StructureIterator(GH_Component owner) => _owner = owner;

    public bool GetData<T>(int index, ref T destination)
    {
        var goo = Input(index)?.VolatileData.AllData(false).FirstOrDefault();
        return goo != null && Cast(goo, ref destination);
    }

    public bool GetDataList<T>(int index, List<T> list)
    {
        var param = Input(index);
        if (param == null) return false;
        foreach (var goo in param.VolatileData.AllData(true))
        {
            T item = default;
            if (Cast(goo, ref item)) list.Add(item);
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

    private bool Cast<T>(IGH_Goo goo, ref T destination)
    {
        if (GH_Convert.CastGoo(goo, ref destination)) return true;
        _owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Data conversion failed from {goo.TypeName} to {typeof(T).Name}");
        return false;
    }
}
