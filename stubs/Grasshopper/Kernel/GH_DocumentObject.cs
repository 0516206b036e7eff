// Stand-in for Grasshopper.
using System.Drawing;

namespace Grasshopper.Kernel;

public abstract class GH_DocumentObject : IGH_DocumentObject
{
    protected IGH_Attributes m_attributes;

    protected GH_DocumentObject() { }

    protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
    {
        Name = name;
        NickName = nickname;
        Description = description;
        Category = category;
        SubCategory = subCategory;
    }

    public string Name { get; set; }
    public string NickName { get; set; }
    public string Description { get; set; }
    public string Category { get; set; }
    public string SubCategory { get; set; }

    public abstract Guid ComponentGuid { get; }

    public IGH_Attributes Attributes { get => m_attributes; set => m_attributes = value; }

    protected virtual Bitmap Icon => null;

    public virtual void CreateAttributes() { }

    public event IGH_DocumentObject.ObjectChangedEventHandler ObjectChanged;

    public void OnObjectChanged(GH_ObjectEventType eventType) => ObjectChanged?.Invoke(this, new GH_ObjectChangedEventArgs(this, eventType));

    public virtual void RemovedFromDocument(GH_Document document) { }
}
