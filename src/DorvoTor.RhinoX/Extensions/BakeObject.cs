/*
 * Bundles geometry, object attributes and a target layer for later baking; the layer is found or
 * created in the active document as soon as the object is constructed.
 */
using Rhino.DocObjects;
using Rhino.Geometry;

namespace DorvoTor.RhinoX.Extensions;

public class BakeObject {
    public GeometryBase Geometry { get; private set; }
    public ObjectAttributes Attributes { get; private set; }
    public Layer Layer { get; private set; }

    public BakeObject(GeometryBase geometry, ObjectAttributes attribute, string layerName = null) {
        Geometry = geometry;
        Attributes = attribute;
        Layer = Bakery.GetNewOrExistingLayer(layerName);
    }
    /// <summary>
    /// The polyline is converted to a NURBS curve so it can be held as GeometryBase.
    /// </summary>
    public BakeObject(Polyline pline, ObjectAttributes attribute, string layerName = null) {
        Geometry = pline.ToNurbsCurve();
        Attributes = attribute;
        Layer = Bakery.GetNewOrExistingLayer(layerName);
    }
}
