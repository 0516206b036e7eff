/*
 * Constructor part of the partial class: it stores the text, material and attributes as given, so
 * the material and dictionary stay shared with the caller.
 */
using DorvoTor.Geometry.Preview.Materials;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Preview
{
    public partial class Text3DPreview
    {
        public Text3DPreview(Text3D text3D, TextMaterial material, Dictionary<string, object> atts)
        {
            Text3D = text3D;
            Material = material;
            Atts = atts;
        }
    }
}
