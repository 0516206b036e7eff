/*
 * Converts points and polylines to and from bracketed text with invariant-culture numbers, keeping
 * only X and Y in text; PolylineToNumbers instead yields X, Y and Z per point lazily.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DorvoTor.RhinoX.Serializers
{
    public static class GeometrySerializers
    {
        public static string ToStringPoint2d(this Point3d pt)
        {
            return string.Create(CultureInfo.InvariantCulture, $"[{pt.X}, {pt.Y}]");
        }

        // Regular expression to match pairs of numbers within parentheses or square brackets
        public static List<(double, double)> StringToPolyline2d(string input)
        {
            // Matches only innermost groups with no brackets inside, and '(' may pair with ']'; a
            // group that does not split into exactly two parsable numbers is skipped without
            // error.
            MatchCollection matches = Regex.Matches(input, "[\\(\\[]([^()\\[\\]]*)[\\)\\]]");
            var result = new List<(double, double)>();
            foreach (Match match in matches)
            {
                string[] values = match.Groups[1].Value.Split(',');
                if (values.Length == 2 && double.TryParse(values[0], CultureInfo.InvariantCulture, out double item1) && double.TryParse(values[1], CultureInfo.InvariantCulture, out double item2))
                {
                    result.Add((item1, item2)); // Add as a tuple of double
                }
            }

            return result;
        }
        public static string ToStringPolyline2d(this Polyline pl)
        {
            // Every point is followed by a comma, so the text ends in ",]"; StringToPolyline2d
            // still reads it back because it looks only at the bracketed pairs.
            string str = "[";
            foreach (Point3d pt in pl)
            {
                str += pt.ToStringPoint2d();
                str += ",";
            }
            str += "]";
            return str;
        }

        
        public static IEnumerable<double[]> PolylineToNumbers(this Polyline pl)
        {
            foreach(var pt in pl)
            {
                yield return new double[] { pt.X, pt.Y, pt.Z };
            }
        }
    }

}
