/*
 * Shows a 3D polyline with a StrokeMaterial and attributes; a Line3D is accepted too and stored as
 * a polyline of its two end points.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Preview
{
    public class Polyline3DPreview : IObjectAttributes, IDeepCopyable<Polyline3DPreview>
    {
        public Polyline3D Polyline3D { get; set; }
        public StrokeMaterial Material { get; set; }
        public Dictionary<string, object> Atts { get; set; } = [];

        public Polyline3DPreview(Line3D line, StrokeMaterial lineMaterial)
        {
            // Keeps Start before End, so the result runs the same way as the line.
            this.Polyline3D = new Polyline3D([line.Start, line.End]);
            this.Material = lineMaterial;
        }

        public Polyline3DPreview(Polyline3D polyline3D, StrokeMaterial lineMaterial)
        {
            this.Polyline3D = polyline3D;
            this.Material = lineMaterial;
        }

        public Polyline3DPreview DeepCopy()
        {
            // Atts is replaced after construction by a new dictionary holding the source's
            // entries.
            return new Polyline3DPreview(Polyline3D.DeepCopy(), Material) { Atts = new Dictionary<string, object>(Atts) };
        }
    }
}
