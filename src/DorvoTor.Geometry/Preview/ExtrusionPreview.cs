/*
 * Pairs an Extrusion with a FillMaterial and a string-keyed attribute dictionary, so the shape can
 * be previewed and tagged with extra data.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Preview
{
    public class ExtrusionPreview : IObjectAttributes, IDeepCopyable<ExtrusionPreview>
    {
        public Extrusion Extrusion { get; set; }
        public FillMaterial Material { get; set; }
        public Dictionary<string, object> Atts { get; set; } = [];

        public ExtrusionPreview(Extrusion extrusion, FillMaterial material)
        {
            Extrusion = extrusion;
            Material = material;
        }

        public ExtrusionPreview DeepCopy()
        {
            // The extrusion is copied through its own DeepCopy and Atts into a new dictionary with
            // the same entries, while Material is passed on as is.
            return new ExtrusionPreview(Extrusion.DeepCopy(), Material) { Atts = new Dictionary<string, object>(Atts) };
        }
    }
}
