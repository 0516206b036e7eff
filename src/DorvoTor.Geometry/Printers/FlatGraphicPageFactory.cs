/*
 * Renders a preview container as a square vector page. GetFlatPage fits the scene's bounding
 * rectangle into the page and applies that transform, plus an optional Y-axis flip, to a copy of
 * the container. It then paints hatches, extrusions, polylines and texts in that order, so each
 * later kind lies on top of the earlier ones. Within each kind, items are drawn by ascending
 * Material.DrawingOrder. The JPEG and SVG printers both build their output from this page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Preview;
using DorvoTor.Geometry.Preview.Containers;
using DorvoTor.Geometry.Primitives;
using SharpGLTF.Schema2;
using VectSharp;

namespace DorvoTor.Geometry.Printers
{
    public static class FlatGraphicPageFactory
    {
        public static VectSharp.Page GetFlatPage(PreviewContainer container, int squareSize, Colour background, bool flipYAxis = true)
        {
            Rectangle2D boundingRectangle = GetBoundingRectangle(container);
            var (transformationToCenter, scaleFactor) = GetCenteringTransformation(squareSize, boundingRectangle); //-> in this case we can not have Identity as transformation because this resource will be a file/image and will not have any coordinates system as, for example 3dviewer 
            // The transforms and winding changes below act on the DeepCopy result, not on the
            // container passed in.
            var containerDup = container.DeepCopy();
            containerDup.Transform(transformationToCenter);
            if (flipYAxis)
            {
                FlipYAxis(containerDup, squareSize);
            }

            Page page = new Page(squareSize, squareSize);
            page.Background = background;
            DrawHatches(containerDup.Hatches2D, page);
            DrawExtrusions(containerDup.Extrusions, page);
            // 3D polylines are turned into 2D previews and stroked together with the 2D ones, all
            // sorted by a single DrawingOrder.
            DrawPolylines(containerDup.Polylines2D.Concat(ConvertToPolyline2DPreview(containerDup.Polylines3D)), page);
            DrawText(containerDup.Texts, scaleFactor, squareSize, page);
            return page;
        }

        private static void FlipYAxis(PreviewContainer containerDup, int squareSvgSize)
        {
            // The bounding box is taken after centring, so the 180° turn is about the scene's
            // centre; the reflection and an X shift of squareSvgSize are combined with it into one
            // matrix and applied once.
            var bbox = containerDup.GetBoundingBox();
            var rotMatrix = Matrix3D.CreateRotationMatrix(Vector3D.ZAxis, Math.PI, bbox.Center);
            var reflMatrix = Matrix3D.CreateReflectionYAxis();
            var transMatrix = Matrix3D.CreateTranslation(new Vector2D(squareSvgSize, 0));
            var resultMatrix = transMatrix * reflMatrix * rotMatrix;
            containerDup.Transform(resultMatrix);
        }

        private static Rectangle2D GetBoundingRectangle(PreviewContainer container)
        {
            var bb = container.GetBoundingBox();
            return new Rectangle2D(bb.Min.X, bb.Min.Y, bb.Max.X, bb.Max.Y);
        }

        /// <summary>
        /// Returns centered matrix and transform coeficient as tuple.
        /// </summary>
        private static (Matrix3D, double) GetCenteringTransformation(int squareSvgSize, Rectangle2D boundingRectangle)
        {
            // The scale fits the longer side of the rectangle into 95% of the page. For example,
            // squareSvgSize 1000 and a 200 × 100 rectangle give 1000 / 200 = 5, times 0.95 = 4.75,
            // with the rectangle centre moved to (500, 500). squareSvgSize / 2 is integer
            // division, so 1001 also gives 500.
            double maxBbxSize = boundingRectangle.Width > boundingRectangle.Height ? boundingRectangle.Width : boundingRectangle.Height;
            double transM = squareSvgSize / maxBbxSize;
            var viewCenter = new Point2D(squareSvgSize / 2, squareSvgSize / 2);
            var bbCenter2d = boundingRectangle.GetCenter();
            var bbCenter = new Point2D(bbCenter2d.X, bbCenter2d.Y);
            var cMatrix = Matrix3D.CreateTranslation(viewCenter - bbCenter);
            transM *= 0.95;

            // Combines moving the box centre to the page centre with a scale about the page
            // centre; transM is returned as well so that text heights use the same factor.
            return (Matrix3D.CreateScale(viewCenter, transM) * cMatrix, transM);
        }

        private static void DrawHatches(IEnumerable<Hatch2DPreview> hatchPreviews, Page page)
        {
            var toDraw = hatchPreviews.OrderBy(o => o.Material.DrawingOrder);
            foreach (var hatch in toDraw)
            {
                var path = new GraphicsPath();
                // The outer loop is made clockwise and the inner loops counter-clockwise, and all
                // of them go into one path so the inner loops can render as holes; this reorients
                // the copied polylines in place.
                hatch.Hatch2D.Outer.MakeClockwise();
                AddPath(path, hatch.Hatch2D.Outer);
                foreach (var innerPolyline in hatch.Hatch2D.Inner)
                {
                    innerPolyline.MakeCounterClockwise();
                    AddPath(path, innerPolyline);
                }
                var mc = hatch.Material.FillColor;
                // FromRgb drops the material's alpha, unlike text, which uses FromRgba.
                page.Graphics.FillPath(path, Colour.FromRgb(mc.R, mc.G, mc.B));
            }
        }

        private static void DrawExtrusions(IEnumerable<ExtrusionPreview> extrusions, Page page)
        {
            var g = page.Graphics;
            var toDraw = extrusions.OrderBy(o => o.Material.DrawingOrder);
            foreach (var extrusion in toDraw)
            {
                var path = ToGraphicsPath(extrusion.Extrusion.GetPolyline3D());
                var mc = extrusion.Material.FillColor;
                // Capped extrusions are filled as a solid outline; uncapped ones are only stroked,
                // with the default stroke width.
                if (extrusion.Extrusion.IsCapped)
                {
                    g.FillPath(path, Colour.FromRgb(mc.R, mc.G, mc.B));
                }
                else
                {
                    g.StrokePath(path, Colour.FromRgb(mc.R, mc.G, mc.B));
                }
            }
        }

        private static void DrawPolylines(IEnumerable<Polyline2DPreview> polylines, Page page)
        {
            var g = page.Graphics;
            var toDraw = polylines.OrderBy(o => o.Material.DrawingOrder);
            foreach (var poly in toDraw)
            {
                var path = ToGraphicsPath(poly);
                var mat = poly.Material;
                var mc = mat.StrokeColor;
                if (mat.IsDashed)
                {
                    g.StrokePath(path, Colour.FromRgb(mc.R, mc.G, mc.B), mat.Width, LineCaps.Butt, VectSharp.LineJoins.Miter, new LineDash(mat.DashLength, mat.GapLength, 0));
                }
                else
                {
                    g.StrokePath(path, Colour.FromRgb(mc.R, mc.G, mc.B), mat.Width);
                }
            }
        }

        private static void DrawText(IEnumerable<Text3DPreview> texts, double scaleFactor, int canvasSize, Page page)
        {
            var g = page.Graphics;
            var toDraw = texts.OrderBy(o => o.Material.DrawingOrder);
            foreach (var t in toDraw)
            {
                // The font size scales Text3D.Height by the same factor used for the geometry; for
                // example, height 2 at scale 4.75 gives a 9.5 font.
                var font = new Font(VectSharp.FontFamily.ResolveFontFamily(VectSharp.FontFamily.StandardFontFamilies.Helvetica), t.Text3D.Height * scaleFactor);
                var formattedText = new FormattedText(t.Text3D.Text, font);
                var pos = GetCenterPosition(t.Text3D, font);
                g.FillText(pos, new FormattedText[] { formattedText }, new SolidColourBrush(ToColourVectSharp(t.Material.TextColor)));
            }
        }

        private static VectSharp.Point GetCenterPosition(Text3D t, VectSharp.Font font)
        {
            var textSize = font.MeasureText(t.Text);
            // Subtracts half the measured width and height so the text is centred on the plane
            // origin.
            return new VectSharp.Point(t.Plane.Origin.X - textSize.Width / 2, t.Plane.Origin.Y - textSize.Height / 2);
        }

        private static void AddPath(GraphicsPath path, Polyline2D polyline2D)
        {
            path.MoveTo(polyline2D.Points[0].X, polyline2D.Points[0].Y);
            int pointsCount = polyline2D.Points.Count;
            // A closed polyline is taken to repeat its first point at the end, so that point is
            // skipped and Close draws the final edge. For example, a closed square of five points
            // gives MoveTo p0, LineTo p1 to p3, then Close.
            if (polyline2D.IsClosed)
            {
                for (int i = 1; i < pointsCount - 1; i++)
                {
                    var p = polyline2D.Points[i];
                    path.LineTo(p.X, p.Y);
                }
                path.Close();
            }
            else
            {
                for (int i = 1; i < pointsCount; i++)
                {
                    var p = polyline2D.Points[i];                    
                    path.LineTo(p.X, p.Y);
                }
            }
        }

        private static void AddPath(GraphicsPath path, Polyline3D polyline3D)
        {
            Polyline2D polyline2D = polyline3D.ToPolyline2D();
            AddPath(path, polyline2D);
        }

        private static GraphicsPath ToGraphicsPath(Polyline2DPreview polyline)
        {
            var path = new GraphicsPath();
            // A null preview yields an empty path, so nothing is drawn for it.
            if (polyline == null)
            {
                return path;
            }
            AddPath(path, polyline.Polyline2D);
            return path;
        }

        private static GraphicsPath ToGraphicsPath(Polyline3D polyline)
        {
            var path = new GraphicsPath();
            AddPath(path, polyline);
            return path;
        }

        private static IEnumerable<Polyline2DPreview> ConvertToPolyline2DPreview(IEnumerable<Polyline3DPreview> polylines)
        {
            // A lazy projection; each 3D polyline keeps its own material.
            return polylines.Select(o => new Polyline2DPreview(o.Polyline3D.ToPolyline2D(), o.Material));
        }

        private static VectSharp.Colour ToColourVectSharp(Preview.Materials.Colour colour)
        {
            return Colour.FromRgba(colour.R, colour.G, colour.B, colour.A);
        }
    }
}
