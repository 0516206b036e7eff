/*
 * Helpers for Rhino page layouts. They zoom a layout's detail onto a piece of geometry and lock it
 * there, build a fixed vector logo as hatch regions together with its bounding rectangle, switch
 * the active view to Top, and list layout names. The methods share no state and can be called in
 * any order.
 */
using DorvoTor.Common;
using DorvoTor.RhinoX;
using DorvoTor.RhinoX.Converters;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace DorvoTor.RhinoX.Extensions
{

    public static class PrinterExtensions
    {

        /// <summary>
        /// Fits a detail to the world-space bounding box of the geometry and then freezes that
        /// view. The detail is made active on the page before its viewport is changed. At the end
        /// the page is made active again, so the user is left on the layout rather than inside the
        /// detail.
        /// </summary>
        public static void DetailZoomToGeometry(this RhinoPageView page, DetailViewObject detail, GeometryBase geo)
        {
            BoundingBox bb = geo.GetBoundingBox(true);
            page.SetActiveDetail(detail.Id);
            detail.Viewport.ZoomBoundingBox(bb);
            // The zoom only reaches the detail object once its viewport changes are committed.
            detail.CommitViewportChanges();
            // Locking the projection keeps later pans or zooms inside the detail from moving the
            // fitted view. CommitChanges then stores this flag on the object.
            detail.DetailGeometry.IsProjectionLocked = true;
            detail.CommitChanges();
            page.SetPageAsActive();
        }

        /// <summary>
        /// Builds the logo as six hatch groups. Each group comes from two closed polylines on the
        /// world XY plane, with pattern index 0, rotation 0 and scale 1. The out rectangle spans 0
        /// to 117.01 in x and 0 to 134.12 in y, matching the extreme points of the outlines, so
        /// callers can place or scale the logo from it.
        /// </summary>
        public static List<Hatch[]> GetDorvoTorLogo(out Rectangle3d boundingRectangle)
        {

            boundingRectangle = new Rectangle3d(Plane.WorldXY, new Point3d(0, 0, 0), new Point3d(117.01, 134.12, 0));
            // Each outline repeats its first point at the end so the polyline is closed, as a
            // hatch boundary must be.
            Polyline thinLeftTriangle = new Polyline()
            {
                new Point3d(0,100.58,0),
                new Point3d(0,33.526227,0),
                new Point3d(17.03,23.76637,0),
                new Point3d(17.03,90.84,0),
                new Point3d(0,100.58,0)
            };
            Polyline thickLeftTriangle = new Polyline()
            {
                new Point3d(19.99,41.58,0),
                new Point3d(19.99,22.07,0),
                new Point3d(58.5,0,0),
                new Point3d(58.5,19.51,0),
                new Point3d(19.99,41.58,0)
            };
            // Both outlines go into one Create call, so the returned array holds the hatches of
            // this pair.
            Hatch[] leftTriangles = Hatch.Create(new List<Curve>() { thinLeftTriangle.ToNurbsCurve(), thickLeftTriangle.ToNurbsCurve() }, 0, 0.0, 1.0, Constants.PRECISE_TOLERANCE);


            // Shares the edge at x = 58.5, y 0 to 19.51 with thickLeftTriangle but belongs to the
            // second group, so the two shapes meet along that edge.
            Polyline thickRightTriangle = new Polyline()
            {
                new Point3d(77.02,30.12,0),
                new Point3d(77.02,10.61,0),
                new Point3d(58.5,0,0),
                new Point3d(58.5,19.51,0),
                new Point3d(77.02,30.12,0)
            };
            // The only seven-point outline here. Its edge at x = 117.01 sets the width of the
            // bounding rectangle.
            Polyline topTriangle = new Polyline()
            {
                new Point3d(99.97,43.28,0),
                new Point3d(99.97,89.12,0),
                new Point3d(117.01,98.89,0),
                new Point3d(117.01,33.53,0),
                new Point3d(79.98,12.31,0),
                new Point3d(79.98,31.82,0),
                new Point3d(99.97,43.28,0)
            };

            Hatch[] topTriangle1 = Hatch.Create(new List<Curve>() { thickRightTriangle.ToNurbsCurve(), topTriangle.ToNurbsCurve() }, 0, 0.0, 1.0, Constants.PRECISE_TOLERANCE);

            // Shares the edge from (0, 100.58) to (17.03, 90.84) with thinLeftTriangle but is
            // hatched in the third group.
            Polyline thinLeftTriangle2 = new Polyline()
            {
                new Point3d(0,100.58,0),
                new Point3d(17.03,90.84,0),
                new Point3d(35.53,101.44,0),
                new Point3d(18.51,111.2,0),
                new Point3d(0,100.58,0)
            };
            // Its apex at (58.5, 134.12) sets the height of the bounding rectangle.
            Polyline middleDownTriangle1 = new Polyline()
            {
                new Point3d(58.5,114.61,0),
                new Point3d(38.51,103.15,0),
                new Point3d(21.49,112.91,0),
                new Point3d(58.5,134.12,0),
                new Point3d(115.51,101.44,0),
                new Point3d(98.49,91.69,0),
                new Point3d(58.5,114.61,0)
            };

            Hatch[] firstDarkBlueTriangles = Hatch.Create(new List<Curve>() { thinLeftTriangle2.ToNurbsCurve(), middleDownTriangle1.ToNurbsCurve() }, 0, 0.0, 1.0, Constants.PRECISE_TOLERANCE);


            Polyline leftDarkTriangle = new Polyline()
            {
                new Point3d(75.52,32.68,0),
                new Point3d(37.03,54.74,0),
                new Point3d(19.99,44.99,0),
                new Point3d(58.5,22.92,0),
                new Point3d(75.52,32.68,0)
            };
            Polyline middleTriangle = new Polyline()
            {
                new Point3d(61.48607,44.146223,0),
                new Point3d(79.98,54.74,0),
                new Point3d(97.01,44.99,0),
                new Point3d(78.5057,34.391662,0),
                new Point3d(61.48607,44.146223,0)
            };

            Hatch[] firstMediumTriangles = Hatch.Create(new List<Curve>() { leftDarkTriangle.ToNurbsCurve(), middleTriangle.ToNurbsCurve() }, 0, 0.0, 1.0, Constants.PRECISE_TOLERANCE);


            Polyline darkBlueLeft = new Polyline()
            {
                new Point3d(19.99,66.2,0),
                new Point3d(37.03,75.97,0),
                new Point3d(37.03,54.74,0),
                new Point3d(19.99,44.99,0),
                new Point3d(19.99,66.2,0)
            };
            Polyline darkBlueRight = new Polyline()
            {
                new Point3d(58.5,91.69,0),
                new Point3d(58.5,111.2,0),
                new Point3d(19.99,89.12,0),
                new Point3d(19.99,69.61,0),
                new Point3d(58.5,91.69,0)
            };

            Hatch[] secondDarkBlueTriangles = Hatch.Create(new List<Curve>() { darkBlueLeft.ToNurbsCurve(), darkBlueRight.ToNurbsCurve() }, 0, 0.0, 1.0, Constants.PRECISE_TOLERANCE);


            Polyline middleDownRightDarkBlue = new Polyline()
            {
                new Point3d(58.5,111.2,0),
                new Point3d(77.02,100.58,0),
                new Point3d(77.02,81.07,0),
                new Point3d(58.5,91.69,0),
                new Point3d(58.5,111.2,0)
            };
            Polyline middleRightDarkBlueVertical = new Polyline()
            {
                new Point3d(79.98,98.89,0),
                new Point3d(97.01,89.12,0),
                new Point3d(97.01,44.99,0),
                new Point3d(79.98,54.74,0),
                new Point3d(79.98,98.89,0)
            };

            Hatch[] thirdDarkBlueTriangles = Hatch.Create(new List<Curve>() { middleDownRightDarkBlue.ToNurbsCurve(), middleRightDarkBlueVertical.ToNurbsCurve() }, 0, 0.0, 1.0, Constants.PRECISE_TOLERANCE);


            // The list order fixes which group is which, from leftTriangles at index 0 to
            // thirdDarkBlueTriangles at index 5. Any caller that styles the groups differently
            // relies on this order.
            return new List<Hatch[]>
            {
                leftTriangles,
                topTriangle1,
                firstDarkBlueTriangles,
                firstMediumTriangles,
                secondDarkBlueTriangles,
                thirdDarkBlueTriangles
            };
        }

        /// <summary>
        /// Works on RhinoDoc.ActiveDoc rather than on a passed document, and matches the view by
        /// its viewport name "Top".
        /// </summary>
        public static void SetTopView()
        {
            RhinoView TopView = RhinoDoc.ActiveDoc.Views.Find("Top", true);
            RhinoDoc.ActiveDoc.Views.ActiveView = TopView;
           
        }

        /// <summary>
        /// Names come back in the order GetPageViews returns the pages. A document without layouts
        /// gives an empty list, and duplicate names are kept.
        /// </summary>
        public static List<String> GetAllLayoutsNames(RhinoDoc doc)
        {
            RhinoPageView[] pageViews = doc.Views.GetPageViews();
            var result = new List<String>();
            foreach (RhinoPageView page in pageViews)
            {
                result.Add(page.PageName);
            }
            return result;
        }
    }
}
