/*
 * Renders the container to a square page with FlatGraphicPageFactory and writes it as a raster
 * image at pathToSave through VectSharp's ImageSharp interpreter.
 */
using VectSharp;
using VectSharp.Raster.ImageSharp;
using DorvoTor.Geometry.Preview.Containers;

namespace DorvoTor.Geometry.Printers
{
    public static class JPEGPrinter
    {
        public static void Print(PreviewContainer container, int squareSize, string pathToSave, Colour background, bool flipYAxis = true)
        {
            var page = FlatGraphicPageFactory.GetFlatPage(container, squareSize, background, flipYAxis);
            ImageSharpContextInterpreter.SaveAsImage(page, pathToSave);
        }
    }
}
