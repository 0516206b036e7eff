/*
 * Produces SVG markup for a geometry document or a preview container. The document overload
 * converts with ToPreviewContainer and delegates; the container overload renders the square page
 * and returns the SVG document's outer XML as a string.
 */
using DorvoTor.Geometry.Document;
using DorvoTor.Geometry.Preview.Containers;
using VectSharp;
using VectSharp.SVG;

namespace DorvoTor.Geometry.Printers
{
    public static class SvgPrinter
    {
        public static string Print(GeometryDoc file3d, int squareSvgSize, Colour background, bool flipYAxis = true)
        {
            var containerPreview = file3d.ToPreviewContainer();
            return Print(containerPreview, squareSvgSize, background, flipYAxis);
        }

        public static string Print(PreviewContainer container, int squareSvgSize, Colour background, bool flipYAxis = true)
        {
            var page = FlatGraphicPageFactory.GetFlatPage(container, squareSvgSize, background, flipYAxis);
            var svgProcessed = SVGContextInterpreter.SaveAsSVG(page);
            return svgProcessed.OuterXml.ToString();
        }
    }
}
