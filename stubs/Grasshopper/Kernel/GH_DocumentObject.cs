// Stand-in for Grasshopper.
using System.Drawing;

namespace Grasshopper.Kernel;

public abstract class GH_DocumentObject : IGH_DocumentObject
{
    protected IGH_Attributes m_attributes;

    protected GH_DocumentObject() { }

    /// <summary>
    /// This stub drops category and subCategory; Grasshopper stores them as Category and
    /// SubCategory.
    /// </summary>
    protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
    {
        Name = name;
        NickName = nickname;
        Description = description;
    }

    public string Name { get; set; }
    public string NickName { get; set; }
    public string Description { get; set; }

    public abstract Guid ComponentGuid { get; }

    protected virtual Bitmap Icon => null;

    public virtual void CreateAttributes() { }

    public event IGH_DocumentObject.ObjectChangedEventHandler ObjectChanged;

    public void OnObjectChanged(GH_ObjectEventType eventType) => ObjectChanged?.Invoke(this, new GH_ObjectChangedEventArgs(this, eventType));

    public virtual void RemovedFromDocument(GH_Document document) { }
}
