/*
 * Wraps a Text3D with export attributes, built either from a preview or, for JSON reading, from a
 * text and an attribute source.
 */
using Newtonsoft.Json;
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Preview;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Document.ExportObjects;

public class TextExport : ExportAttributesHandler,
                          IDeepCopyable<TextExport>
{
    public Text3D Text3D { get; set; }

    public TextExport(Text3DPreview textPreview) : base(textPreview, textPreview.Material)
    {
        Text3D = textPreview.Text3D;
    }

    [JsonConstructor]
    public TextExport(Text3D text3D, IObjectAttributes material) : base(material)
    {
        Text3D = text3D;
    }

    /// <summary>
    /// Text3D is deep copied, so the copy gets its own text object and this object serves as its
    /// attribute source.
    /// </summary>
    public TextExport DeepCopy()
    {
        return new TextExport(Text3D.DeepCopy(), this);
    }
}
