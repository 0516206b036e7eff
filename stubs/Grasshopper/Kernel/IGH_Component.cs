// Stand-in for Grasshopper.
namespace Grasshopper.Kernel;

public interface IGH_Component : IGH_ActiveObject { }
