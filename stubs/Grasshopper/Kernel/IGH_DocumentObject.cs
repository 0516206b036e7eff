// Stand-in for Grasshopper.
namespace Grasshopper.Kernel;

public interface IGH_DocumentObject : IGH_InstanceDescription
{
    public delegate void ObjectChangedEventHandler(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e);
}
