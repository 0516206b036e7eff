using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Preview.Materials;

namespace DorvoTor.Geometry.Document.Collections;

/// <summary>
/// Holds one name-indexed table per material kind, so one name can appear once in each kind.
/// </summary>
public class MaterialTable : IDeepCopyable<MaterialTable>
{
    /// <summary>
    /// Adds the given material table to this document. If a material with the same name already exists, the existing one is kept.
    /// </summary>
    /// <returns>Count of cases when material with the same name already existed and was therefore not added</returns>
    public int Add(MaterialTable material)
    {
        // Counts clashes in all four kinds together. Merging two tables that each hold a fill
        // "Red" and a stroke "Red" returns 2, and this table's two keep their values.
        var numberOfMaterialsRedefined = 0;

        // Existing entries are never replaced, so merging never changes a material already in this
        // table.
        foreach (var m in material.PointMaterials)
            if (!Add(m.Value))
                numberOfMaterialsRedefined++;

        foreach (var m in material.StrokeMaterials)
            if (!Add(m.Value))
                numberOfMaterialsRedefined++;

        foreach (var m in material.FillMaterials)
            if (!Add(m.Value))
                numberOfMaterialsRedefined++;

        foreach (var m in material.TextMaterials)
            if (!Add(m.Value))
                numberOfMaterialsRedefined++;

        return numberOfMaterialsRedefined;
    }

    /// <summary>
    /// Adds a point material to this document. If a material with the same name already exists, it is kept and false will be returned. True if the (previously non-existent) material was added.
    /// </summary>
    public bool Add(PointMaterial material)
        => PointMaterials.Add(material);

    /// <summary>
    /// Adds a stroke material to this document. If a material with the same name already exists, it is kept and false will be returned. True if the (previously non-existent) material was added.
    /// </summary>
    public bool Add(StrokeMaterial material)
        => StrokeMaterials.Add(material);

    /// <summary>
    /// Adds a fill material to this document. If a material with the same name already exists, it is kept and false will be returned. True if the (previously non-existent) material was added.
    /// </summary>
    public bool Add(FillMaterial material)
        => FillMaterials.Add(material);

    /// <summary>
    /// Adds a text material to this document. If a material with the same name already exists, it is kept and false will be returned. True if the (previously non-existent) material was added.
    /// </summary>
    public bool Add(TextMaterial material)
        => TextMaterials.Add(material);

    /// <summary>
    /// Table of point materials. Indexed by names of materials.
    /// </summary>
    public PointMaterialTable PointMaterials = [];

    /// <summary>
    /// Table of stroke materials. Indexed by names of materials.
    /// </summary>
    public StrokeMaterialTable StrokeMaterials = [];

    /// <summary>
    /// Table of fill materials. Indexed by names of materials.
    /// </summary>
    public FillMaterialTable FillMaterials = [];

    /// <summary>
    /// Table of text materials. Indexed by names of materials.
    /// </summary>
    public TextMaterialTable TextMaterials = [];

    /// <summary>
    /// New tables are built, so adding or removing entries in the copy leaves this table unchanged.
    /// </summary>
    public MaterialTable DeepCopy()
      => new()
      {
          PointMaterials = PointMaterials.DeepCopy(),
          StrokeMaterials = StrokeMaterials.DeepCopy(),
          FillMaterials = FillMaterials.DeepCopy(),
          TextMaterials = TextMaterials.DeepCopy()
      };
}
