/*
 * Shows a 2D polyline with a StrokeMaterial and attributes; a single Line2D is turned into a
 * two-point polyline, so every instance holds a Polyline2D.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Geometry.Primitives;
using Newtonsoft.Json;

namespace DorvoTor.Geometry.Preview
{
    public class Polyline2DPreview : IObjectAttributes, IDeepCopyable<Polyline2DPreview>
    {
        public Polyline2D Polyline2D { get; set; }
        public StrokeMaterial Material { get; set; }
        public Dictionary<string, object> Atts { get; set; } = [];

        public Polyline2DPreview(Line2D line2D, StrokeMaterial lineMaterial)
        {
            // Start comes before End, so the polyline runs in the line's own direction.
            Polyline2D = new Polyline2D([line2D.Start, line2D.End]);
            Material = lineMaterial;
        }

        public Polyline2DPreview(Polyline2D polyline2D, StrokeMaterial lineMaterial)
        {
            Polyline2D = polyline2D;
            Material = lineMaterial;
        }

        /// <summary>
        /// Newtonsoft.Json uses this constructor when reading JSON, matching its parameter names to
        /// the properties with the same names.
        /// </summary>
        [JsonConstructor]
        public Polyline2DPreview(Polyline2D polyline2D, StrokeMaterial material, Dictionary<string, object> atts)
        {
            Polyline2D = polyline2D;
            Material = material;
            Atts = atts;
        }

        public Polyline2DPreview DeepCopy()
        {
            // Goes through the three-argument constructor to set the copied dictionary in one
            // step; the polyline itself is copied by its DeepCopy.
            return new Polyline2DPreview(Polyline2D.DeepCopy(), Material, new Dictionary<string, object>(Atts));
        }
    }
}
