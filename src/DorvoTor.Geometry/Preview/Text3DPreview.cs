/*
 * Pairs a Text3D with a TextMaterial and an attribute dictionary for preview display.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Preview
{
    public partial class Text3DPreview : IObjectAttributes, IDeepCopyable<Text3DPreview>
    {
        public Text3D Text3D { get; set; }
        public TextMaterial Material { get; set; }
        public Dictionary<string, object> Atts { get; set; }

        public Text3DPreview DeepCopy()
        {
            // The text gets a new Text3D through its DeepCopy and the dictionary a new instance,
            // while Material is passed as is.
            return new Text3DPreview(this.Text3D.DeepCopy(), Material, new Dictionary<string, object>(Atts));
        }
    }
}
