/*
 * Names the attribute keys under which an export object stores the name of each kind of material
 * it uses, both when it is written and when it is looked up.
 */
namespace DorvoTor.Geometry.Document.ExportObjects;

public static class Identificators
{
    public enum MaterialType
    {
        Point,
        Stroke,
        Fill,
        Text
       
    }

    public static readonly Dictionary<MaterialType, string> MATERIAL_IDS = new Dictionary<MaterialType, string>
    {
        {MaterialType.Point, "PointMat"},
        {MaterialType.Stroke, "LineMat"},
        {MaterialType.Fill, "FillMat"},
        {MaterialType.Text, "TextMat"}
    };
}
