// Stand-in for Grasshopper.
using System.Collections;

namespace Grasshopper.Kernel;

public interface IGH_DataAccess
{
    bool GetData<T>(int index, ref T destination);
    bool GetDataList<T>(int index, List<T> list);
    bool SetData(int paramIndex, object data);
    bool SetDataList(int paramIndex, IEnumerable data);
}
