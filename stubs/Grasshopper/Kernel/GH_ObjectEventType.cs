// Stand-in for Grasshopper.
namespace Grasshopper.Kernel;

public enum GH_ObjectEventType { Enabled = 8, Preview = 9 }
