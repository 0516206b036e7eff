using DorvoTor.Geometry.Document;
using DorvoTor.Geometry.Preview;
using DorvoTor.Geometry.Preview.Containers;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Icons;
using DorvoTor.RhinoX.Converters;
using DorvoTor.RhinoX.Extensions;
using DorvoTor.RhinoX.Preview.Containers;
using DorvoTor.RhinoX.Preview.PreviewTypes;
using Rhino.Display;
using Rhino.Geometry;

namespace DorvoTor.RhinoX.Preview.Converters;

/// <summary>
/// Provides methods for converting between different preview container types in the Rhino and geometry libraries.
/// This includes conversions between PreviewContainer and PreviewContainer_RH, as well as various geometry preview types.
/// </summary>
public static class PreviewConverters
{
    #region Preview Container

    /// <summary>
    /// Converts a PreviewContainer to a PreviewContainer_RH in the Rhino library.
    /// This includes conversion of 3D points, polylines 3D and 2D, hatches 2D, meshes, texts 3D, extrusions, and planes.
    /// </summary>
    /// <param name="previewContainer">The PreviewContainer to convert.</param>
    /// <returns>A PreviewContainer_RH object containing converted geometries.</returns>
    public static PreviewContainer_RH Convert(PreviewContainer previewContainer)
    {
        // Both polyline kinds go into Curves, so the 2D/3D distinction is lost. Converting back
        // puts every curve into Polylines3D.
        var rhino = new PreviewContainer_RH();

        rhino.Planes.AddRange(previewContainer.Planes.Select(Convert));
        rhino.Points.AddRange(previewContainer.Points3D.Select(Convert));

        rhino.Curves.AddRange(previewContainer.Polylines2D.Select(Convert));
        rhino.Curves.AddRange(previewContainer.Polylines3D.Select(Convert));

        rhino.Hatches.AddRange(previewContainer.Hatches2D.Select(Convert));
        rhino.Meshes.AddRange(previewContainer.Meshes.Select(Convert));
        rhino.Texts.AddRange(previewContainer.Texts.Select(Convert));
        rhino.Extrusions.AddRange(previewContainer.Extrusions.Select(Convert));

        return rhino;
    }

    /// <summary>
    /// Converts a PreviewContainer_RH to a PreviewContainer in the geometry library.
    /// This includes conversion of planes, points, polylines and curves, hatches, meshes, texts, and extrusions.
    /// </summary>
    /// <param name="previewContainer">The PreviewContainer_RH to convert.</param>
    /// <returns>A PreviewContainer object containing converted geometries.</returns>
    public static PreviewContainer Convert(PreviewContainer_RH previewContainer)
    {
        var previewContainer2 = new PreviewContainer();

        previewContainer2.Planes.AddRange(previewContainer.Planes.Select(Convert));
        previewContainer2.Points3D.AddRange(previewContainer.Points.Select(Convert));

        previewContainer2.Polylines3D.AddRange(previewContainer.Polylines.Select(Convert));
        // Polylines and arbitrary Curves both end up in Polylines3D. Curves are approximated, so
        // an arc comes back as a densified polyline, not an exact arc.
        previewContainer2.Polylines3D.AddRange(previewContainer.Curves.Select(Convert));

        previewContainer2.Hatches2D.AddRange(previewContainer.Hatches.Select(Convert));
        previewContainer2.Meshes.AddRange(previewContainer.Meshes.Select(Convert));
        previewContainer2.Texts.AddRange(previewContainer.Texts.Select(Convert));
        previewContainer2.Extrusions.AddRange(previewContainer.Extrusions.Select(Convert));

        return previewContainer2;
    }

    /// <summary>
    /// Converts a PlanePreview object to a PlanePreview_RH object.
    /// </summary>
    /// <param name="pl">The PlanePreview object to convert.</param>
    /// <returns>A PlanePreview_RH object.</returns>
    public static PlanePreview_RH Convert(PlanePreview pl)
    {
        return new PlanePreview_RH(
            GeometryConverters_RhinoDorvoTor.ToRhinoPlane(pl.Plane), pl.Name) { Atts = pl.Atts };
    }

    /// <summary>
    /// Converts a PlanePreview_RH object to a PlanePreview object.
    /// </summary>
    /// <param name="pl">The PlanePreview_RH object to convert.</param>
    /// <returns>A PlanePreview object.</returns>
    public static PlanePreview Convert(PlanePreview_RH pl)
    {
        // The third constructor argument is passed as null; only the plane, name and Atts are
        // carried over.
        return new PlanePreview(
                GeometryConverters_RhinoDorvoTor.ToPlane3D(pl.Plane), pl.Name, null)
        { Atts = pl.Atts };
    }

    /// <summary>
    /// Converts a Point3DPreview object to a PointPreview_RH object.
    /// </summary>
    /// <param name="pt">The Point3DPreview object to convert.</param>
    /// <returns>A PointPreview_RH object.</returns>
    public static PointPreview_RH Convert(Point3DPreview pt)
    {
        return new PointPreview_RH(
            GeometryConverters_RhinoDorvoTor.ToPoint3d(pt.Point3D), pt.Material.PointColor.ToColor(),
            pt.Material.Name, pt.Material.PointStyle, pt.Material.PointRadius
        );
    }

    /// <summary>
    /// Converts a PointPreview_RH object to a Point3DPreview object.
    /// </summary>
    /// <param name="pt">The PointPreview_RH object to convert.</param>
    /// <returns>A Point3DPreview object.</returns>
    public static Point3DPreview Convert(PointPreview_RH pt)
    {
        // The material is deep-copied so the returned preview does not share a material instance
        // with the Rhino preview.
        return new Point3DPreview(
            GeometryConverters_RhinoDorvoTor.ToPoint3D(pt.Location), pt.Material.DeepCopy()
        );
    }

    /// <summary>
    /// Converts a Polyline2DPreview object to a CurvePreview_RH object.
    /// </summary>
    /// <param name="polyline">The Polyline2DPreview object to convert.</param>
    /// <returns>A CurvePreview_RH object.</returns>
    public static CurvePreview_RH Convert(Polyline2DPreview polyline)
    {
        // Width is truncated to int by the cast; a width of 2.7 draws as 2.
        return new CurvePreview_RH(GeometryConverters_RhinoDorvoTor.ToRhinoPolyline(polyline.Polyline2D).ToNurbsCurve(),
            polyline.Material.StrokeColor.ToColor(), (int)polyline.Material.Width, polyline.Material.Name
        );
    }

    /// <summary>
    /// Converts a CurvePreview_RH object to a Polyline3DPreview object.
    /// </summary>
    /// <param name="curve">The CurvePreview_RH object to convert.</param>
    /// <returns>A Polyline3DPreview object.</returns>
    public static Polyline3DPreview Convert(CurvePreview_RH curve)
    {
        // Non-linear segments are densified with a step size of 1.0. The Stroke material instance
        // is passed through as is, not copied.
        return new Polyline3DPreview(
            GeometryConverters_RhinoDorvoTor.ToPolyline3D_DensifyNonLinearSegments_Heavy(curve.Curve, stepSize: 1.0),
            curve.Stroke);
    }

    /// <summary>
    /// Converts a HatchPreview_RH object to a Hatch2DPreview object.
    /// </summary>
    /// <param name="hatch">The HatchPreview_RH object to convert.</param>
    /// <returns>A Hatch2DPreview object.</returns>
    public static Hatch2DPreview Convert(HatchPreview_RH hatch)
    {
        // Get3dCurves(true) returns the outer boundaries. Hatch2D holds exactly one outer loop, so
        // a hatch made of several separate regions throws here.
        var outer = hatch.Hatch.Get3dCurves(true);
        if (outer.Length != 1) { throw new Exception($"Hatch2D supports exactly 1 outer polyline. Got {outer.Length} instead."); }
        var inner = hatch.Hatch.Get3dCurves(false);

        var outerPoly = outer[0].ToPolyline2D_DensifyNonLinearSegments_Heavy(stepSize: 1.0);
        var innerPolys = inner.Select(o => o.ToPolyline2D_DensifyNonLinearSegments_Heavy(stepSize: 1.0));
        // The elevation is taken from the Z of the outer curve's start point, which assumes the
        // hatch lies in a horizontal plane. A hatch on a tilted plane gets the Z of that single
        // point.
        return new Hatch2DPreview(new Geometry.Primitives.Hatch2D(outerPoly, innerPolys, outer[0].PointAtStart.Z), hatch.Material);
    }

    /// <summary>
    /// Converts a Polyline3DPreview object to a CurvePreview_RH object.
    /// </summary>
    /// <param name="polyline">The Polyline3DPreview object to convert.</param>
    /// <returns>A CurvePreview_RH object.</returns>
    public static CurvePreview_RH Convert(Polyline3DPreview polyline)
    {
        return new CurvePreview_RH(GeometryConverters_RhinoDorvoTor.ToRhinoPolyline(polyline.Polyline3D).ToNurbsCurve(),
            polyline.Material.StrokeColor.ToColor(), (int)polyline.Material.Width,
            polyline.Material.Name);
    }

    /// <summary>
    /// Converts a PolylinePreview_RH object to a Polyline3DPreview object.
    /// </summary>
    /// <param name="polyline">The PolylinePreview_RH object to convert.</param>
    /// <returns>A Polyline3DPreview object.</returns>
    public static Polyline3DPreview Convert(PolylinePreview_RH polyline)
    {
        return new Polyline3DPreview(GeometryConverters_RhinoDorvoTor.ToPolyline3D(polyline.Polyline), polyline.Stroke);
    }

    /// <summary>
    /// Converts a Hatch2DPreview object to a HatchPreview_RH object.
    /// </summary>
    /// <param name="hatchPreview">The Hatch2DPreview object to convert.</param>
    /// <returns>A HatchPreview_RH object.</returns>
    public static HatchPreview_RH Convert(Hatch2DPreview hatchPreview)
    {
        return new HatchPreview_RH(ToHatch(hatchPreview.Hatch2D),
            hatchPreview.Material.FillColor.ToColor(), hatchPreview.Material.FillColor.ToColor(),
            hatchPreview.Material.Name);
    }

    /// <summary>
    /// Converts a Hatch2D object to a Rhino Hatch object.
    /// </summary>
    /// <param name="hatch2D">The Hatch2D object to convert.</param>
    /// <returns>A Rhino Hatch object.</returns>
    public static Hatch ToHatch(this Geometry.Primitives.Hatch2D hatch2D)
    {
        // Hatch2D stores an elevation separately, so its loops are used as flat curves on WorldXY.
        var outer = hatch2D.Outer.ToRhinoPolyline().ToNurbsCurve();
        var inner = hatch2D.Inner.Select(o => o.ToRhinoPolyline().ToNurbsCurve());

        // Uses hatch pattern index 0, rotation 0 and scale 1, built at z = 0.
        var hatch = Hatch.Create(Plane.WorldXY, outer, inner, 0, 0, 1);
        // Lifts the finished hatch to its elevation; for example, elevation 3 moves it to z = 3.
        hatch.Translate(Vector3d.ZAxis * hatch2D.Elevation);
        return hatch;
    }

    /// <summary>
    /// Converts a MeshPreview object to a MeshPreview_RH object.
    /// </summary>
    /// <param name="mesh">The MeshPreview object to convert.</param>
    /// <returns>A MeshPreview_RH object.</returns>
    public static MeshPreview_RH Convert(MeshPreview mesh)
    {
        // Only the diffuse colour is set on the display material; other material properties keep
        // their defaults.
        return new MeshPreview_RH(ToMesh(mesh.Mesh), new DisplayMaterial { Diffuse = mesh.Material.FillColor.ToColor() }, mesh.Material.Name);
    }

    /// <summary>
    /// Converts a MeshPreview_RH object to a MeshPreview object.
    /// </summary>
    /// <param name="mesh">The MeshPreview_RH object to convert.</param>
    /// <returns>A MeshPreview object.</returns>
    public static MeshPreview Convert(MeshPreview_RH mesh)
    {
        return new MeshPreview(ToMesh(mesh.Mesh), mesh.Fill);
    }

    /// <summary>
    /// Converts an ExtrusionPreview object to an ExtrusionPreview_RH object.
    /// </summary>
    /// <param name="extrusion">The ExtrusionPreview object to convert.</param>
    /// <returns>An ExtrusionPreview_RH object.</returns>
    public static ExtrusionPreview_RH Convert(ExtrusionPreview extrusion)
    {
        return new ExtrusionPreview_RH(Convert(extrusion.Extrusion), new DisplayMaterial { Diffuse = extrusion.Material.FillColor.ToColor() }, extrusion.Material.Name);
    }

    /// <summary>
    /// Converts an ExtrusionPreview_RH object to an ExtrusionPreview object.
    /// </summary>
    /// <param name="ex">The ExtrusionPreview_RH object to convert.</param>
    /// <returns>An ExtrusionPreview object.</returns>
    public static ExtrusionPreview Convert(ExtrusionPreview_RH ex)
    {
        return new ExtrusionPreview(Convert(ex.Extrusion), ex.Fill);
    }

    /// <summary>
    /// Converts an Extrusion_RH object to an Extrusion object.
    /// </summary>
    /// <param name="ex">The Extrusion_RH object to convert.</param>
    /// <returns>An Extrusion object.</returns>
    public static Geometry.Primitives.Extrusion Convert(this Extrusion_RH ex)
    {
        return new Geometry.Primitives.Extrusion(ex.Polyline.ToPolyline2D(), ex.Height, ex.IsCapped, ex.Transformation.ToMatrix3D());
    }

    /// <summary>
    /// Converts an Extrusion object to an Extrusion_RH object.
    /// </summary>
    /// <param name="ex">The Extrusion object to convert.</param>
    /// <returns>An Extrusion_RH object.</returns>
    public static Extrusion_RH Convert(this Geometry.Primitives.Extrusion ex)
    {
        return new Extrusion_RH(ex.Polyline.ToPolyline2d(), ex.Height, ex.IsCapped, ex.Transformation.ToTransform());
    }

    /// <summary>
    /// Converts a Text3DPreview object to a TextPreview_RH object.
    /// </summary>
    /// <param name="textPreview">The Text3DPreview object to convert.</param>
    /// <returns>A TextPreview_RH object.</returns>
    public static TextPreview_RH Convert(Text3DPreview textPreview)
    {
        return new TextPreview_RH(textPreview.Text3D.Text,
            GeometryConverters_RhinoDorvoTor.ToRhinoPlane(textPreview.Text3D.Plane),
            textPreview.Material.TextColor.ToColor(), textPreview.Text3D.Height, textPreview.Material.Name);
    }

    /// <summary>
    /// Converts a TextPreview_RH object to a Text3DPreview object.
    /// </summary>
    /// <param name="tp">The TextPreview_RH object to convert.</param>
    /// <returns>A Text3DPreview object.</returns>
    public static Text3DPreview Convert(TextPreview_RH tp)
    {
        // Takes plain text, so any rich-text formatting on the Rhino text entity is dropped.
        var text3D = new Geometry.Primitives.Text3D(tp.TextEntity.PlainText, GeometryConverters_RhinoDorvoTor.ToPlane3D(tp.TextEntity.Plane), tp.TextHeight, Convert(tp.TextEntity.Justification));
        var material = new TextMaterial(tp.Name, tp.Color.ToColour(), tp.TextMaterial.Font, 0);

        // The new preview starts with an empty attribute dictionary; attributes of the Rhino
        // preview are not carried over.
        return new Text3DPreview(text3D, material, new Dictionary<string, object>());
    }

    /// <summary>
    /// Converts an InstancedPreviewContainer_RH object to an InstancedPreviewContainer object.
    /// </summary>
    /// <param name="instanced_RH">The InstancedPreviewContainer_RH object to convert.</param>
    /// <returns>An InstancedPreviewContainer object.</returns>
    public static InstancedPreviewContainer Convert(InstancedPreviewContainer_RH instanced_RH)
    {
        var instance = new InstancedPreviewContainer();

        var preview = Convert(instanced_RH.PreviewContainer);
        // Select is deferred. The transforms and nested instances are converted each time the
        // resulting container enumerates them, not here.
        var transforms = instanced_RH.Transformations.Select(o => o.ToMatrix3D());
        // NestedInstances may be null. In that case null, not an empty sequence, is passed on.
        var nested = instanced_RH.NestedInstances?.Select(Convert);

        return new InstancedPreviewContainer(preview, transforms, nested);
    }
    #endregion

    #region Preview Document
    /// <summary>
    /// Converts a PreviewGeometryTable_RH object to a PreviewGeometryTable object.
    /// </summary>
    /// <param name="previewSet">The PreviewGeometryTable_RH object to convert.</param>
    /// <returns>A PreviewGeometryTable object.</returns>
    public static PreviewGeometryTable Convert(PreviewGeometryTable_RH previewSet)
    {
        var preview = Convert(previewSet.Preview);
        // Deferred as well. Each enumeration converts the instanced previews again.
        var instancedPreviews = previewSet.InstancedPreviews.Select(Convert);

        return new PreviewGeometryTable(preview, instancedPreviews);
    }

    #endregion

    #region Mesh
    /// <summary>
    /// Converts a Rhino Mesh object to an DorvoTor Mesh object.
    /// </summary>
    /// <param name="meshRhino">The Rhino Mesh object to convert.</param>
    /// <param name="print">Not used.</param>
    public static Geometry.Primitives.Mesh ToMesh(this Mesh meshRhino, bool print = false)
    {
        // Create vertices list
        List<Geometry.Primitives.Point3D> vertices = new List<Geometry.Primitives.Point3D>();
        // The result is a flat triangle list: every three consecutive ints index one triangle in
        // vertices. Quads are split, so the output has three indices per triangle.
        List<int> indices = new List<int>();
        // Add vertices to the list
        foreach (var point in meshRhino.Vertices)
        {
            vertices.Add(new Geometry.Primitives.Point3D(point.X, point.Y, point.Z));
        }

        var vertRhino = meshRhino.Vertices;
        List<Point3d> verticesList = vertRhino.Select(o => new Point3d(o.X, o.Y, o.Z)).ToList();

        // handle quad faces, split to two triangles along the shortest diagonal
        foreach (var face in meshRhino.Faces)
        {
            // A quad is split along its shorter diagonal to avoid long, thin triangles. For
            // example, AC = 5 and BD = 3 splits along BD.
            if (face.IsQuad)
            {
                var diagonalLengthAC =
                    vertRhino[face.A].DistanceTo(vertRhino[face.C]);
                var diagonalLengthBD =
                    vertRhino[face.B].DistanceTo(vertRhino[face.D]);

                // On equal diagonals the split goes along AC.
                if (diagonalLengthAC > diagonalLengthBD)
                {
                    SplitInTwoFacesAlongBD(indices, face);
                }
                else
                {
                    SplitInTwoFacesAlongAC(indices, face);
                }
            }
            else
            {
                AddSingleFace(indices, face);
            }
        }

        return new Geometry.Primitives.Mesh(indices, vertices);
    }

    /// <summary>
    /// Adds a single face to the indices list.
    /// </summary>
    /// <param name="indices">The list to which the indices are added.</param>
    /// <param name="mf">The MeshFace object representing the face.</param>
    private static void AddSingleFace(List<int> indices, MeshFace mf)
    {
        // Only A, B and C are used, because a Rhino triangle face repeats C in D.
        indices.Add(mf.A);
        indices.Add(mf.B);
        indices.Add(mf.C);
    }

    /// <summary>
    /// Splits a quad face into two triangles along the AC diagonal.
    /// </summary>
    /// <param name="indices">The list to which the indices are added.</param>
    /// <param name="mf">The MeshFace object representing the quad face.</param>
    private static void SplitInTwoFacesAlongAC(List<int> indices, MeshFace mf)
    {
        // Both triangles keep the quad's A→B→C→D winding, so their normals face the same way as
        // the original quad.
        indices.Add(mf.A);
        indices.Add(mf.B);
        indices.Add(mf.C);

        indices.Add(mf.A);
        indices.Add(mf.C);
        indices.Add(mf.D);
    }

    /// <summary>
    /// Splits a quad face into two triangles along the BD diagonal.
    /// </summary>
    /// <param name="indices">The list to which the indices are added.</param>
    /// <param name="mf">The MeshFace object representing the quad face.</param>
    private static void SplitInTwoFacesAlongBD(List<int> indices, MeshFace mf)
    {
        indices.Add(mf.A);
        indices.Add(mf.B);
        indices.Add(mf.D);

        indices.Add(mf.B);
        indices.Add(mf.C);
        indices.Add(mf.D);
    }

    /// <summary>
    /// Converts an DorvoTor Mesh object to a Rhino Mesh object.
    /// </summary>
    /// <param name="mesh">The DorvoTor Mesh object to convert.</param>
    /// <returns>A Rhino Mesh object.</returns>
    public static Mesh ToMesh(this Geometry.Primitives.Mesh mesh)
    {
        // Create a new Rhino Mesh
        Mesh meshRhino = new Mesh();

        // Convert vertices to Point3d and add to Rhino Mesh
        List<Point3d> rhinoVertices = mesh.Vertices.Select(o => o.ToPoint3d()).ToList();
        // Vertex order is kept, so the indices below refer to the same positions as in the source
        // mesh.
        meshRhino.Vertices.AddVertices(rhinoVertices);

        // Convert triangles to MeshFace and add to Rhino Mesh
        var list = mesh.Indices;
        var count = mesh.Indices.Count;
        // Indices are consumed three at a time as triangles. A count that is not a multiple of
        // three reads past the end of the list.
        for (int i = 0; i < count; i += 3)
        {
            MeshFace face = new MeshFace(list[i], list[i + 1], list[i + 2]);
            meshRhino.Faces.AddFace(face);
        }

        meshRhino.Normals.ComputeNormals();
        // Compact drops unreferenced vertices and reindexes, so the vertex count can shrink below
        // mesh.Vertices.Count.
        meshRhino.Compact();

        return meshRhino;
    }
    #endregion
    #region File3d

    /// <summary>
    /// Converts a GeometryDoc object to a PreviewContainer_RH object.
    /// </summary>
    /// <param name="file3d">The GeometryDoc object to convert.</param>
    /// <returns>A PreviewContainer_RH object.</returns>
    public static PreviewContainer_RH Convert(GeometryDoc file3d)
    {
        var geometryTable = CollectionsConverters.Convert(file3d);
        var rh = Convert(geometryTable.PreviewContainer);

        foreach (var ipc in geometryTable.InstancedPreviewContainers)
        {
            // Each instanced container is flattened into plain geometry in the same container, so
            // instancing is not preserved on the Rhino side.
            rh.Add(UnpackAndConvert(ipc));
        }
        return rh;
    }

    /// <summary>
    /// Unpacks and converts an InstancedPreviewContainer to a PreviewContainer_RH object.
    /// </summary>
    /// <param name="ipc">The InstancedPreviewContainer to unpack and convert.</param>
    /// <returns>A PreviewContainer_RH object.</returns>
    public static PreviewContainer_RH UnpackAndConvert(Geometry.Preview.Containers.InstancedPreviewContainer ipc)
    {
        return Convert(ipc.Unpack());
    }
    #endregion

    #region Text3D
    /// <summary>
    /// Converts a TextJustification object from Rhino to an DorvoTor type.
    /// </summary>
    /// <param name="tj">The Rhino TextJustification object to convert.</param>
    /// <returns>An DorvoTor TextJustification object.</returns>
    public static Geometry.Primitives.TextJustification Convert(TextJustification tj)
    {
        // Any value without its own case, including values added later, falls through to
        // BottomRight.
        switch (tj)
        {
            case TextJustification.Left:
                return Geometry.Primitives.TextJustification.Left;
            case TextJustification.Center:
                return Geometry.Primitives.TextJustification.Center;
            case TextJustification.Right:
                return Geometry.Primitives.TextJustification.Right;
            case TextJustification.TopLeft:
                return Geometry.Primitives.TextJustification.TopLeft;
            case TextJustification.TopCenter:
                return Geometry.Primitives.TextJustification.TopCenter;
            case TextJustification.TopRight:
                return Geometry.Primitives.TextJustification.TopRight;
            case TextJustification.MiddleLeft:
                return Geometry.Primitives.TextJustification.MiddleLeft;
            case TextJustification.MiddleCenter:
                return Geometry.Primitives.TextJustification.MiddleCenter;
            case TextJustification.MiddleRight:
                return Geometry.Primitives.TextJustification.MiddleRight;
            case TextJustification.BottomLeft:
                return Geometry.Primitives.TextJustification.BottomLeft;
            case TextJustification.BottomCenter:
                return Geometry.Primitives.TextJustification.BottomCenter;
            case TextJustification.BottomRight:
            default:
                return Geometry.Primitives.TextJustification.BottomRight;
        }
    }

    /// <summary>
    /// Converts a TextJustification object from an DorvoTor to a Rhino type.
    /// </summary>
    /// <param name="tj">The DorvoTor TextJustification object to convert.</param>
    /// <returns>A Rhino TextJustification object.</returns>
    public static TextJustification Convert(Geometry.Primitives.TextJustification tj)
    {
        // Unmatched values also fall back to BottomRight.
        switch (tj)
        {
            case Geometry.Primitives.TextJustification.Left:
                return TextJustification.Left;
            case Geometry.Primitives.TextJustification.Center:
                return TextJustification.Center;
            case Geometry.Primitives.TextJustification.Right:
                return TextJustification.Right;
            case Geometry.Primitives.TextJustification.TopLeft:
                return TextJustification.TopLeft;
            case Geometry.Primitives.TextJustification.TopCenter:
                return TextJustification.TopCenter;
            case Geometry.Primitives.TextJustification.TopRight:
                return TextJustification.TopRight;
            case Geometry.Primitives.TextJustification.MiddleLeft:
                return TextJustification.MiddleLeft;
            case Geometry.Primitives.TextJustification.MiddleCenter:
                return TextJustification.MiddleCenter;
            case Geometry.Primitives.TextJustification.MiddleRight:
                return TextJustification.MiddleRight;
            case Geometry.Primitives.TextJustification.BottomLeft:
                return TextJustification.BottomLeft;
            case Geometry.Primitives.TextJustification.BottomCenter:
                return TextJustification.BottomCenter;
            case Geometry.Primitives.TextJustification.BottomRight:
            default:
                return TextJustification.BottomRight;
        }
    }
    #endregion
}
