using Rhino.Geometry;
using System.Collections.Generic;
using DorvoTor.RhinoX.Extensions;

namespace DorvoTor.RhinoX.Extensions
{
    public static class SurfaceExtensions
    {
        /// <summary>
        /// Set U and V domains of the surface to be from 0 to 1. 
        /// </summary>
        /// <param name="surface"></param>
        /// <returns></returns>
        public static bool Normalize(this Surface surface)
        {
            if (surface.IsValid)
            {
                bool uRequired = surface.SetDomain(0, new Interval(0.0, 1.0));
                if (!uRequired)
                    return false;
                return surface.SetDomain(1, new Interval(0.0, 1.0));
            }
            return false;
        }

        /// <summary>
        /// Populates grid points uniformly on Srf surface. GridSize is the spacing between points along U and V, in surface size units.
        /// Returns Points.
        /// </summary>
        /// <param name="srf"></param>
        /// <param name="gridSize"></param>
        /// <returns></returns>
        public static List<Point3d> PopulateGridPoints(this Surface srf, double gridSize)
        {
            // Works on a copy so the domain changes below leave the caller's surface untouched;
            // the copy is disposed before returning.
            var duplicate = (Surface)srf.Duplicate();
            //Get Surface Surface Size
            duplicate.GetSurfaceSize(out var width, out var height);

            //calculate number of steps
            var cntU = width / gridSize;
            var cntV = height / gridSize;

            //set surface domain
            duplicate.SetDomain(0, new Interval(0.0, width));
            duplicate.SetDomain(1, new Interval(0.0, height));

            var pts = new List<Point3d>();
            // i runs only while i*gridSize < width, so the far edges are never sampled: width 10
            // and gridSize 3 give u = 0, 3, 6, 9. gridSize must be positive.
            for (int i = 0; i < cntU; i++)
            {
                double u = (i * gridSize);
                for (int j = 0; j < cntV; j++)
                {
                    var v = j * gridSize;
                    var pt = duplicate.PointAt(u, v);
                    pts.Add(pt);
                }
            }

            duplicate.Dispose();
            return pts;
        }

    }
}
