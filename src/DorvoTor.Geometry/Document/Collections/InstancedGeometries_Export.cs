/*
 * Describes geometry placed several times: one Geometries_Export drawn once for each matrix in
 * Transformations, plus optional nested instances placed relative to each of those placements.
 * Unpack flattens the whole tree into a single container of transformed copies and leaves the
 * source unchanged.
 */
using System.Collections.Generic;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Mathematics;
using System.Linq;

namespace DorvoTor.Geometry.Document.Collections;

public class InstancedGeometries_Export : IDeepCopyable<InstancedGeometries_Export>
{
    public Geometries_Export     Geometry        { get; set; }
    public List<Matrix3D>                   Transformations { get; set; }
    public List<InstancedGeometries_Export> NestedInstances { get; set; }

    public InstancedGeometries_Export()
    {
        Geometry        = new Geometries_Export();
        Transformations = new List<Matrix3D>();
        NestedInstances = null;
    }

    /// <summary>
    /// A null nestedInstances leaves NestedInstances null, and Unpack and filtering then skip
    /// nesting.
    /// </summary>
    public InstancedGeometries_Export(Geometries_Export previewContainer,
                                      IEnumerable<Matrix3D>        transformations,
                                      IEnumerable<InstancedGeometries_Export> nestedInstances = null)
    {
        Geometry        = previewContainer;
        Transformations = transformations.ToList();
        NestedInstances = nestedInstances?.ToList();
    }

    public Geometries_Export Unpack()
    {
        var unpacked = new Geometries_Export();
        UnpackInstancedPreview(this, unpacked);
        return unpacked;
    }

    /// <summary>
    /// parentMatrices is null only at the top call, where it becomes the identity. Example: 1
    /// parent and 3 transformations give 3 copies; a nested instance with 2 transformations is then
    /// called with those 3 composed matrices and adds 3 × 2 = 6 copies.
    /// </summary>
    private static void UnpackInstancedPreview(InstancedGeometries_Export instancedPreview,
                                               Geometries_Export         unpacked,
                                               List<Matrix3D>      parentMatrices = null)
    {
        parentMatrices ??= new List<Matrix3D> { Matrix3D.Identity };

        foreach (var parentMatrix in parentMatrices)
        {
            foreach (var transformation in instancedPreview.Transformations)
            {
                Matrix3D composedMatrix = parentMatrix * transformation;

                // The copy is needed because Transform changes the container it is called on;
                // without it the shared source geometry would be altered.
                Geometries_Export transformedPreview = instancedPreview.Geometry.DeepCopy();
                transformedPreview.Transform(composedMatrix);

                unpacked.Add(transformedPreview);
            }

            if (instancedPreview.NestedInstances != null)
            {
                // With no transformations this list stays empty, so nested instances add nothing.
                var composedMatrices = new List<Matrix3D>();
                foreach (var transformation in instancedPreview.Transformations)
                {
                    composedMatrices.Add(parentMatrix * transformation);
                }

                foreach (var nestedPreview in instancedPreview.NestedInstances)
                {
                    UnpackInstancedPreview(nestedPreview, unpacked, composedMatrices);
                }
            }
        }
    }

    public void FilterGeometriesByID(string[] ids)
    {
        Geometry.FilterGeometriesByID(ids);
        NestedInstances?.ForEach(o => o.FilterGeometriesByID(ids));
    }

    public InstancedGeometries_Export DeepCopy()
    {
        // Transformations goes into a new list, so adding or removing matrices on the copy leaves
        // the original list alone.
        var instancedCopy = new InstancedGeometries_Export
        {
            Geometry        = Geometry.DeepCopy(),
            Transformations = new List<Matrix3D>(Transformations),
            NestedInstances = NestedInstances?.Select(o => o.DeepCopy()).ToList()
        };

        return instancedCopy;
    }
}
