/*
 * Extension methods that run Clipper2 boolean operations (difference, intersection and union) on
 * sets of Polyline2D. Each operation converts subjects and clips to PathsD through the same
 * converter and calls the matching Clipper static method. The PathsD result then goes to
 * ToPolyline2DAndMakeClosed, which turns each path back into a closed Polyline2D. The
 * single-polyline overloads only wrap their arguments in one-element collections and forward to
 * the collection versions, so changes to conversion or closing belong in the collection overloads.
 */
using Clipper2Lib;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Primitives;
using System.Collections.Generic;
using System.Linq;

namespace DorvoTor.Geometry.BooleanOperations
{
    public static class Polyline2DBooleanOperations
    {
        /// <summary>
        /// precission is passed to Clipper as the number of decimal places that coordinates are
        /// rounded to before integer clipping, so with 2 a vertex at 1.234 is clipped as 1.23;
        /// fillingRule decides which regions of each input count as inside.
        /// </summary>
        public static IEnumerable<Polyline2D> BooleanDifference(
            this IEnumerable<Polyline2D> subjects,
            IEnumerable<Polyline2D> clips,
            FillRule fillingRule,
            int precission)
        {
            var subjectPaths = ClipperConverters.ToPathsDAndMakeSurePositiveWinding(subjects);
            var clipPaths = ClipperConverters.ToPathsDAndMakeSurePositiveWinding(clips);
            // The returned sequence is lazy: paths are converted and closed only when it is
            // enumerated, and again on every further enumeration.
            return ToPolyline2DAndMakeClosed(Clipper.Difference(subjectPaths, clipPaths, fillingRule, precission));
        }

        public static IEnumerable<Polyline2D> BooleanDifference(
            this Polyline2D subject,
            IEnumerable<Polyline2D> clips,
            FillRule fillingRule,
            int precission)
        {
            return BooleanDifference(new List<Polyline2D>() { subject }, clips, fillingRule, precission);
        }

        public static IEnumerable<Polyline2D> BooleanDifference(
            this Polyline2D subjects,
            Polyline2D clip,
            FillRule fillingRule,
            int precission)
        {
            return BooleanDifference(
                new List<Polyline2D>() { subjects },
                new Polyline2D[] { clip },
                fillingRule,
                precission);
        }


        public static IEnumerable<Polyline2D> BooleanIntersect(
            this IEnumerable<Polyline2D> subjects, 
            IEnumerable<Polyline2D> clips,
            FillRule fillingRule,
            int precission)
        {
            var subjectPaths = ClipperConverters.ToPathsDAndMakeSurePositiveWinding(subjects);
            var clipPaths = ClipperConverters.ToPathsDAndMakeSurePositiveWinding(clips);
            return ToPolyline2DAndMakeClosed(Clipper.Intersect(subjectPaths, clipPaths, fillingRule, precission));
        }

        public static IEnumerable<Polyline2D> BooleanIntersect(
            this Polyline2D polyline2d,
            IEnumerable<Polyline2D> clips,
            FillRule fillingRule,
            int precission)
        {
            return BooleanIntersect(new List<Polyline2D>() { polyline2d }, clips, fillingRule, precission);
        }

        public static IEnumerable<Polyline2D> BooleanIntersect(
            this Polyline2D polyline2d,
            Polyline2D clips,
            FillRule fillingRule,
            int precission)
        {
            return BooleanIntersect(
                new List<Polyline2D>() { polyline2d },
                new List<Polyline2D>() { clips },
                fillingRule,
                precission);
        }

        /// <summary>
        /// Union takes no clip set and no precision, so Clipper's default precision for PathsD
        /// applies. FillRule.Positive fills only regions whose winding count is above zero, so the
        /// result depends on the orientation the converter gives each path.
        /// </summary>
        public static IEnumerable<Polyline2D> BooleanUnion(this IEnumerable<Polyline2D> subjects)
        {
            var subjectPaths = ClipperConverters.ToPathsDAndMakeSurePositiveWinding(subjects);
            return ToPolyline2DAndMakeClosed(Clipper.Union(subjectPaths, FillRule.Positive));
        }

        private static IEnumerable<Polyline2D> ToPolyline2DAndMakeClosed(PathsD solution)
        {
            // A null solution yields null rather than an empty sequence, so callers that enumerate
            // the result need a null check.
            if (solution == null)
            {
                return null;
            }
            // Clipper2 lists each closed output path without repeating its first vertex, so every
            // converted polyline is passed through MakeClosed before it is yielded.
            return solution.Select(o => ClipperConverters.ToPolyline2D(o).MakeClosed());
        }
    }
}
