using DorvoTor.RhinoX.Converters;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using DorvoTor.RhinoX.Extensions;

namespace DorvoTor.RhinoX.Extensions
{
    public static class Rectangle3dExtensions
    {
        /// Gets a rectangle around the plane origin with a corner xy=(-width/2,-height/2) 
        /// and xy(width/2,height/2) 
        public static Rectangle3d GetCenterRectangle3d(Plane plane, double width, double height)
        {
            // Symmetric intervals centre the rectangle on the plane origin: width 4 and height 2
            // span x -2..2 and y -1..1.
            return new Rectangle3d(plane, //plane
                                   new Interval(-width / 2.0, (width / 2.0)),
                                   new Interval(-height / 2.0, (height / 2.0)) //intervals defining the rectangle corners for the given width and height
                                  );

        }
        /// <summary>
        /// Converts a rectangle into a 2d array of Point3d. 
        /// 0,0 = BOTTOM LEFT | 0,1 = BOTTOM RIGHT | 1,0 = TOP LEFT | 1,1 = TOP RIGHT |
        /// </summary>
        public static Point3d[,] To2DArray(this Rectangle3d r)
        {
            // Corners run counterclockwise from the minimum corner, so the top row takes corner 3
            // before corner 2 to keep left before right.
            return new Point3d[2, 2] { { r.Corner(0), r.Corner(1) }, { r.Corner(3), r.Corner(2) } };
        }
        /// <summary>
        /// Stretches the left side of the rectangle along its x-axis by distance. Negative distances will shrink the rectangle. 
        /// 0 distance will return the same rectangle. Useful to pad each cell a little.
        /// </summary>
        /// <param name="rectangle"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        public static Rectangle3d StretchLeftSide(Rectangle3d rectangle, double distance)
        {
            if (distance == 0)
                return rectangle; //no need to process

            //get one of the sides corners 
            var corner = rectangle.Corner(0);
            //move one corner away by distance
            corner += -rectangle.Plane.XAxis * distance;
            //set new rectangle of the same plane and old corner diagonally
            return new Rectangle3d(rectangle.Plane, corner, rectangle.Corner(2));
        }
    }
}
