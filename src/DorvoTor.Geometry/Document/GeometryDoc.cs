/*
 * Holds a document's export geometry and the material table it refers to by name. Previews are
 * added singly or as whole containers: each is wrapped in its export type and its material added
 * to Materials. Instanced containers are converted recursively, and their merged tables are added
 * in one step. ToPreviewContainer goes the other way and folds every instanced group into one
 * preview container.
 */
using DorvoTor.Geometry.Preview;
using DorvoTor.Geometry.Document.Collections;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Preview.Containers;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Primitives;
using DorvoTor.Geometry.Preview.Materials;

namespace DorvoTor.Geometry.Document;

public class GeometryDoc : IDeepCopyable<GeometryDoc>
{
    public const string VERSION = "1.0.0";
    
    public GeometryTable Geometries { get; set; } = new ();
    public MaterialTable Materials { get; set; } = new ();

    public GeometryDoc(){}

    /// <summary>
    /// Flat previews go in first, then each instanced container along with its recursively gathered
    /// materials.
    /// </summary>
    public GeometryDoc(PreviewGeometryTable set)
    {
        Add(set.PreviewContainer);
        AddRange(set.InstancedPreviewContainers);
    }
    
    /// <summary>
    /// Both tables are kept as given; no copy is made here.
    /// </summary>
    public GeometryDoc(GeometryTable geometryTable, MaterialTable materialsContainer)
    {
        Geometries = geometryTable;
        Materials = materialsContainer;
    }

    /// <summary>
    /// Converts the document to previews, then merges what Unpack returns for each instanced group
    /// into the flat container and returns that single container.
    /// </summary>
    public PreviewContainer ToPreviewContainer()
    {
        var set = CollectionsConverters.Convert(this);
        var preview = set.PreviewContainer;
        foreach (var ipc in set.InstancedPreviewContainers)
        {
            preview.Add(ipc.Unpack());
        }

        return preview;
    }

    /// <summary>
    /// Sends each listed preview kind to the matching typed Add, which wraps it for export and,
    /// except for planes, registers its material.
    /// </summary>
    public void Add(PreviewContainer pc)
    {
        foreach (var preview in pc.Planes)
        {
            Add(preview);
        }
        
        foreach (var preview in pc.Points3D)
        {
            Add(preview);
        }
        
        foreach (var preview in pc.Polylines2D)
        {
            Add(preview);
        }
        
        
        foreach (var preview in pc.Polylines3D)
        {
            Add(preview);
        }

        foreach (var preview in pc.Hatches2D)
        {
            Add(preview);
        }
        
        
        foreach (var preview in pc.Texts)
        {
            Add(preview);
        }
        
        
        foreach (var preview in pc.Extrusions)
        {
            Add(preview);
        }
        
        
        foreach (var preview in pc.Meshes)
        {
            Add(preview);
        }
    }

    public void AddRange(IEnumerable<PreviewContainer> previewContainers)
    {
        foreach (var  pc in previewContainers)
        {
            Add(pc);
        }
    }
    
    /// <summary>
    /// The whole instanced tree becomes one InstancedGeometries entry, and the merged materials of
    /// all its levels are added to Materials at once.
    /// </summary>
    public void Add(InstancedPreviewContainer geometryContainer)
    {
        var (ige, materials) = CollectionsConverters.ToExportContainer(geometryContainer);
        this.Geometries.InstancedGeometries.Add(ige);
        this.Materials.Add(materials);
    }

    public void AddRange(IEnumerable<InstancedPreviewContainer> previewContainers)
    {
        foreach (var pc in previewContainers)
        {
            Add(pc);
        }
    }
    
    /// <summary>
    /// Planes carry a name but no material, so Materials is left unchanged.
    /// </summary>
    public void Add(PlanePreview planePrev)
    {
        Geometries.Geometry.Planes.Add(new PlaneExport(planePrev.Plane, planePrev.Name, planePrev));
    }
    
    /// <summary>
    /// The typed Adds below follow this pattern: append the wrapped export to the flat list, then
    /// add the preview's material so the stored name can be resolved later.
    /// </summary>
    public void Add(Point3DPreview point)
    {
        Geometries.Geometry.Points3D.Add(new Point3DExport(point));
        Materials.Add(point.Material);
    }

    public void Add(Polyline2DPreview polyline2d)
    {
        Geometries.Geometry.Polylines2D.Add(new Polyline2DExport(polyline2d));
        Materials.Add(polyline2d.Material);
    }
    
    public void Add(Polyline3DPreview polyline3d)
    {
        Geometries.Geometry.Polylines3D.Add(new Polyline3DExport(polyline3d));
        Materials.Add(polyline3d.Material);
    }
    
    public void Add(Hatch2DPreview hatch2DPreview)
    {
        Geometries.Geometry.Hatches2D.Add(new Hatch2DExport(hatch2DPreview));
        Materials.Add(hatch2DPreview.Material);
    }
    
    public void Add(Text3DPreview text)
    {
        Geometries.Geometry.Texts.Add(new TextExport(text));
        Materials.Add(text.Material);
    }
    
    public void Add (MeshPreview mesh)
    {
        Geometries.Geometry.Meshes.Add(new MeshExport(mesh));
        Materials.Add(mesh.Material);
    }
    
    
    public void Add (ExtrusionPreview geoPreview)
    {
        Geometries.Geometry.Extrusions.Add(new ExtrusionExport(geoPreview));
        Materials.Add(geoPreview.Material);
    }
    
    /// <summary>
    /// Builds the copy from each table's own DeepCopy.
    /// </summary>
    public GeometryDoc DeepCopy()
    {
        return new GeometryDoc()
        {
            Geometries = Geometries.DeepCopy(),
            Materials = Materials.DeepCopy()
        };
    }
}
