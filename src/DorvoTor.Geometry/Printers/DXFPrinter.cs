/*
 * Turns a geometry document, or a preview container built from one, into the bytes of a DXF
 * drawing using netDxf. Print first creates one layer for each material name a primitive group
 * uses, then passes each group of primitives through its Draw method, and saves the document to
 * memory. Each Draw method converts items with a ToNetDxf helper and adds them to the document.
 * Layers must exist before drawing, because every Draw method looks its layer up by prefix plus
 * material name. Points, polylines, hatch outlines and extrusion outlines go on 2D_ layers;
 * meshes, extrusion surfaces and texts go on 3D_ layers.
 */
using netDxf;
using netDxf.Collections;
using netDxf.Entities;
using netDxf.Header;
using netDxf.Tables;
using netDxf.Units;
using DorvoTor.Collections;
using DorvoTor.Geometry.Document;
using DorvoTor.Geometry.Preview;
using DorvoTor.Geometry.Preview.Containers;
using DorvoTor.Geometry.Primitives;
using DorvoTor.Geometry.Primitives.Container;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Point = netDxf.Entities.Point;
using Polyline2D = netDxf.Entities.Polyline2D;
using Polyline3D = netDxf.Entities.Polyline3D;
using Mesh = netDxf.Entities.Mesh;


namespace DorvoTor.Geometry.Printers
{
    public class DXFPrinter
    {
        #region Constants
        /// <summary>
        /// Because of the two prefixes, one material name can give two separate layers, for example
        /// "2D_Wall" and "3D_Wall". Outline-style entities and surface or text entities are kept
        /// apart even when they share a material.
        /// </summary>
        private const string _prefix_2D = "2D_";
        private const string _prefix_3D = "3D_";
        #endregion

        #region Interface
        public static byte[] Print(GeometryDoc file3d)
        {
            // The document is first reduced to a preview container, so both overloads produce
            // their output through the same path.
            return Print(file3d.ToPreviewContainer());
        }
        public static byte[] Print(PreviewContainer container)
        {
            var doc = new DxfDocument();

            // Set the drawing units to metric (meters)
            doc.DrawingVariables.InsUnits = DrawingUnits.Meters;

            // The Draw calls below read doc.Layers[prefix + name], so every layer has to be
            // registered here before any entity is drawn.
            CreateLayers(doc, container);
            DrawPoints(container.Points3D, doc);

            DrawPolylines(container.Polylines2D, doc);
            DrawPolylines(container.Polylines3D, doc);

            DrawHatches(container.Hatches2D, doc);

            DrawExtrusions(container.Extrusions, doc);
            DrawMeshes(container.Meshes, doc);

            DrawTexts(container.Texts, doc);

            MemoryStream ms = new MemoryStream();
            // The second argument asks netDxf to write binary DXF rather than ASCII.
            doc.Save(ms, true);

            // ToArray copies the whole buffer no matter where the stream position is after the
            // save.
            return ms.ToArray();
        }
        #endregion

        #region Layers
        private static void CreateLayers(DxfDocument doc, PreviewContainer container)
        {
            // DistinctBy keeps the first (name, colour) pair for each name. If two points share a
            // material name but carry different colours, the layer takes the colour of the first
            // one.
            container.Points3D.Select(o => (o.Material.Name, o.Material.PointColor)).DistinctBy(o => o.Name).ForEach(o => CreateLayer(doc, o.Name, o.PointColor, _prefix_2D));

            container.Polylines2D.Select(o => (o.Material.Name, o.Material.StrokeColor)).DistinctBy(o => o.Name).ForEach(o => CreateLayer(doc, o.Name, o.StrokeColor, _prefix_2D));
            container.Polylines3D.Select(o => (o.Material.Name, o.Material.StrokeColor)).DistinctBy(o => o.Name).ForEach(o => CreateLayer(doc, o.Name, o.StrokeColor, _prefix_2D));

            // Hatches and extrusions register the same material under both prefixes, so each of
            // these materials gets a 2D_ layer and a 3D_ layer.
            container.Hatches2D.Select(o => (o.Material.Name, o.Material.FillColor)).DistinctBy(o => o.Name).ForEach(o => CreateLayer(doc, o.Name, o.FillColor, _prefix_2D));
            container.Hatches2D.Select(o => (o.Material.Name, o.Material.FillColor)).DistinctBy(o => o.Name).ForEach(o => CreateLayer(doc, o.Name, o.FillColor, _prefix_3D));
            container.Extrusions.Select(o => (o.Material.Name, o.Material.FillColor)).DistinctBy(o => o.Name).ForEach(o => CreateLayer(doc, o.Name, o.FillColor, _prefix_2D));
            container.Extrusions.Select(o => (o.Material.Name, o.Material.FillColor)).DistinctBy(o => o.Name).ForEach(o => CreateLayer(doc, o.Name, o.FillColor, _prefix_3D));
            container.Meshes.Select(o => (o.Material.Name, o.Material.FillColor)).DistinctBy(o => o.Name).ForEach(o => CreateLayer(doc, o.Name, o.FillColor, _prefix_3D));

            container.Texts.Select(o => (o.Material.Name, o.Material.TextColor)).DistinctBy(o => o.Name).ForEach(o => CreateLayer(doc, o.Name, o.TextColor, _prefix_3D));
        }

        /// <summary>
        /// The layer name is simply prefix plus material name, so a material "Roof" with prefix
        /// "3D_" becomes layer "3D_Roof". The Draw methods rebuild that same string to find the
        /// layer.
        /// </summary>
        private static void CreateLayer(DxfDocument doc, String name, DorvoTor.Geometry.Preview.Materials.Colour color, String prefix)
        {
            // The material colour goes through System.Drawing.Color into an AciColor, which is the
            // same conversion the entities use.
            Layer layer = new Layer(prefix + name)
            {
                Color = new AciColor(color.ToColor())
            };

            // Add the Layer to the document Layers collection.
            doc.Layers.Add(layer);
        }

        #endregion

        #region Draw
        private static void DrawTexts(List<Text3DPreview> texts, DxfDocument doc)
        {
            foreach (var text in texts)
            {
                // Only the plane's origin is used as the insertion point; nothing from the plane's
                // orientation is passed to the Text entity.
                Point3D textOrigin = text.Text3D.Plane.Origin;
                // The entity colour is set directly as well as the layer, so the text shows its
                // material colour whatever the layer's colour is.
                var dxfText = new Text(text.Text3D.Text, new Vector3(textOrigin.X, textOrigin.Y, textOrigin.Z), text.Text3D.Height)
                {
                    Color = new AciColor(text.Material.TextColor.ToColor()),
                    Layer = doc.Layers[_prefix_3D + text.Material.Name],
                };
                doc.Entities.Add(dxfText);
            }
        }
        private static void DrawMeshes(IEnumerable<MeshPreview> meshes, DxfDocument doc)
        {
            foreach (var preview in meshes)
            {
                doc.Entities.Add(
                    ToNetDxfMesh(
                        preview.Mesh,
                        preview.Material.FillColor.ToColor(),
                        doc.Layers[_prefix_3D + preview.Material.Name]));
            }
        }

        /// <summary>
        /// Each extrusion gives two entities in the same colour: a triangulated surface on the 3D_
        /// layer and its outline polyline on the 2D_ layer.
        /// </summary>
        private static void DrawExtrusions(IEnumerable<ExtrusionPreview> extrusions, DxfDocument doc)
        {
            foreach (var preview in extrusions)
            {
                Color color = preview.Material.FillColor.ToColor();
                String materialName = preview.Material.Name;
                
                // Draw Mesh
                {
                    // The extrusion is meshed first and then converted with the same helper
                    // DrawMeshes uses.
                    var mesh = preview.Extrusion.ToMesh();
                    var netDxfMesh = ToNetDxfMesh(
                        mesh,
                        color,
                        doc.Layers[_prefix_3D + materialName]);
                    doc.Entities.Add(netDxfMesh);
                }
                // Draw Polylines3D on top
                {
                    var polyline3D = preview.Extrusion.GetPolyline3D();
                    var netDxfPolyline3D = ToNetDxfPolyline(
                        polyline3D,
                        color,
                        doc.Layers[_prefix_2D + materialName]);
                    doc.Entities.Add(netDxfPolyline3D);
                }
            }
        }
        private static void DrawPoints(IEnumerable<Point3DPreview> points, DxfDocument doc)
        {
            foreach (var preview in points)
            {
                var netDxfPoint = ToNetDxfPoint(
                    preview.Point3D,
                    preview.Material.PointColor.ToColor(),
                    doc.Layers[_prefix_2D + preview.Material.Name]);
                doc.Entities.Add(netDxfPoint);
            }
        }
        private static void DrawPolylines(IEnumerable<Polyline2DPreview> polylines, DxfDocument doc)
        {
            foreach (var preview in polylines)
            {
                var netDxfPolyline = ToNetDxfPolyline(
                    preview.Polyline2D,
                    preview.Material.StrokeColor.ToColor(),
                    doc.Layers[_prefix_2D + preview.Material.Name]);
                doc.Entities.Add(netDxfPolyline);
            }
        }

        private static void DrawPolylines(IEnumerable<Polyline3DPreview> polylines, DxfDocument doc)
        {
            foreach (var preview in polylines)
            {
                var netDxfPolyline = ToNetDxfPolyline(
                    preview.Polyline3D,
                    preview.Material.StrokeColor.ToColor(),
                    doc.Layers[_prefix_2D + preview.Material.Name]);
                doc.Entities.Add(netDxfPolyline);
            }
        }

        /// <summary>
        /// A hatch is written as outlines only. The outer boundary and every inner boundary each
        /// become their own polyline in the fill colour, and no netDxf Hatch entity is created.
        /// </summary>
        private static void DrawHatches(IEnumerable<Hatch2DPreview> hatches, DxfDocument doc)
        {
            foreach (var preview in hatches)
            {
                var netDxfPolyline = ToNetDxfPolyline(
                    preview.Hatch2D.Outer,
                    preview.Material.FillColor.ToColor(),
                    doc.Layers[_prefix_2D + preview.Material.Name]);
                doc.Entities.Add(netDxfPolyline);
                // An empty Inner collection leaves only the outer polyline.
                foreach (var inner in preview.Hatch2D.Inner)
                {
                    var netDxfInner = ToNetDxfPolyline(
                        inner,
                        preview.Material.FillColor.ToColor(),
                        doc.Layers[_prefix_2D + preview.Material.Name]);
                    doc.Entities.Add(netDxfInner);

                }
            }
        }

        #endregion

        #region Convert
        /// <summary>
        /// Only X and Y are copied, and IsClosed is passed on, so a closed source ring gives a
        /// closed DXF polyline with no repeated end vertex added here.
        /// </summary>
        private static Polyline2D ToNetDxfPolyline(DorvoTor.Geometry.Primitives.Polyline2D polyline, Color color, Layer layer)
        {
            var netDxfPolyline = new Polyline2D(polyline.Points.Select(o => new netDxf.Vector2(o.X, o.Y)), polyline.IsClosed)
            {
                Color = new AciColor(color),
                Layer = layer,
            };

            return netDxfPolyline;
        }

        private static Point ToNetDxfPoint(DorvoTor.Geometry.Primitives.Point3D point, Color color, Layer layer)
        {
            var netDxfPoint = new Point(new netDxf.Vector3(point.X, point.Y, point.Z))
            {
                Color = new AciColor(color),
                Layer = layer,
            };

            return netDxfPoint;
        }
        private static Mesh ToNetDxfMesh(DorvoTor.Geometry.Primitives.Mesh mesh, Color color, Layer layer)
        {
            var netDxfVertices = mesh.Vertices.Select(v => new netDxf.Vector3(v.X, v.Y, v.Z));
            // The flat index list is read as consecutive triples, each making one face. Indices
            // [0,1,2,2,3,0] give faces [0,1,2] and [2,3,0], so the mesh indices are expected to
            // describe triangles.
            var faces = DivideIntoChunks(mesh.Indices.ToArray(), 3);
            var netDxfMesh = new Mesh(netDxfVertices, faces)
            {
                Color = new AciColor(color),
                Layer = layer,
            };

            return netDxfMesh;
        }
        /// <summary>
        /// Splits an array into consecutive copies of chunkSize elements, and the last chunk keeps
        /// whatever is left over. For a length of 7 and a chunkSize of 3, the chunks have sizes 3,
        /// 3 and 1; an empty array gives an empty list.
        /// </summary>
        public static List<T[]> DivideIntoChunks<T>(T[] array, int chunkSize)
        {
            List<T[]> chunks = new List<T[]>();

            for (int i = 0; i < array.Length; i += chunkSize)
            {
                // Math.Min shortens the final chunk so that Array.Copy never reads past the end of
                // the source array.
                int size = Math.Min(chunkSize, array.Length - i);
                T[] chunk = new T[size];

                Array.Copy(array, i, chunk, 0, size);

                chunks.Add(chunk);
            }

            return chunks;
        }

        private static Polyline3D ToNetDxfPolyline(DorvoTor.Geometry.Primitives.Polyline3D polyline, Color color, Layer layer)
        {
            // This is the 3D counterpart of the 2D overload: Z is kept and the closed flag is
            // passed through the same way.
            var netDxfPolyline = new Polyline3D(polyline.Points.Select(o => new netDxf.Vector3(o.X, o.Y, o.Z)), polyline.IsClosed)
            {
                Color = new AciColor(color),
                Layer = layer,
            };

            return netDxfPolyline;
        }
        #endregion
    }
}
