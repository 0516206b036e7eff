/*
 * Describes a planar filled region: one outer boundary polyline, any number of inner hole
 * polylines, and an elevation value carried alongside them.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;
using Newtonsoft.Json;

namespace DorvoTor.Geometry.Primitives
{
    public class Hatch2D : ITransformable<Hatch2D>, IDeepCopyable<Hatch2D>, IBoundingBox
    {
        [JsonConstructor]
        public Hatch2D(Polyline2D outer, IEnumerable<Polyline2D> inner, double elevation)
        {
            Outer = outer;
            Inner = inner;
            Elevation = elevation;
        }

        public Polyline2D Outer { get; set; }
        public IEnumerable<Polyline2D> Inner { get; set; }
        public double Elevation { get; set; }

        public Hatch2D(Polyline2D outer, double elevation = 0) : this(outer, [], elevation)
        {
        }

        public Hatch2D(Polyline2D outer, Polyline2D inner, double elevation = 0) : this(outer, [inner], elevation)
        {
        }

        /// <summary>
        /// Valid when the outer boundary and every hole are closed; with no holes, All returns
        /// true, so only the outer boundary counts.
        /// </summary>
        public bool IsValid()
        {
            if (Outer.IsClosed)
            {
                return Inner.All(o => o.IsClosed);
            }
            return false;
        }

        public bool IsHollow()
        {
            return Inner.Any();
        }

        /// <summary>
        /// Replaces both boundaries with their transformed results and materializes Inner as a
        /// list; Elevation is not changed.
        /// </summary>
        public Hatch2D Transform(Matrix3D matrix)
        {
            Outer = Outer.Transform(matrix);
            Inner = Inner.Select(inn => inn.Transform(matrix)).ToList();
            return this;
        }

        /// <summary>
        /// Only the outer boundary contributes; holes are not consulted.
        /// </summary>
        public BoundingBox GetBoundingBox()
        {
            return Outer.GetBoundingBox();
        }

        public Hatch2D DeepCopy()
        {
            return new Hatch2D(Outer.DeepCopy(), Inner.Select(o => o.DeepCopy()).ToList(), Elevation);
        }
    }
}
