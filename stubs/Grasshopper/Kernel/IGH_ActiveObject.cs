// Stand-in for Grasshopper.
namespace Grasshopper.Kernel;

public interface IGH_ActiveObject : IGH_DocumentObject
{
    bool Locked { get; set; }
    IList<string> RuntimeMessages(GH_RuntimeMessageLevel level);
}
