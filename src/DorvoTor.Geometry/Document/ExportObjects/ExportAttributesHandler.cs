using DorvoTor.Geometry.Preview.Materials.Interfaces;

namespace DorvoTor.Geometry.Document.ExportObjects;

/// <summary>
/// Holds the attribute dictionary and writes material names into it under the keys in
/// Identificators.MATERIAL_IDS.
/// </summary>
public abstract class ExportAttributesHandler : IObjectAttributes
{
    /// <summary>
    /// Additional information linked with geometry
    /// </summary>
    public Dictionary<string, object> Atts { get; set; } = new Dictionary<string, object>();

    /// <summary>
    /// Atts starts as the empty dictionary from its initializer.
    /// </summary>
    protected ExportAttributesHandler()
    {
        
    }
    
    /// <summary>
    /// Constructor used for custom geometries - settings custom material immediately
    /// </summary>
    /// <param name="attributes">attributes handler - handling with key-pair attributes</param>
    /// <param name="pointMaterial">Material setter for point</param>
    protected ExportAttributesHandler(IObjectAttributes attributes, IPointMaterial pointMaterial)
    {
        // This copies into a new dictionary, so adding materials never changes the source's
        // attributes. Values are shared, not cloned.
        Atts = new(attributes.Atts);
       
        AddMaterial(pointMaterial);
    }
    
    /// <summary>
    /// Constructor used for custom geometries - settings custom material immediately
    /// </summary>
    /// <param name="attributes">attributes handler - handling with key-pair attributes</param>
    /// <param name="pointMaterial">Material setter for point</param>
    /// <param name="lineMaterial">Material setter for line</param>
    protected ExportAttributesHandler(IObjectAttributes attributes, IPointMaterial pointMaterial, ILineMaterial lineMaterial )
    {
        Atts = new(attributes.Atts);
       
        // Each material type has its own key. Add throws if the copied attributes already hold
        // that key.
        AddMaterial(pointMaterial);
        AddMaterial(lineMaterial);
    }
    
    /// <summary>
    /// Constructor used for custom geometries - settings custom material immediately
    /// </summary>
    /// <param name="attributes">attributes handler - handling with key-pair attributes</param>
    /// <param name="pointMaterial">Material setter for point</param>
    /// <param name="lineMaterial">Material setter for line</param>
    /// <param name="fillMaterial">Material setter for fill</param>
    protected ExportAttributesHandler(IObjectAttributes attributes, IPointMaterial pointMaterial, ILineMaterial lineMaterial, IFillMaterial fillMaterial)
    {
        Atts = new(attributes.Atts);
      
        AddMaterial(pointMaterial);
        AddMaterial(lineMaterial);
        AddMaterial(fillMaterial);
    }
    
    /// <summary>
    /// Constructor used for custom geometries - settings custom material immediately
    /// </summary>
    /// <param name="attributes">attributes handler - handling with key-pair attributes</param>
    /// <param name="lineMaterial">Material setter for line</param>
    protected ExportAttributesHandler(IObjectAttributes attributes, ILineMaterial lineMaterial)
    {
        Atts = new(attributes.Atts);
        AddMaterial(lineMaterial);
    }
    
    /// <summary>
    /// Constructor used for custom geometries - settings custom material immediately
    /// </summary>
    /// <param name="attributes">attributes handler - handling with key-pair attributes</param>
    /// <param name="fillMaterial">Material setter for Fill</param>
    protected ExportAttributesHandler(IObjectAttributes attributes, IFillMaterial fillMaterial)
    {
        Atts = new(attributes.Atts);
        AddMaterial(fillMaterial);
    }
    
    /// <summary>
    /// Constructor used for custom geometries - settings custom material immediately
    /// </summary>
    /// <param name="attributes">attributes handler - handling with key-pair attributes</param>
    /// <param name="textMaterial">Material setter for text</param>
    protected ExportAttributesHandler(IObjectAttributes attributes, ITextMaterial textMaterial)
    {
        Atts = new(attributes.Atts);
        AddMaterial(textMaterial);
    }
    
    /// <summary>
    /// Constructor used to fill previously created geometry with attributes
    /// </summary>
    /// <param name="attributes">attributes handler - handling with key-pair attributes</param>
    protected ExportAttributesHandler(IObjectAttributes attributes)
    {
        // A null attributes or null Atts leaves Atts null rather than empty. The other
        // constructors require attributes to be non-null.
        this.Atts = attributes?.Atts is not null ? new(attributes.Atts) :  null;
    }

    
    /// <summary>
    /// Addition of another attributes
    /// </summary>
    /// <param name="key">key of attribute</param>
    /// <param name="value">data containing attribute</param>
    public void SetAttribute(string key, object value)
    {
        // Add throws ArgumentException when the key already exists.
        Atts.Add(key, value);
    }


    /// <summary>
    /// A null material adds no key.
    /// </summary>
    private void AddMaterial(IPointMaterial pointMaterial)
    {
        if (pointMaterial is not null)
            this.Atts.Add(Identificators.MATERIAL_IDS[Identificators.MaterialType.Point], pointMaterial.Name);
    }
    
    private void AddMaterial(ILineMaterial lineMaterial)
    {
        if (lineMaterial is not null)
            this.Atts.Add(Identificators.MATERIAL_IDS[Identificators.MaterialType.Stroke], lineMaterial.Name);
    }
    
    private void AddMaterial(IFillMaterial fillMaterial)
    {
        if (fillMaterial is not null)
            this.Atts.Add(Identificators.MATERIAL_IDS[Identificators.MaterialType.Fill], fillMaterial.Name);
    }

    private void AddMaterial(ITextMaterial textMaterial)
    {
        if (textMaterial is not null)
            this.Atts.Add(Identificators.MATERIAL_IDS[Identificators.MaterialType.Text], textMaterial.Name);
    }

}
