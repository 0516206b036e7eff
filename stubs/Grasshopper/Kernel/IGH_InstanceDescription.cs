// Stand-in for Grasshopper.
namespace Grasshopper.Kernel;

public interface IGH_InstanceDescription
{
    string Name { get; set; }
    string NickName { get; set; }
    string Description { get; set; }
}
