/*
 * Pairs one plain geometry container with a list of instanced containers, so that filtering and
 * deep copying reach both; each instanced container also carries its nested instances.
 */
using System.Collections.Generic;
using DorvoTor.Collections;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Common.Interfaces;
using System.Linq;
using System.Text.Json.Serialization;

namespace DorvoTor.Geometry.Document.Collections;

public class GeometryTable :
    IDeepCopyable<GeometryTable>
{
    /// <summary>
    /// Filtering is forwarded to each instance, which also filters its own nested instances.
    /// </summary>
    public void FilterGeometriesByID(string[] ids)
    {
        Geometry.FilterGeometriesByID(ids);
        foreach (InstancedGeometries_Export instance in InstancedGeometries)
        {
            instance.FilterGeometriesByID(ids);
        }
    }
    
    public GeometryTable DeepCopy()
    {
        return new GeometryTable {
            Geometry           = Geometry.DeepCopy(),
            InstancedGeometries = InstancedGeometries.Select(x => x.DeepCopy()).ToList()
        };
    }

    public Geometries_Export Geometry { get; set; } = new();

    public List<InstancedGeometries_Export> InstancedGeometries { get; set; } = new();
}
