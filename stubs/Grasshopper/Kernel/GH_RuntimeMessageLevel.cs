// Stand-in for Grasshopper.
namespace Grasshopper.Kernel;

public enum GH_RuntimeMessageLevel { Warning = 10, Error = 20 }
