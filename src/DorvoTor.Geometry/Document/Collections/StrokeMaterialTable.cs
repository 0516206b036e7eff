/*
 * Stroke-material table whose DeepCopy fills a new table through Add(key, value). This keeps every
 * key exactly as stored and copies each material with its own DeepCopy.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Preview.Materials;

namespace DorvoTor.Geometry.Document.Collections;

public class StrokeMaterialTable : NameBasedTable<StrokeMaterial>, IDeepCopyable<StrokeMaterialTable>
{
    public StrokeMaterialTable DeepCopy()
    {
        var result = new StrokeMaterialTable();

        foreach (var p in this)
            result.Add(p.Key, p.Value.DeepCopy());

        return result;
    }
}
