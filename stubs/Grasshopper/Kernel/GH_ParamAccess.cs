// Stand-in for Grasshopper.
namespace Grasshopper.Kernel;

public enum GH_ParamAccess { item = 0, list = 1 }
