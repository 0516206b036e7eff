/*
 * Produces an independent copy of a name-keyed table of fill materials, copying each material with
 * its own DeepCopy under the same key.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Preview.Materials;

namespace DorvoTor.Geometry.Document.Collections;

public class FillMaterialTable : NameBasedTable<FillMaterial>,
                                 IDeepCopyable<FillMaterialTable>
{
    public FillMaterialTable DeepCopy()
    {
        FillMaterialTable table = new();

        foreach ((string key, FillMaterial value) in this)
        {
            table.Add(key, value.DeepCopy());
        }

        return table;
    }
}
