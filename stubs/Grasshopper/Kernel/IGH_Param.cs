// Stand-in for Grasshopper.
using System.Collections;
using Grasshopper.Kernel.Data;

namespace Grasshopper.Kernel;

public interface IGH_Param : IGH_ActiveObject
{
    GH_ParamAccess Access { get; set; }
    bool Optional { get; set; }
    IGH_Structure VolatileData { get; }
    int VolatileDataCount { get; }
    void AddVolatileData(GH_Path path, int index, object data);
    void AddVolatileDataList(GH_Path path, IEnumerable list);
    void CollectData();
    void ClearData();
}
