/*
 * Groups exported geometry into nine typed lists: planes, 3D points, 2D hatches, 2D and 3D
 * polylines, texts, extrusions, meshes and glTF objects. Callers can test for emptiness, keep only
 * objects whose material id is in a given set, merge in another container, deep copy, or apply a
 * matrix. Add, FilterGeometriesByID and Transform change this instance, so callers that need the
 * original unchanged copy it first, as the instanced unpacking does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.Geometry.Document.Collections;

public class Geometries_Export :
    IDeepCopyable<Geometries_Export>,
    ITransformable<Geometries_Export>
{
    /// <summary>
    /// True only when all nine lists are empty; Any stops at the first element, so each check is
    /// cheap.
    /// </summary>
    public bool IsEmpty()
    {
        return !(Planes.Any()    ||
                 Points3D.Any()  ||
                 Hatches2D.Any() ||
                 Polylines2D.Any() ||
                 Polylines3D.Any() ||
                 Texts.Any()       ||
                 Extrusions.Any()  ||
                 Meshes.Any()      ||
                 GLTFs.Any());
    }

    public List<PlaneExport>     Planes     = [];
    public List<Point3DExport>   Points3D   = [];
    public List<Hatch2DExport>   Hatches2D  = [];
    public List<Polyline2DExport> Polylines2D = [];
    public List<Polyline3DExport> Polylines3D = [];
    public List<TextExport>        Texts       = [];
    public List<ExtrusionExport> Extrusions = [];
    public List<MeshExport>      Meshes     = [];
    public List<GLTFExport>      GLTFs      = [];

    /// <summary>
    /// Each kind is matched against the id for its own material type. Planes and points use the
    /// point id, polylines the stroke id, hatches, extrusions, meshes and glTFs the fill id, and
    /// texts the text id. Example: with idValues ["a"], a polyline whose stroke entry is "a" stays,
    /// and one whose entry is "b" or that has no entry is dropped. Each list is replaced by a new
    /// filtered list.
    /// </summary>
    public void FilterGeometriesByID(string[] idValues)
    {
        string         pointKey  = Identificators.MATERIAL_IDS[Identificators.MaterialType.Point];
        string         lineKey   = Identificators.MATERIAL_IDS[Identificators.MaterialType.Stroke];
        string         fillKey   = Identificators.MATERIAL_IDS[Identificators.MaterialType.Fill];
        string         textKey   = Identificators.MATERIAL_IDS[Identificators.MaterialType.Text];

        Planes     = FilterByAttribute(Planes,     idValues, pointKey);
        Points3D   = FilterByAttribute(Points3D,   idValues, pointKey);
        Hatches2D  = FilterByAttribute(Hatches2D, idValues, fillKey);
        Polylines2D = FilterByAttribute(Polylines2D, idValues, lineKey);
        Polylines3D = FilterByAttribute(Polylines3D, idValues, lineKey);
        Extrusions = FilterByAttribute(Extrusions, idValues, fillKey);
        Texts      = FilterByAttribute(Texts,      idValues, textKey);
        Meshes     = FilterByAttribute(Meshes,     idValues, fillKey);
        GLTFs      = FilterByAttribute(GLTFs,      idValues, fillKey);
    }

    private static List<T> FilterByAttribute<T>(IEnumerable<T> objects, string[] ids, string key)
        where T : IObjectAttributes
    {
        return objects.Where(o => HasAttribute(o, ids, key)).ToList();
    }

    /// <summary>
    /// An object without the key fails the match; a value that is not a string becomes null, which
    /// matches only if ids holds null.
    /// </summary>
    private static bool HasAttribute(IObjectAttributes oa, string[] ids, string key)
    {
        return oa.Atts.TryGetValue(key, out object val) &&
               ids.Contains(val as string);
    }


    /// <summary>
    /// Appends the other container's objects by reference rather than as copies, so both containers
    /// then share them; returns this so calls can be chained.
    /// </summary>
    public Geometries_Export Add(Geometries_Export another)
    {
        Planes.AddRange(another.Planes);
        Points3D.AddRange(another.Points3D);
        Hatches2D.AddRange(another.Hatches2D);
        Polylines2D.AddRange(another.Polylines2D);
        Polylines3D.AddRange(another.Polylines3D);
        Extrusions.AddRange(another.Extrusions);
        Meshes.AddRange(another.Meshes);
        Texts.AddRange(another.Texts);
        GLTFs.AddRange(another.GLTFs);

        return this;
    }

    /// <summary>
    /// Each element is copied with its own DeepCopy, and the result shares no lists with this
    /// container.
    /// </summary>
    public Geometries_Export DeepCopy()
    {
        return new Geometries_Export {
            Planes      = Planes.Select(o => o.DeepCopy()).ToList(),
            Points3D    = Points3D.Select(o => o.DeepCopy()).ToList(),
            Hatches2D   = Hatches2D.Select(o => o.DeepCopy()).ToList(),
            Polylines2D = Polylines2D.Select(o => o.DeepCopy()).ToList(),
            Polylines3D = Polylines3D.Select(o => o.DeepCopy()).ToList(),
            Extrusions  = Extrusions.Select(o => o.DeepCopy()).ToList(),
            Texts       = Texts.Select(o => o.DeepCopy()).ToList(),
            Meshes      = Meshes.Select(o => o.DeepCopy()).ToList(),
            GLTFs       = GLTFs.Select(o => o.DeepCopy()).ToList(),
        };
    }

    /// <summary>
    /// Changes this container and returns it. Planes and points are replaced with copies whose
    /// plane or point is set to the transformed value.
    /// </summary>
    public Geometries_Export Transform(Matrix3D matrix)
    {
        Planes = Planes.Select(o => {
                                   PlaneExport rtn = o.DeepCopy();
                                   rtn.Plane = rtn.Plane.Transform(matrix);
                                   return rtn;
                               })
                       .ToList();

        Points3D = Points3D.Select(o => {
                               Point3DExport rtn = o.DeepCopy();
                               rtn.Pt3 = rtn.Pt3.Transform(matrix);
                               return rtn;
                           })
                           .ToList();

        // Here Transform is called on the held polyline, hatch, extrusion and mesh objects
        // themselves and its result is not stored, unlike the planes and points above.
        foreach (Polyline3DExport pl3 in Polylines3D)
        {
            pl3.Pl3.Transform(matrix);
        }

        foreach (Polyline2DExport pl2 in Polylines2D)
        {
            pl2.Pl2.Transform(matrix);
        }

        foreach (Hatch2DExport f2 in Hatches2D)
        {
            f2.H2.Transform(matrix);
        }

        foreach (ExtrusionExport ext in Extrusions)
        {
            ext.Extrusion.Transform(matrix);
        }

        foreach (MeshExport msh in Meshes)
        {
            msh.Mesh.Transform(matrix);
        }

        // Texts keep their object; only the plane of the held Text3D is reassigned to the
        // transformed plane.
        foreach (TextExport txt in Texts)
        {
            txt.Text3D.Plane = txt.Text3D.Plane.Transform(matrix);
        }

        return this;
    }
}
