/*
 * Adds geometry to the active Rhino document through many PutToRhino overloads, most of which get
 * their attributes from GetBakeHelpAttribute. That helper finds or creates the target layer by
 * name and sets a per-object colour, red by default. The CreateLayer overloads do the same
 * find-or-create work for plain layers and for layers nested under a parent. The collection
 * overloads pass each item to the single-item overload with the same layer and colour.
 */
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using DorvoTor.Collections;
using DorvoTor.Common;

namespace DorvoTor.RhinoX.Extensions;

public static class Bakery {
    /// <summary>
    /// One instance is shared by all GetRandomColor calls, so successive colours come from a single
    /// sequence rather than from fresh seeds.
    /// </summary>
    static readonly Random _random = new Random();

    /// <summary>
    /// The colour is fixed to red before the loop, so every item gets the same colour. Null items
    /// return Guid.Empty from the single-geometry overload, and the Guids are discarded.
    /// </summary>
    public static void PutToRhino<T>(this List<T> geos, string layerName = "TestLayer", System.Drawing.Color? color = null) where T : GeometryBase {
        color ??= System.Drawing.Color.Red;
        foreach (var geo in geos) {
            geo.PutToRhino(layerName, color);
        }
    }

    public static void PutToRhino<T>(this IEnumerable<T> geos, string layerName = "TestLayer", System.Drawing.Color? color = null) where T : GeometryBase {
        color ??= System.Drawing.Color.Red;
        foreach (var geo in geos) {
            geo.PutToRhino(layerName, color);
        }
    }

    /// <summary>
    /// A null geometry returns Guid.Empty without touching the document or creating a layer.
    /// Otherwise the layer named layerName is found or created first.
    /// </summary>
    public static Guid PutToRhino(this GeometryBase geo, string layerName = "TestLayer", System.Drawing.Color? color = null) {
        if (geo == null) return Guid.Empty;
        var attr = GetBakeHelpAttribute(layerName, color);
        return RhinoDoc.ActiveDoc.Objects.Add(geo, attr);
    }

    public static Guid PutToRhino(this GeometryBase geo, Layer layer, System.Drawing.Color? color = null) {
        if (geo == null) return Guid.Empty;
        var attr = GetBakeHelpAttribute(layer, color);
        return RhinoDoc.ActiveDoc.Objects.Add(geo, attr);
    }

    /// <summary>
    /// An invalid rectangle is skipped with Guid.Empty. A valid one is baked as a NURBS curve
    /// through the GeometryBase overload.
    /// </summary>
    public static Guid PutToRhino(this Rectangle3d rectangle, string layerName = "TestLayer", System.Drawing.Color? color = null) {
        if (!rectangle.IsValid) return Guid.Empty;
        return rectangle.ToNurbsCurve().PutToRhino(layerName, color);
    }

    public static Guid PutToRhino(this Rectangle3d rectangle, Layer layer, System.Drawing.Color? color = null) {
        if (!rectangle.IsValid) return Guid.Empty;
        return rectangle.ToNurbsCurve().PutToRhino(layer, color);
    }

    /// <summary>
    /// Returns the layer the object landed on, looked up from the attributes' layer index, rather
    /// than the new object's Guid.
    /// </summary>
    public static Layer PutToRhinoParentLayer(this GeometryBase geo, Layer parentLayer, string layerName = "TestLayer", System.Drawing.Color? color = null) {
        if (geo == null) return null;
        var attr = GetBakeHelpAttribute(layerName, parentLayer, color);
        RhinoDoc.ActiveDoc.Objects.Add(geo, attr);
        return RhinoDoc.ActiveDoc.Layers.FindIndex(attr.LayerIndex);
    }

    /// <summary>
    /// The block instance is placed by the definition's index and transformed by xform. There is no
    /// null check, so instanceDefinition must not be null.
    /// </summary>
    public static Guid PutToRhino(this InstanceDefinition instanceDefinition, Transform xform, string layerName = "TestLayer", System.Drawing.Color? color = null) {
        var doc = RhinoDoc.ActiveDoc;
        var attr = GetBakeHelpAttribute(layerName, color);
        return doc.Objects.AddInstanceObject(instanceDefinition.Index, xform, attr);
    }

    public static void PutToRhino(this Line line, string layerName = "TestLayer", System.Drawing.Color? color = null) {
        var attr = GetBakeHelpAttribute(layerName, color);
        RhinoDoc.ActiveDoc.Objects.AddLine(line, attr);
    }

    /// <summary>
    /// Invalid points are skipped. With addAddressNameToLayerName set, each point goes to its own
    /// layer, for example "Grid r:1 c:2", so a 3 by 4 grid can create up to 12 layers.
    /// </summary>
    public static void PutToRhino(this Point3d[,] geo, string layerName = "TestLayer", System.Drawing.Color? color = null, bool addAddressNameToLayerName = false) {
        if (geo == null) return;
        for (int r = 0; r < geo.GetRowsCount(); r++) {
            for (int c = 0; c < geo.GetColumnsCount(); c++) {
                var pt = geo[r, c];
                if (pt.IsValid) {
                    var ptLayerName = layerName;
                    if (addAddressNameToLayerName) {
                        ptLayerName = $"{layerName} r:{r} c:{c}";
                    }
                    pt.PutToRhino(ptLayerName, color);
                }
            }
        }
    }

    public static void PutToRhino(this IEnumerable<Polyline> polylines, string layerName = "TestLayer", System.Drawing.Color? color = null) {
        if (polylines == null) return;
        foreach (var pline in polylines) {
            pline.PutToRhino(layerName, color);
        }
    }

    /// <summary>
    /// A valid plane is drawn as three axis lines of length size from its origin: X red, Y green, Z
    /// blue. An invalid plane with a valid origin leaves only a point, on a layer whose name ends
    /// in " Invalid plane origin".
    /// </summary>
    public static void PutToRhino(this Plane plane, double size = 1, string layerName = "") {
        if (!plane.IsValid) {
            if (plane.Origin.IsValid) {
                plane.Origin.PutToRhino(layerName + " Invalid plane origin", System.Drawing.Color.Red);
            }
        } else {
            new Line(plane.Origin, plane.Origin + plane.XAxis * size).PutToRhino(layerName, System.Drawing.Color.Red);
            new Line(plane.Origin, plane.Origin + plane.YAxis * size).PutToRhino(layerName, System.Drawing.Color.Green);
            new Line(plane.Origin, plane.Origin + plane.ZAxis * size).PutToRhino(layerName, System.Drawing.Color.Blue);
        }
    }

    public static void PutToRhino(this IEnumerable<PolylineCurve> geo, string layerName = "TestLayer", System.Drawing.Color? color = null) {
        if (geo == null) return;
        foreach (var pline in geo) {
            pline.PutToRhino(layerName, color);
        }
    }

    /// <summary>
    /// Polyline is a reference type here, so the null check returns before any layer is created.
    /// </summary>
    public static void PutToRhino(this Polyline polyline, string layerName = "TestLayer", System.Drawing.Color? color = null) {
        if (polyline == null) return;
        var attr = GetBakeHelpAttribute(layerName, color);
        RhinoDoc.ActiveDoc.Objects.AddPolyline(polyline, attr);
    }

    public static void PutToRhino(this Polyline polyline, Layer layer, System.Drawing.Color? color = null) {
        if (polyline == null) return;
        var attr = GetBakeHelpAttribute(layer, color);
        RhinoDoc.ActiveDoc.Objects.AddPolyline(polyline, attr);
    }

    public static void PutHatchToRhino(this Hatch[] hatch, ObjectAttributes basicAttributes) {
        if (hatch == null) return;
        foreach (var hatchItem in hatch) {
            RhinoDoc.ActiveDoc.Objects.AddHatch(hatchItem, basicAttributes);
        }
    }

    /// <summary>
    /// The layer chosen when the BakeObject was built overrides the attributes' layer index. The
    /// attributes instance is changed in place, so anything else that holds it sees the new index.
    /// </summary>
    public static void PutToRhino(this BakeObject bakeObject) {
        if (bakeObject == null) return;
        bakeObject.Attributes.LayerIndex = bakeObject.Layer.Index;
        RhinoDoc.ActiveDoc.Objects.Add(bakeObject.Geometry, bakeObject.Attributes);
    }

    public static void PutToRhino(this IEnumerable<BakeObject> geos) {
        foreach (var geo in geos) {
            geo.PutToRhino();
        }
    }

    public static void PutToRhino(this List<GeometryBase> geos, string layerName = "TestLayer", System.Drawing.Color? color = null) {
        geos.ForEach(geo => geo.PutToRhino(layerName, color));
    }

    public static void PutToRhino(this Point3d geo, string layerName = "TestLayer", System.Drawing.Color? color = null) {
        var attr = GetBakeHelpAttribute(layerName, color);
        RhinoDoc.ActiveDoc.Objects.AddPoint(geo, attr);
    }

    public static void PutToRhino(this List<Point3d> geos, string layerName = "TestLayer", System.Drawing.Color? color = null) {
        color ??= System.Drawing.Color.Red;
        foreach (var geo in geos) {
            geo.PutToRhino(layerName, color);
        }
    }

    public static void PutToRhino(this IEnumerable<Point3d> geos, string layerName = "TestLayer", System.Drawing.Color? color = null) {
        color ??= System.Drawing.Color.Red;
        foreach (var geo in geos) {
            geo.PutToRhino(layerName, color);
        }
    }

    /// <summary>
    /// A layer found by name is returned unchanged, even if it sits under another parent or has
    /// another colour. Otherwise the parent is found or created by name with the same colour, and
    /// the child is added beneath it.
    /// </summary>
    public static Layer CreateLayer(string layerName, string parentLayerName, System.Drawing.Color? color = null) {
        var doc = RhinoDoc.ActiveDoc;
        color ??= System.Drawing.Color.FromArgb(255, 0, 0);
        var layer = doc.Layers.FindName(layerName);
        if (layer == null) {
            var parentLayer = doc.Layers.FindName(parentLayerName);
            if (parentLayer == null) {
                var lid = doc.Layers.Add(new Layer {
                    Name = parentLayerName,
                    Color = color.Value
                });
                parentLayer = doc.Layers.FindIndex(lid);
            }
            var lid2 = doc.Layers.Add(new Layer {
                ParentLayerId = parentLayer.Id,
                Name = layerName,
                Color = color.Value
            });
            layer = doc.Layers.FindIndex(lid2);
        }
        return layer;
    }
    /// <summary>
    /// Finds a top-level lookup by name, or adds a new layer with that name and colour.
    /// </summary>
    public static Layer CreateLayer(string layerName, System.Drawing.Color? color = null) {
        var doc = RhinoDoc.ActiveDoc;
        color ??= System.Drawing.Color.FromArgb(255, 0, 0);
        var layer = doc.Layers.FindName(layerName);
        if (layer == null) {
            var lid2 = doc.Layers.Add(new Layer {
                Name = layerName,
                Color = color.Value
            });
            layer = doc.Layers.FindIndex(lid2);
        }
        return layer;
    }

    /// <summary>
    /// Looks for layerName under this exact parent by Id. A new child is added when none is found
    /// or the match has a different parent. parentLayer must not be null, because its Id is read at
    /// once.
    /// </summary>
    public static Layer CreateLayer(string layerName, Layer parentLayer, System.Drawing.Color? color = null) {
        var doc = RhinoDoc.ActiveDoc;
        color ??= System.Drawing.Color.FromArgb(255, 0, 0);
        var lid = doc.Layers.Find(parentLayer.Id, layerName, -1);
        var layer = doc.Layers.FindIndex(lid);
        if (layer == null || (layer.ParentLayerId != parentLayer.Id)) {
            var lid2 = doc.Layers.Add(new Layer {
                ParentLayerId = parentLayer.Id,
                Name = layerName,
                Color = color.Value
            });
            layer = doc.Layers.FindIndex(lid2);
        }
        return layer;
    }

    /// <summary>
    /// Sets ColorFromObject so the object shows the given colour instead of inheriting the layer's
    /// colour.
    /// </summary>
    public static ObjectAttributes GetBakeHelpAttribute(string layerName, string parentLayerName, System.Drawing.Color? color = null) {
        color ??= System.Drawing.Color.FromArgb(255, 0, 0);
        ObjectAttributes att = new ObjectAttributes();
        Layer layer = CreateLayer(layerName, parentLayerName, color);
        att.ObjectColor = color.Value;
        att.LayerIndex = layer.Index;
        att.ColorSource = ObjectColorSource.ColorFromObject;
        return att;
    }

    public static ObjectAttributes GetBakeHelpAttribute(string layerName, Layer parentLayer, System.Drawing.Color? color = null) {
        color ??= System.Drawing.Color.FromArgb(255, 0, 0);
        ObjectAttributes att = new ObjectAttributes();
        Layer layer = CreateLayer(layerName, parentLayer, color);
        att.ObjectColor = color.Value;
        att.LayerIndex = layer.Index;
        att.ColorSource = ObjectColorSource.ColorFromObject;
        return att;
    }

    /// <summary>
    /// No layer lookup or creation happens here; the given layer's index is used as is.
    /// </summary>
    public static ObjectAttributes GetBakeHelpAttribute(Layer layer, System.Drawing.Color? color = null) {
        color ??= System.Drawing.Color.FromArgb(255, 0, 0);
        return new ObjectAttributes() {
            ObjectColor = color.Value,
            LayerIndex = layer.Index,
            ColorSource = ObjectColorSource.ColorFromObject
        };
    }

    /// <summary>
    /// When the layer is missing, it is created with the same colour given to the object, so a new
    /// layer and its objects start out matching.
    /// </summary>
    public static ObjectAttributes GetBakeHelpAttribute(string layerName = "TestLayer", System.Drawing.Color? color = null) {
        color ??= System.Drawing.Color.FromArgb(255, 0, 0);
        ObjectAttributes att = new ObjectAttributes();
        Layer layer = RhinoDoc.ActiveDoc.Layers.FindName(layerName);
        if (layer == null) {
            int lid = RhinoDoc.ActiveDoc.Layers.Add(new Layer {
                Name = layerName,
                Color = color.Value
            });
            layer = RhinoDoc.ActiveDoc.Layers.FindIndex(lid);
        }
        att.ObjectColor = color.Value;
        att.LayerIndex = layer.Index;
        att.ColorSource = ObjectColorSource.ColorFromObject;
        return att;
    }

    /// <summary>
    /// The layer name comes from Constants.PRINT_LAYER. A missing layer is created in red.
    /// </summary>
    public static Layer GetDefaultBakeLayer() {
        string layerName = DorvoTor.Common.Constants.PRINT_LAYER;
        Layer layer = RhinoDoc.ActiveDoc.Layers.FindName(layerName);
        if (layer == null) {
            int lid = RhinoDoc.ActiveDoc.Layers.Add(new Layer {
                Name = layerName,
                Color = System.Drawing.Color.Red
            });
            layer = RhinoDoc.ActiveDoc.Layers.FindIndex(lid);
        }
        return layer;
    }

    /// <summary>
    /// A null name falls back to the PRINT_LAYER constant. A newly created layer gets no explicit
    /// colour, unlike the other helpers.
    /// </summary>
    public static Layer GetNewOrExistingLayer(this string layerName) {
        layerName ??= DorvoTor.Common.Constants.PRINT_LAYER;
        Layer layer = RhinoDoc.ActiveDoc.Layers.FindName(layerName);
        if (layer != null) return layer;
        if (layer == null && layerName != null) {
            int lid = RhinoDoc.ActiveDoc.Layers.Add(new Layer {
                Name = layerName,
            });
            layer = RhinoDoc.ActiveDoc.Layers.FindIndex(lid);
            return layer;
        }
        return GetDefaultBakeLayer();
    }

    /// <summary>
    /// Next(256) excludes its upper bound, so each channel is in 0..255. FromArgb with three
    /// arguments gives an opaque colour.
    /// </summary>
    public static System.Drawing.Color GetRandomColor() {
        int red = _random.Next(256);
        int green = _random.Next(256);
        int blue = _random.Next(256);
        return System.Drawing.Color.FromArgb(red, green, blue);
    }
}
