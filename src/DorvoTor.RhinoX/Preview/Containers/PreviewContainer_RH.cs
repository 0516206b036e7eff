/*
 * Holds one list per kind of Rhino preview geometry, along with the operations that fill, merge,
 * copy, filter, transform and export those lists. Builder methods such as PreviewBrep and
 * PreviewHatch turn Rhino geometry plus a fill material into preview objects and append them to
 * the matching list. GetDisplayableObjects flattens the lists in a fixed order, and both
 * UpdateVisibility and GetPreviewNames work over that flattened view, so the name-based show/hide
 * filter reaches every kind. The export methods read only the mesh, curve and brep lists: Draco
 * output takes meshes and breps as vertex-colored geometry, while 3dm and glTF output also take
 * curves and give each object its own material. Add, ClearPreview, the builders and Transform
 * change this container's lists in place, whereas Concat and DeepCopy return a new container.
 */
using DorvoTor.Common;
using System.Collections.Generic;
using System.Linq;
using DorvoTor.RhinoX.Preview.PreviewTypes;
using Rhino.Display;
using Rhino.Geometry;
using DorvoTor.RhinoX.Preview.Interfaces;
using DorvoTor.Common.Interfaces;
using Rhino;
using Rhino.FileIO;
using System.Drawing;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Collections;

namespace DorvoTor.RhinoX.Preview.Containers;

/// <summary>
/// Container designated for transferring preview objects between machine learning output and rhino interface for further display
/// </summary>
public class PreviewContainer_RH : IDeepCopyable<PreviewContainer_RH>
{
    /// <summary>
    /// Every list starts empty, so the methods below can iterate and AddRange without null checks
    /// as long as no caller assigns null through a setter. Concat, Add, DeepCopy, ClearPreview,
    /// Transform, GetAllPreviewObjects and GetDisplayableObjects each handle all thirteen lists, so
    /// a new list has to be added to each of them.
    /// </summary>
    public List<PlanePreview_RH> Planes { get; set; } = new List<PlanePreview_RH>();
    public List<PointPreview_RH> Points { get; set; } = new List<PointPreview_RH>();
    public List<TextDotPreview_RH> TextDots { get; set; } = new List<TextDotPreview_RH>();
    public List<CurvePreview_RH> Curves { get; set; } = new List<CurvePreview_RH>();
    public List<PolylinePreview_RH> Polylines { get; set; } = new List<PolylinePreview_RH>();
    public List<LinePreview_RH> Lines { get; set; } = new List<LinePreview_RH>();
    public List<TextPreview_RH> Texts { get; set; } = new List<TextPreview_RH>();
    public List<BrepPreview_RH> Breps { get; set; } = new List<BrepPreview_RH>();
    public List<HatchPreview_RH> Hatches { get; set; } = new List<HatchPreview_RH>();
    public List<GradientHatchPreview_RH> GradientHatches { get; set; } = new List<GradientHatchPreview_RH>();
    public List<MeshPreview_RH> Meshes { get; set; } = new List<MeshPreview_RH>();
    public List<ExtrusionPreview_RH> Extrusions { get; set; } = new List<ExtrusionPreview_RH>();
    /// <summary>
    /// Unlike the other lists, this one can only be replaced from within the same assembly; the
    /// object initializers in Concat and DeepCopy assign it through that internal setter.
    /// </summary>
    public List<PointCloudPreview_RH> PointCloud { get; internal set; } = new();


    /// <summary>
    /// Goes through each list of items and adjusts visibility via preview filter
    /// </summary>
    /// <param name="previewFilter"></param>
    public void UpdateVisibility(PreviewFilter_RH previewFilter)
    {
        // Visibility depends only on each object's Name and the filter, so objects that share a
        // name always end up with the same visibility.
        foreach (IRhinoDisplayable displayable in GetDisplayableObjects())
        {
            AdjustPreview(displayable, previewFilter);
        }
    }

    /// <summary>
    /// Assigns visibility properties to preview objects
    /// </summary>
    /// <param name="displayable"> Test that defines visibility </param>
    /// <param name="previewFilter"> Filter that manages the visibility </param>
    private void AdjustPreview(IRhinoDisplayable displayable, PreviewFilter_RH previewFilter) {

        bool showCondition = false;
        bool hideCondition = false;
        // Records whether a non-empty show list is in force at all; when it is, anything not named
        // in it gets hidden, so the show list acts as a whitelist.
        bool showUnionCondition = previewFilter.ShowNames != null && previewFilter.ShowNames.Any();

        // Names are compared with ordinary string equality, so matching is case-sensitive.
        if (previewFilter.ShowNames != null && previewFilter.ShowNames.Any(o => o == displayable.Name))
        {
            showCondition = true;
        }


        if (previewFilter.HideNames != null && previewFilter.HideNames.Any(o => o == displayable.Name))
        {
            hideCondition = true;
        }


        // Show wins over hide, so a name present in both lists stays visible. For example, with
        // ShowNames {A} and HideNames {A, B}, A is shown here, B is hidden by the third rule, and
        // an unlisted C is hidden because the show list is non-empty.
        if (showCondition && hideCondition) { displayable.IsVisible = true; return; }
        if (showCondition && !hideCondition) { displayable.IsVisible = true; return; }
        if (!showCondition && hideCondition) { displayable.IsVisible = false; return; }
        if (!showCondition && !hideCondition && showUnionCondition) 
            { displayable.IsVisible = false; return; }
        // With no show list, only hide entries remove anything: ShowNames empty and HideNames {B}
        // leaves C visible. Null filter lists behave like empty ones, so with both null every
        // object becomes visible.
        if (!showCondition && !hideCondition && !showUnionCondition) { displayable.IsVisible = true; }
    }

    /// <summary>
    /// Concatenates two preview containers
    /// </summary>
    /// <param name="anotherContainer"></param>
    /// <returns></returns>
        public PreviewContainer_RH Concat(PreviewContainer_RH anotherContainer) {
            // Builds a fresh container whose lists hold this container's items first, then the
            // other's. Neither input's lists are changed, but the elements are the same preview
            // objects, so changing visibility or geometry through one container shows up in the
            // other.
            return new PreviewContainer_RH
            {
                Planes = this.Planes.Concat(anotherContainer.Planes).ToList(),
                Curves = this.Curves.Concat(anotherContainer.Curves).ToList(),
                Polylines = this.Polylines.Concat(anotherContainer.Polylines).ToList(),
                Lines = this.Lines.Concat(anotherContainer.Lines).ToList(),
                Texts = this.Texts.Concat(anotherContainer.Texts).ToList(),
                Breps = this.Breps.Concat(anotherContainer.Breps).ToList(),
                TextDots = this.TextDots.Concat(anotherContainer.TextDots).ToList(),
                Hatches = this.Hatches.Concat(anotherContainer.Hatches).ToList(),
                GradientHatches = this.GradientHatches.Concat(anotherContainer.GradientHatches).ToList(),
                Meshes = this.Meshes.Concat(anotherContainer.Meshes).ToList(),
                Extrusions = this.Extrusions.Concat(anotherContainer.Extrusions).ToList(),
                Points = this.Points.Concat(anotherContainer.Points).ToList(),
                PointCloud = this.PointCloud.Concat(anotherContainer.PointCloud).ToList()
            };
        }

    /// <summary>
    /// Adds preview objects from diffrent containter inside this container
    /// </summary>
    /// <param name="container"></param>
        public void Add(PreviewContainer_RH container)
        {
            // Appends in place, keeping existing items in front; the other container keeps its
            // lists, so afterwards both containers reference the same preview objects.
            this.Planes.AddRange(container.Planes);
            this.Curves.AddRange(container.Curves);
            this.Polylines.AddRange(container.Polylines);
            this.Lines.AddRange(container.Lines);
            this.Texts.AddRange(container.Texts);
            this.Breps.AddRange(container.Breps);
            this.TextDots.AddRange(container.TextDots);
            this.Hatches.AddRange(container.Hatches);
            this.GradientHatches.AddRange(container.GradientHatches);
            this.Meshes.AddRange(container.Meshes);
            this.Extrusions.AddRange(container.Extrusions);
            this.Points.AddRange(container.Points);
            this.PointCloud.AddRange(container.PointCloud);
        }

    /// <summary>
    /// Returns each element, that is assigned as IRhinoDisplayable
    /// Used for cases where the element can be treated as preview object
    /// </summary>
    /// <returns></returns>
        public IEnumerable<IRhinoDisplayable> GetAllPreviewObjects()
        {
            // Collects into a new list, so callers can enumerate the result while this container's
            // lists change. Points come last here, whereas GetDisplayableObjects puts them first.
            List<IRhinoDisplayable> previewObjects = new List<IRhinoDisplayable>();

            previewObjects.AddRange(Planes);
            previewObjects.AddRange(Lines);
            previewObjects.AddRange(Curves);
            previewObjects.AddRange(Polylines);
            previewObjects.AddRange(Texts);
            previewObjects.AddRange(Breps);
            previewObjects.AddRange(TextDots);
            previewObjects.AddRange(Hatches);
            previewObjects.AddRange(GradientHatches);
            previewObjects.AddRange(Meshes);
            previewObjects.AddRange(Extrusions);
            previewObjects.AddRange(Points);
            previewObjects.AddRange(PointCloud);
            return previewObjects;
        }

    /// <summary>
    /// Returns each element, that is assigned as PreviewBase_RH
    /// Used for cases when the element can be treated as PreviewBase (material adjustment)
    /// </summary>
    /// <returns></returns>
        public IEnumerable<PreviewBase_RH> GetAllPreviewBases()
        {
            // Planes, Extrusions and Points are left out, so changes made through this sequence,
            // such as material adjustments, never reach those three kinds.
            List<PreviewBase_RH> previewObjects = new List<PreviewBase_RH>();
            previewObjects.AddRange(Lines);
            previewObjects.AddRange(Curves);
            previewObjects.AddRange(Polylines);
            previewObjects.AddRange(Texts);
            previewObjects.AddRange(Breps);
            previewObjects.AddRange(TextDots);
            previewObjects.AddRange(Hatches);
            previewObjects.AddRange(GradientHatches);
            previewObjects.AddRange(Meshes);
            previewObjects.AddRange(PointCloud);
            return previewObjects.AsEnumerable();
        }

    /// <summary>
    /// Returns each element, that is assigned as IRhinoDisplayable
    /// In this method order of elements is sensiential for display purposes 
    /// </summary>
    /// <returns></returns>
    public IEnumerable<IRhinoDisplayable> GetDisplayableObjects()
    {
        // Points come first and point clouds last; reordering these calls changes the sequence
        // that UpdateVisibility, GetPreviewNames and any display code walking this result receive.
        List<IRhinoDisplayable> displayableObjects = new List<IRhinoDisplayable>();

        displayableObjects.AddRange(Points);
        displayableObjects.AddRange(Planes);
        displayableObjects.AddRange(Lines);
        displayableObjects.AddRange(Curves);
        displayableObjects.AddRange(Polylines);
        displayableObjects.AddRange(Texts);
        displayableObjects.AddRange(Breps);
        displayableObjects.AddRange(TextDots);
        displayableObjects.AddRange(Hatches);
        displayableObjects.AddRange(GradientHatches);
        displayableObjects.AddRange(Meshes);
        displayableObjects.AddRange(Extrusions);
        displayableObjects.AddRange(PointCloud);
        return displayableObjects;
    }

    /// <summary>
    /// Clears all lists in graphic container
    /// </summary>
    public void ClearPreview()
    {
        // Only empties the lists and keeps the same list instances, so any caller holding a
        // reference to one of them sees it empty too.
        Planes.Clear();
        Lines.Clear();
        Curves.Clear();
        Polylines.Clear();
        Texts.Clear();
        Breps.Clear();
        TextDots.Clear();
        Hatches.Clear();
        GradientHatches.Clear();
        Meshes.Clear();
        Extrusions.Clear();
        Points.Clear();
        PointCloud.Clear();
    }

    /// <summary>
    /// Create mesh preview from brep and fill material
    /// </summary>
    /// <param name="brep"></param>
    /// <param name="fillMaterial"></param>
    public void PreviewBrep(Brep brep, FillMaterial fillMaterial)
    {
        // A null meshing result becomes an empty array, so a brep that cannot be meshed adds
        // nothing. A brep meshed into several pieces yields one MeshPreview_RH per piece, and all
        // of them share the same fill material.
        Mesh[] meshes = Mesh.CreateFromBrep(brep, MeshingParameters.FastRenderMesh) ?? new Mesh[0];
        foreach (Mesh mesh in meshes)
        {
            MeshPreview_RH meshPreview = new MeshPreview_RH(mesh, fillMaterial);
            this.Meshes.Add(meshPreview);
        }
    }

    /// <summary>
    /// Create hatches from outer boundary hatch curve and fill material
    /// </summary>
    /// <param name="outer"></param>
    /// <param name="fill"></param>
    public void PreviewHatch(Curve outer, FillMaterial fill) {
        // Hatch.Create is called with pattern index 0, zero rotation and zero scale at the precise
        // tolerance. Each resulting hatch goes through the single-hatch overload, so it lands in
        // Hatches.
        foreach (var hatch in Hatch.Create(outer, 0,0,0, Constants.PRECISE_TOLERANCE)) {
            PreviewHatch(hatch, fill);
        }
    }

    /// <summary>
    /// Create set of hatches from list of curves and fill material
    /// </summary>
    /// <param name="coPlanarBoundaries"></param>
    /// <param name="fill"></param>
    public void PreviewHatch(IEnumerable<Curve> coPlanarBoundaries, FillMaterial fill) {
        // Works like the single-curve overload, but all boundaries are handed to Hatch.Create
        // together and the mid tolerance is used instead of the precise one.
        foreach (var hatch in Hatch.Create(coPlanarBoundaries, 0,0,0, Constants.TOLERANCE_MID)) {
            PreviewHatch(hatch, fill);
        }
    }

    /// <summary>
    /// Create hatch preview from given hatch and fill material
    /// </summary>
    /// <param name="hatch"></param>
    /// <param name="fill"></param>
    public void PreviewHatch(Hatch hatch, FillMaterial fill) {
        // All three PreviewHatch overloads end here, so this is where their entries for the
        // Hatches list are created.
        this.Hatches.Add(new HatchPreview_RH(hatch, fill));
    }

    /// <summary>
    ///  Create gradient hatch from defined curve, with set of properties
    /// </summary>
    /// <param name="hatch"></param>
    public void Preview(Hatch hatch, IEnumerable<ColorStop> colorStops, Point3d pt1, Point3d pt2, bool isLinear, float repeat, float boundaryThickness, Color boundaryColor) {

        // The points, linear flag, repeat, color stops and boundary settings are passed straight
        // through; nothing is checked here, so an empty stop set or coincident points reach
        // GradientHatchPreview_RH unchanged.
        var preview = new GradientHatchPreview_RH(hatch, colorStops, pt1, pt2, isLinear, repeat, boundaryThickness, boundaryColor);

        this.GradientHatches.Add(preview);
    }

    /// <summary>
    /// Copies each element from preview container
    /// </summary>
    /// <returns></returns>
    public PreviewContainer_RH DeepCopy()
    {
        // Each list is rebuilt through DeepCopyToList, so the new container owns its own list
        // instances; unlike Concat's result, adding to or clearing the copy leaves this
        // container's lists untouched.
        return new PreviewContainer_RH()
        {
            Planes = Planes.DeepCopyToList(),
            Polylines = Polylines.DeepCopyToList(),
            Breps = Breps.DeepCopyToList(),
            Meshes = Meshes.DeepCopyToList(),
            Lines = Lines.DeepCopyToList(),
            Curves = Curves.DeepCopyToList(),
            Points = Points.DeepCopyToList(),
            GradientHatches = GradientHatches.DeepCopyToList(),
            Hatches = Hatches.DeepCopyToList(),
            Extrusions = Extrusions.DeepCopyToList(),
            TextDots = TextDots.DeepCopyToList(),
            Texts = Texts.DeepCopyToList(),
            PointCloud = PointCloud.DeepCopyToList(),
        };
    }


    /// <summary>
    /// Turn set of geometries inside PreviewContainer to drago compression in order to 
    /// send compressed file to different external interfaces
    /// </summary>
    /// <returns></returns>
    public string CompressToDraco() { 

    // All meshes and meshed breps are merged into this single mesh, so the Draco payload is one
    // object and per-object color survives only as vertex colors. Curves, hatches and the other
    // lists are not exported here.
    Mesh resultMesh = new Mesh();

    for (int i = 0; i < Meshes.Count; i++)
    {
        var preview = Meshes[i];
        Mesh mesh = preview.Mesh;
        var colors = mesh.VertexColors;
        // Paints every vertex in the preview's diffuse color before appending, so each piece keeps
        // its color after the merge.
        colors.CreateMonotoneMesh(preview.DisplayMaterial.Diffuse);
        resultMesh.Append(mesh);
    }

    for (int i = 0; i < Breps.Count; i++)
    {
        var preview = Breps[i];

        // Breps are meshed with the Minimal parameters here, unlike the FastRenderMesh setting in
        // PreviewBrep. Each piece is painted in the brep's fill color, and a brep that fails to
        // mesh contributes nothing.
        Mesh[] meshes = Mesh.CreateFromBrep(preview.Brep, MeshingParameters.Minimal) ?? new Mesh[0];
        foreach (Mesh mesh in meshes)
        {
            mesh.VertexColors.CreateMonotoneMesh(preview.Material.FillColor.ToColor());
            resultMesh.Append(mesh);
        }



    }

    // Uses the highest Draco compression level and writes vertex colors as RGBA with normals
    // included.
    DracoCompressionOptions dracoCompressionOption= new DracoCompressionOptions
    {
        CompressionLevel = 10,
        IncludeVertexColors = true,
        VertexColorFormat = DracoColorFormat.RGBA,
        IncludeNormals = true
    };
    // The compression result is disposed when the method returns, after its bytes have been turned
    // into a base64 string.
    using var results = DracoCompression.Compress(resultMesh, dracoCompressionOption);
        return results.ToBase64String();

    }

    /// <summary>
    /// Builds an in-memory 3dm model in centimetres from meshes, non-null curves and breps, and
    /// returns it as base64. Each object gets its own material: the diffuse color comes from the
    /// preview, with fixed white specular, black emission, no transparency and no shine.
    /// </summary>
    public string ToRhino3dm()
    {
        var model = new File3dm();
        model.Settings.ModelUnitSystem = UnitSystem.Centimeters;
        model.Settings.ModelAbsoluteTolerance = Constants.PRECISE_TOLERANCE;
        System.Drawing.Color specular = System.Drawing.Color.FromArgb(255, 255, 255);
        System.Drawing.Color emission = System.Drawing.Color.FromArgb(0, 0, 0);
        int transparencyValue = 0;
        int shineValue = 0;
        // Holds the index the next material will have in AllMaterials. It advances exactly once
        // per material added, which keeps each object pointing at its own material. For example,
        // two meshes, one curve and one brep get indices 0, 1, 2 and 3.
        int materialIndex = 0;

        for (int i = 0; i < Meshes.Count; i++)
        {
            var preview = Meshes[i];
            Rhino.Geometry.Mesh mesh = preview.Mesh;

            var material = new Rhino.DocObjects.Material();
            material.DiffuseColor = preview.DisplayMaterial.Diffuse; // 1) Diffuse Color
            material.EmissionColor = emission;                       // 2) Emission Color
            material.Transparency = transparencyValue;              // 3) Transparency Value 
            material.Shine = shineValue;                              // 4) Shine Value
            material.SpecularColor = specular;                        // 5) Specular Color;

            var geomAtt = new Rhino.DocObjects.ObjectAttributes();
            // MaterialFromObject makes the object use the MaterialIndex set on these attributes.
            geomAtt.MaterialSource = Rhino.DocObjects.ObjectMaterialSource.MaterialFromObject;
            model.AllMaterials.Add(material);
            geomAtt.MaterialIndex = materialIndex;


            model.Objects.AddMesh(mesh, geomAtt);
            materialIndex++;
        }

        for (int i = 0; i < Curves.Count; i++)
        {
            // Curves without geometry are skipped entirely: no material is added and materialIndex
            // stays unchanged, so later indices stay aligned.
            var preview = Curves[i];
            var curve = preview.Curve;

            // ---Build a Rhino default material definition

            if (curve != null)
            {
                var material = new Rhino.DocObjects.Material();
                material.DiffuseColor = preview.Color;                     // 1) Diffuse Color
                material.EmissionColor = emission;                       // 2) Emission Color
                material.Transparency = transparencyValue;              // 3) Transparency Value 
                material.Shine = shineValue;                              // 4) Shine Value
                material.SpecularColor = specular;                        // 5) Specular Color;

                var geomAtt = new Rhino.DocObjects.ObjectAttributes();
                geomAtt.MaterialSource = Rhino.DocObjects.ObjectMaterialSource.MaterialFromObject;
                model.AllMaterials.Add(material);
                geomAtt.MaterialIndex = materialIndex;


                model.Objects.AddCurve(curve, geomAtt);
                materialIndex++;
            }
        }

        for (int i = 0; i < Breps.Count; i++)
        {
            var preview = Breps[i];
   

            // One material is made per brep and shared by all its mesh pieces. It is added and the
            // index advanced even when meshing yields nothing, which keeps later indices aligned.
            Mesh[] meshes = Mesh.CreateFromBrep(preview.Brep, MeshingParameters.Minimal) ?? new Mesh[0];

            var material = new Rhino.DocObjects.Material();
            material.DiffuseColor = preview.Material.FillColor.ToColor(); // 1) Diffuse Color
            material.EmissionColor = emission;                       // 2) Emission Color
            material.Transparency = transparencyValue;              // 3) Transparency Value 
            material.Shine = shineValue;                              // 4) Shine Value
            material.SpecularColor = specular;                        // 5) Specular Color;

            var geomAtt = new Rhino.DocObjects.ObjectAttributes();
            geomAtt.MaterialSource = Rhino.DocObjects.ObjectMaterialSource.MaterialFromObject;
            model.AllMaterials.Add(material);
            geomAtt.MaterialIndex = materialIndex;

            foreach (Mesh mesh in meshes)
            {
                model.Objects.AddMesh(mesh, geomAtt);

            }

            materialIndex++;

        }
        var settings = new File3dmWriteOptions();
        // The model is serialized as a version 8 3dm.
        settings.Version = 8;

        string results = System.Convert.ToBase64String(model.ToByteArray(settings));

        // Disposed only after the bytes have been encoded into the returned string.
        model.Dispose();
        return results;

     


    }

    public string ToGLTF()
    {
        // Follows the same steps as ToRhino3dm but fills a headless RhinoDoc, since FileGltf.Write
        // takes a document. Materials, colors and index bookkeeping follow the same rules.
        var model = Rhino.RhinoDoc.CreateHeadless(null);
        model.ModelUnitSystem = UnitSystem.Centimeters;
        model.ModelAbsoluteTolerance = Constants.PRECISE_TOLERANCE;
        System.Drawing.Color specular = System.Drawing.Color.FromArgb(255, 255, 255);
        System.Drawing.Color emission = System.Drawing.Color.FromArgb(0, 0, 0);
        int transparencyValue = 0;
        int shineValue = 0;
        int materialIndex = 0;

        for (int i = 0; i < Meshes.Count; i++)
        {
            var preview = Meshes[i];
            Rhino.Geometry.Mesh mesh = preview.Mesh;

            var material = new Rhino.DocObjects.Material();
            material.DiffuseColor = preview.DisplayMaterial.Diffuse; // 1) Diffuse Color
            material.EmissionColor = emission;                       // 2) Emission Color
            material.Transparency = transparencyValue;              // 3) Transparency Value 
            material.Shine = shineValue;                              // 4) Shine Value
            material.SpecularColor = specular;                        // 5) Specular Color;

            var geomAtt = new Rhino.DocObjects.ObjectAttributes();
            geomAtt.MaterialSource = Rhino.DocObjects.ObjectMaterialSource.MaterialFromObject;
            // materialIndex assumes each material lands in the document's table at the next
            // consecutive position, starting from 0.
            model.Materials.Add(material);
            geomAtt.MaterialIndex = materialIndex;


            model.Objects.AddMesh(mesh, geomAtt);
            materialIndex++;
        }

        for (int i = 0; i < Curves.Count; i++)
        {
            var preview = Curves[i];
            var curve = preview.Curve;

            // ---Build a Rhino default material definition

            if (curve != null)
            {
                var material = new Rhino.DocObjects.Material();
                material.DiffuseColor = preview.Color;                     // 1) Diffuse Color
                material.EmissionColor = emission;                       // 2) Emission Color
                material.Transparency = transparencyValue;              // 3) Transparency Value 
                material.Shine = shineValue;                              // 4) Shine Value
                material.SpecularColor = specular;                        // 5) Specular Color;

                var geomAtt = new Rhino.DocObjects.ObjectAttributes();
                geomAtt.MaterialSource = Rhino.DocObjects.ObjectMaterialSource.MaterialFromObject;
                model.Materials.Add(material);
                geomAtt.MaterialIndex = materialIndex;


                model.Objects.AddCurve(curve, geomAtt);
                materialIndex++;
            }
        }

        for (int i = 0; i < Breps.Count; i++)
        {
            var preview = Breps[i];


            Mesh[] meshes = Mesh.CreateFromBrep(preview.Brep, MeshingParameters.Minimal) ?? new Mesh[0];

            var material = new Rhino.DocObjects.Material();
            material.DiffuseColor = preview.Material.FillColor.ToColor(); // 1) Diffuse Color
            material.EmissionColor = emission;                       // 2) Emission Color
            material.Transparency = transparencyValue;              // 3) Transparency Value 
            material.Shine = shineValue;                              // 4) Shine Value
            material.SpecularColor = specular;                        // 5) Specular Color;

            var geomAtt = new Rhino.DocObjects.ObjectAttributes();
            geomAtt.MaterialSource = Rhino.DocObjects.ObjectMaterialSource.MaterialFromObject;
            model.Materials.Add(material);
            geomAtt.MaterialIndex = materialIndex;

            foreach (Mesh mesh in meshes)
            {
                model.Objects.AddMesh(mesh, geomAtt);

            }

            materialIndex++;

        }

        // The export keeps materials, texture coordinates and vertex colors, compresses geometry
        // with Draco and turns off back-face culling.
        var settings = new FileGltfWriteOptions();
        settings.ExportMaterials = true;
        settings.UseDracoCompression = true;
        settings.CullBackfaces = false;
        settings.ExportTextureCoordinates = true;
        settings.ExportVertexColors = true;
        FileGltf gltfService = new FileGltf();
        // The .glb is written to the current user's Desktop folder under a fixed file name.
        FileGltf.Write(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "compressed.glb"), model, settings);

        model.Dispose();
        return null;
    }


    public IEnumerable<string> GetPreviewNames() {
        // Names come from the same flattened view the visibility filter matches against; they are
        // deduplicated and sorted with the default string comparer.
        return GetDisplayableObjects().Select(o => o.Name).Distinct().OrderBy(o => o);
    }

    public void Transform(Transform xform)
    {
        // Plane is a value type, so it is copied out, transformed and written back; calling
        // Transform on o.Plane directly would change only a temporary copy.
        Planes.ForEach(o => { var plane = o.Plane; plane.Transform(xform); o.Plane = plane; });
        // Curves, breps, gradient hatches, meshes and point clouds are transformed through their
        // Geometry; the other kinds are transformed through their own Transform method.
        Curves.ForEach(o => o.Geometry.Transform(xform));
        Polylines.ForEach(o => o.Transform(xform));
        Lines.ForEach(o => o.Transform(xform));
        Texts.ForEach(o => o.Transform(xform));
        Breps.ForEach(o => o.Geometry.Transform(xform));
        TextDots.ForEach(o => o.Transform(xform));
        Hatches.ForEach(o => o.Transform(xform));
        GradientHatches.ForEach(o => o.Geometry.Transform(xform));
        Meshes.ForEach(o => o.Geometry.Transform(xform));
        Extrusions.ForEach(o => o.Transform(xform));
        // Point3d is a value type as well, so multiplying by the transform gives the moved point,
        // which is then assigned back.
        Points.ForEach(o => o.Location = xform * o.Location);
        PointCloud.ForEach(o => o.Geometry.Transform(xform));
    }
}
