namespace DorvoTor.Geometry.Document.ExportObjects;

public interface IObjectAttributes
{
    /// <summary>
    /// Additional information linked with geometry
    /// </summary>
    public Dictionary<string, object> Atts { get; set; }

    /// <summary>
    /// Addition of another attributes
    /// </summary>
    /// <param name="key">key of attribute</param>
    /// <param name="value">data containing attribute</param>
    public void SetAttribute(string key, object value)
    {
        // Dictionary.Add throws ArgumentException when the key is already present, so each key can
        // be set only once.
        Atts.Add(key, value);
    }
}
