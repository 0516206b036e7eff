/*
 * Scales bitmaps to fit a target size while keeping their aspect ratio, shrinks icons to the
 * shared icon size, and writes the active Rhino viewport to a one-page PDF. The icon helper
 * resizes a clone rather than the caller's bitmap. It returns the original unchanged only when the
 * clone is not a Bitmap.
 */
using DorvoTor.Common;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using IO = System.IO;

namespace DorvoTor.RhinoX.Extensions
{
    public static class GraphicsExtensions
    {
        public static Bitmap ResizeBitmap(this Bitmap imgToResize, Size size)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            float nPercentW = ((float)size.Width / sourceWidth);
            float nPercentH = ((float)size.Height / sourceHeight);

            float nPercent;

            // The smaller ratio wins, so the result fits inside size on both axes. For example,
            // 200x100 into 50x50 gives ratios 0.5 and 0.25, so 0.25 is used and the result is
            // 50x25.
            if (nPercentH < nPercentW)
            {
                nPercent = nPercentH;
            }
            else
            {
                nPercent = nPercentW;
            }

            // Casting to int truncates, so fractional pixels are dropped rather than rounded.
            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;

            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();

            return b;
        }

        public static Bitmap ResizeGHIcon(this Bitmap imgToResize)
        {
            // The clone is disposed on return; ResizeBitmap draws into a new bitmap, so the
            // returned image does not depend on it.
            using var clone = imgToResize.Clone() as Bitmap;
            return clone != null ? clone.ResizeBitmap(Constants.ICON_SIZE) : imgToResize;
        }

        public static void PrintActiveRhinoViewportToPdf(string pdfName)
        {
            var filePdf = Rhino.FileIO.FilePdf.Create();

            var activeView = Rhino.RhinoDoc.ActiveDoc.Views.ActiveView;
            Rectangle view_bounds = activeView.ActiveViewport.Bounds;

            // RasterMode false asks for vector output on the page instead of a captured pixel
            // image.
            var settings = new Rhino.Display.ViewCaptureSettings()
            {
                RasterMode = false
            };

            // The page size and the layout rectangle both come from the viewport's pixel bounds.
            settings.SetLayout(view_bounds.Size, view_bounds);
            settings.SetViewport(Rhino.RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport);

            filePdf.AddPage(settings);
            filePdf.Write(pdfName);
        }
    }
}
