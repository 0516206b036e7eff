/*
 * Pairs a Hatch2D with a FillMaterial and a string-keyed attribute dictionary for preview display.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Preview
{
    public class Hatch2DPreview : IObjectAttributes, IDeepCopyable<Hatch2DPreview>
    {
        public Hatch2D Hatch2D { get; set; }
        public FillMaterial Material { get; set; }
        public Dictionary<string, object> Atts { get; set; } = [];

        public Hatch2DPreview(Hatch2D hatch, FillMaterial material)
        {
            this.Hatch2D = hatch;
            this.Material = material;
        }

        public Hatch2DPreview DeepCopy()
        {
            // The hatch is copied through its own DeepCopy and Atts into a new dictionary with the
            // same keys and values; Material is reused as is.
            return new Hatch2DPreview(Hatch2D.DeepCopy(), Material) { Atts = new Dictionary<string, object>(Atts) };
        }
    }
}
