/*
 * This is the shared base for the Rhino previews. It holds a geometry with a name, color and
 * visibility, and derives the bounding box, baking and y/z axis remapping from that geometry.
 * Subclasses supply Preview and Reproject. Those that draw an object other than Geometry override
 * Transform, so that MapYToZ and MapBackYToZ move the drawn object too. Both mapping methods
 * change the preview in place and return this, so calls can be chained but no copy is made.
 * AdjustPreview sets IsVisible from a filter of names to show and to hide.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.RhinoX.Extensions;
using DorvoTor.RhinoX.Preview.Interfaces;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using System.Drawing;
using System.Linq;

namespace DorvoTor.RhinoX.Preview.PreviewTypes
{
    public abstract class PreviewBase_RH : IRhinoDisplayable, IRhinoBakeable, IYToZMappable<PreviewBase_RH>
    {
        public GeometryBase Geometry { get; protected set; }
        public string Name { get; }
        public Color Color { get; }
        public bool IsVisible { get; set; } = true;

        public PreviewBase_RH(GeometryBase geometry, string name, Color color)
        {
            Geometry = geometry;
            Name = name;
            Color = color;
        }

        /// <summary>
        /// This transforms the current instance rather than a copy.
        /// </summary>
        public PreviewBase_RH MapYToZ()
        {
            var y2z = TransformExtensions.GetMapYToZTransformation();
            Transform(y2z);
            return this;
        }

        public PreviewBase_RH MapBackYToZ()
        {
            var y2z = TransformExtensions.GetMapBackYToZTransformation();
            Transform(y2z);
            return this;
        }

        /// <summary>Moves the Geometry; a preview that draws something other than its Geometry moves that too.</summary>
        internal virtual void Transform(Transform xform)
        {
            Geometry.Transform(xform);
        }

        public abstract void Preview(DrawEventArgs e);

        public BoundingBox GetBoundingBox()
        {
            // Passing false asks RhinoCommon for a fast box that may be looser than the exact
            // extents.
            return this.Geometry.GetBoundingBox(false);
        }

        /// <summary>
        /// A name listed in ShowNames always shows, even if HideNames also lists it. A name listed
        /// only in HideNames hides. Otherwise, a non-empty ShowNames hides every name it leaves
        /// out, and with no show list the preview shows. Names must match exactly. For example,
        /// with ShowNames {"A"} and HideNames {"B"}, A shows, B hides and C hides.
        /// </summary>
        internal void AdjustPreview(PreviewFilter_RH previewFilter)
        {
            bool hasShows = false;
            bool hasHides = false;
            // A null ShowNames and an empty one are treated alike: neither limits which previews
            // show.
            bool foundAnExplicitShowOnly = previewFilter.ShowNames != null && previewFilter.ShowNames.Any();

            if (previewFilter.ShowNames != null)
            {
                if (previewFilter.ShowNames.Any(o => o == this.Name))
                {
                    hasShows = true;
                }
            }
            if (previewFilter.HideNames != null)
            {
                if (previewFilter.HideNames.Any(o => o == this.Name))
                {
                    hasHides = true;
                }
            }
            if (hasShows & hasHides)
            {
                IsVisible = true;
            }
            else if (hasShows && !hasHides)
            {
                IsVisible = true;
            }
            else if (!hasShows & hasHides)
            {
                IsVisible = false;
            }
            else if (!hasShows && !hasHides && foundAnExplicitShowOnly)
            {
                IsVisible = false;
            }
            else if (!hasShows && !hasHides && !foundAnExplicitShowOnly)
            {
                IsVisible = true;
            }
        }

        public void PutToRhino(string layerName)
        {
            Bakery.PutToRhino(this.Geometry, layerName, new Color?(this.Color));
        }

        public abstract void Reproject(Point3d currentCenter, Point3d trueCenter, ReprojectionDelegate reprojectionDelegate);
    }
}
