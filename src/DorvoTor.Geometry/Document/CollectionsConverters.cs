/*
 * Converts geometry between the stored export form and the preview form, in both directions. Going
 * to previews, each export object's material is looked up by the name kept in its attributes, and
 * objects whose lookup returns null are dropped. Instanced groups are converted recursively along
 * with their transformations and nested groups. Going to export, each preview becomes an export
 * object and its material is collected into a new MaterialTable; for instanced groups the nested
 * tables are merged, so one table covers the whole tree.
 */
using DorvoTor.Geometry.Document.Collections;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Primitives;
using DorvoTor.Geometry.Preview;
using DorvoTor.Geometry.Preview.Containers;
using DorvoTor.Geometry.Preview.Materials;

namespace DorvoTor.Geometry.Document;

public static class CollectionsConverters
{
    /// <summary>
    /// Flat geometry and every instanced group resolve materials against the document's one
    /// MaterialTable. Apart from planes, an object appears in the result only if its material
    /// resolves to non-null there.
    /// </summary>
    public static PreviewGeometryTable Convert(GeometryDoc file3D)
    {
        var materials = file3D.Materials;
        var preview = ToPreviewContainer(file3D.Geometries.Geometry, materials);
        var instancedProviews = ToInstancedPreviewContainer(file3D.Geometries.InstancedGeometries, materials);
        return new PreviewGeometryTable(preview, instancedProviews);
    }

    private static List<InstancedPreviewContainer> ToInstancedPreviewContainer(IEnumerable<InstancedGeometries_Export> instancedContainers, MaterialTable materials)
    {
        var instancedPreviewContainers = new List<InstancedPreviewContainer>();
        foreach (var ige in instancedContainers)
        {
            var instancedPreview = ToInstancedPreviewContainer(ige, materials);
            instancedPreviewContainers.Add(instancedPreview);
        }

        return instancedPreviewContainers;
    }
    
    /// <summary>
    /// Recursive: the group's own geometry goes through ToPreviewContainer and each nested group
    /// through this same method, while the transformations are passed on as they are.
    /// </summary>
    public static  InstancedPreviewContainer ToInstancedPreviewContainer(InstancedGeometries_Export ige, MaterialTable materials)
    {
        var geo = ToPreviewContainer(ige.Geometry, materials);
        // When NestedInstances is null, instances stays null rather than empty. Select is
        // deferred, so nested groups are converted only when the resulting sequence is enumerated.
        var instances = ige.NestedInstances?.Select(o => ToInstancedPreviewContainer(o, materials));
        
        
        return new InstancedPreviewContainer(geo, ige.Transformations, instances);
    }


    /// <summary>
    /// Walks each geometry kind in turn and wraps every object in its preview type. Apart from
    /// planes, an object needs a resolved material and is skipped when the lookup returns null, so
    /// the result can hold fewer items than the input.
    /// </summary>
    private static PreviewContainer ToPreviewContainer(Geometries_Export geo, MaterialTable materials)
    {
        var pc = new PreviewContainer();
        foreach (var plane in geo.Planes)
        {
            // The copy lets the name be removed below without touching the export object's own
            // Atts.
            var atts = new Dictionary<string, object>(plane.Atts);
            // The name travels as its own PlanePreview argument instead of as an attribute; if
            // there is no "Name" entry, name is null and the cast gives a null string.
            atts.Remove("Name", out var name);
            pc.Planes.Add(new PlanePreview(plane.Plane, (string) name, atts));
        }

        foreach (var pt in geo.Points3D)
        {
            var material = pt.FindPointMaterial(materials);
            if (material is not null)
            {
                pc.Points3D.Add(new Point3DPreview(pt.Pt3, material));
            }
        }
        
        foreach (var pl in geo.Polylines2D)
        {
            var material = pl.FindStrokeMaterial(materials);
            if (material is not null)
            {
                pc.Polylines2D.Add(new Polyline2DPreview(pl.Pl2, material));
            }
        }
        
        
        foreach (var pl in geo.Polylines3D)
        {
            var material = pl.FindStrokeMaterial(materials);
            if (material is not null)
            {
                pc.Polylines3D.Add(new Polyline3DPreview(pl.Pl3, material));
            }
        }

        foreach (var hc in geo.Hatches2D)
        {
            var material = hc.FindFillMaterial(materials);
            if (material is not null)
            {
                pc.Hatches2D.Add(new Hatch2DPreview(hc.H2, material));
            }
        }
        
        
        foreach (var textAnote in geo.Texts)
        {
            var material = textAnote.FindTextMaterial(materials);
            if (material is not null)
            {
                // Texts also pass on their attribute dictionary, unlike the other material-bearing
                // kinds here.
                pc.Texts.Add(new Text3DPreview(textAnote.Text3D, material, textAnote.Atts));
            }
        }
        
        
        foreach (var ext in geo.Extrusions)
        {
            var material = ext.FindFillMaterial(materials);
            if (material is not null)
            {
                pc.Extrusions.Add(new ExtrusionPreview(ext.Extrusion, material));
            }
        }
        
        
        foreach (var mesh in geo.Meshes)
        {
            var material = mesh.FindFillMaterial(materials);
            if (material is not null)
            {
                pc.Meshes.Add(new MeshPreview(mesh.Mesh, material));
            }
        }

        foreach (var gltf in geo.GLTFs)
        {
            var material = materials.FindFillMaterial(gltf);
            if (material is not null)
            {
                pc.MeshGLTFs.Add(new GLTFPreview(gltf.GlbBase64, material));
            }
        }
        
        return pc;
    }

    /// <summary>
    /// Inverse of ToInstancedPreviewContainer: converts the group's own previews and recurses into
    /// nested groups. It returns the export group together with a MaterialTable holding the
    /// materials of this level and every nested level.
    /// </summary>
    public static (InstancedGeometries_Export, MaterialTable) ToExportContainer(InstancedPreviewContainer input)
    {
        var geo = Convert(input.PreviewContainer);

        var materials = geo.Item2;
        
        // ToList runs the recursive conversion once, so the loop below and the Select in the
        // return reuse these results instead of converting the nested groups again.
        List<(InstancedGeometries_Export, MaterialTable)>? nested = input.NestedInstances?.Select(ToExportContainer).ToList();
        if (nested is not null)
            foreach (var (_,mat) in nested)
                materials.Add(mat);

        
        return (new InstancedGeometries_Export(geo.Item1, input.Transformations, nested?.Select(o => o.Item1)), materials);
    }
    

    /// <summary>
    /// Reads the material name stored under the fill key and looks it up by name. The dictionary
    /// indexer throws KeyNotFoundException when the key is missing, and the cast throws when the
    /// value is not a string.
    /// </summary>
    public static FillMaterial? FindFillMaterial(this MaterialTable materials, ExportAttributesHandler attributes)
    {
        string id = (string) attributes.Atts[Identificators.MATERIAL_IDS[Identificators.MaterialType.Fill]];
        return materials.FindFillMaterial(id);
    }
    
    public static TextMaterial? FindTextMaterial(this MaterialTable materials, ExportAttributesHandler attributes)
    {
        string id = (string) attributes.Atts[Identificators.MATERIAL_IDS[Identificators.MaterialType.Text]];
        
        return materials.FindTextMaterial(id);
    }
    
    public static StrokeMaterial? FindStrokeMaterial(this MaterialTable materials, ExportAttributesHandler attributes)
    {
        string id = (string) attributes.Atts[Identificators.MATERIAL_IDS[Identificators.MaterialType.Stroke]];
        return materials.FindStrokeMaterial(id);
    }
    
    public static PointMaterial? FindPointMaterial(this MaterialTable materials, ExportAttributesHandler attributes)
    {
        string id = (string) attributes.Atts[Identificators.MATERIAL_IDS[Identificators.MaterialType.Point]];
        return materials.FindPointMaterial(id);
    }
    
    /// <summary>
    /// Name lookups go straight to the table's per-kind collection, so the result for an unknown
    /// name depends on that collection.
    /// </summary>
    public static PointMaterial? FindPointMaterial(this MaterialTable materials, string name)
    {
        return materials.PointMaterials[name];
    }
    
    public static StrokeMaterial? FindStrokeMaterial(this MaterialTable materials, string name)
    {
        return materials.StrokeMaterials[name];
    }
    
    
    public static FillMaterial? FindFillMaterial(this MaterialTable materials, string name)
    {
        return materials.FillMaterials[name];
    }

    public static TextMaterial? FindTextMaterial(this MaterialTable materials, string name)
    {
        return materials.TextMaterials[name];
    }

    
    /// <summary>
    /// Builds a fresh export set and material table from one preview container. Each preview's
    /// material is added as its object is converted, while planes add none.
    /// </summary>
    public static (Geometries_Export, MaterialTable) Convert(PreviewContainer pc)
    {
        var materials = new MaterialTable();
        var geo = new Geometries_Export();

        foreach (var preview in pc.Planes)
        {
            geo.Planes.Add(new PlaneExport(preview.Plane, preview.Name, preview));
        }
        
        foreach (var preview in pc.Points3D)
        {
            geo.Points3D.Add(new Point3DExport(preview));
            materials.Add(preview.Material);
        }
        
        foreach (var preview in pc.Polylines2D)
        {
            geo.Polylines2D.Add(new Polyline2DExport(preview));
            materials.Add(preview.Material);
        }
        
        
        foreach (var preview in pc.Polylines3D)
        {
            geo.Polylines3D.Add(new Polyline3DExport(preview));
            materials.Add(preview.Material);
        }
        
        foreach (var preview in pc.Hatches2D)
        {
            geo.Hatches2D.Add(new Hatch2DExport(preview));
            materials.Add(preview.Material);
        }
        
        
        foreach (var preview in pc.Texts)
        {
            geo.Texts.Add(new TextExport(preview));
            materials.Add(preview.Material);
        }
        
        
        foreach (var preview in pc.Extrusions)
        {
            geo.Extrusions.Add(new ExtrusionExport(preview));
            materials.Add(preview.Material);
        }
        
        
        
        foreach (var preview in pc.Meshes)
        {
            geo.Meshes.Add(new MeshExport(preview));
            materials.Add(preview.Material);
        }

        foreach (var preview in pc.MeshGLTFs)
        {
            geo.GLTFs.Add(new GLTFExport(preview));
            materials.Add(preview.Material);
        }
        
        return (geo, materials);
    }
}
