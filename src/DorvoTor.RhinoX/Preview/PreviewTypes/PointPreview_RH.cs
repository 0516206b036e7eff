/*
 * Draws a single point with a style, radius and color. These come either from a PointMaterial or
 * from plain arguments that are packed into a new material. The radius used for drawing is always
 * read from Material, while Color and PointStyle are held apart and can be changed without
 * touching the material. Baking sends only the location and Color to Bakery.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.RhinoX.Extensions;
using DorvoTor.RhinoX.Preview.Interfaces;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using System.Drawing;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public class PointPreview_RH : IRhinoDisplayable, IRhinoBakeable, IDeepCopyable<PointPreview_RH>
    {
        public Point3d Location { get; internal set; }
        public PointMaterial Material { get; set; }
        public PointStyle PointStyle { get; set; }
        public string Name => Material.Name;
        public Color Color { get; set; }
        public bool IsVisible { get; set; } = true;


        public PointPreview_RH(Point3d pt, PointMaterial material)
        {
            Location = pt;
            // The enum cast keeps the underlying number, so the material's point-style enum and
            // Rhino's PointStyle must keep matching member values.
            PointStyle = (PointStyle)material.PointStyle;
            Material = material;
            Color = material.PointColor.ToColor();
        }
        public PointPreview_RH(Point3d pt, Color color, string name, PointStyle pointStyle = PointStyle.Simple, float radius = 1)
        {
            Location = pt;
            PointStyle = pointStyle;
            Material = new PointMaterial(name, radius, color.ToColour(), (DorvoTor.Geometry.Preview.PointStyle)pointStyle, 0);
            Color = color;
        }

        public PointPreview_RH(PointPreview_RH pointPreview)
        {
            PointStyle = pointPreview.PointStyle;
            Location = pointPreview.Location;
            Material = pointPreview.Material;
            Color = pointPreview.Color;
            IsVisible = pointPreview.IsVisible;
        }

        public BoundingBox GetBoundingBox()
        {
            // The half-width is fixed at 5 and does not depend on Material.PointRadius. For
            // example, Location (1,2,3) gives the box (-4,-3,-2) to (6,7,8).
            var bboxCenterOffset = new Vector3d(5, 5, 5);
            var bboxMin = Location - bboxCenterOffset;
            var bboxMax = Location + bboxCenterOffset;
            return new BoundingBox(bboxMin, bboxMax);
        }

        public void Preview(DrawEventArgs e)
        {
            e.Display.DrawPoint(Location, PointStyle, Material.PointRadius, Color);
        }

        public PointPreview_RH DeepCopy()
        {
            return new PointPreview_RH(this);
        }

        public void PutToRhino(string layerName)
        {
            Bakery.PutToRhino(Location, layerName, new Color?(this.Color));
        }
    }
}
