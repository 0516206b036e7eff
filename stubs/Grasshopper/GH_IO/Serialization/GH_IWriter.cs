// Stand-in for Grasshopper: GH_IO's writer interface (the plug-in only names the namespace).
namespace GH_IO.Serialization;

/// <summary>
/// Has no members here, unlike Grasshopper's writer.
/// </summary>
public interface GH_IWriter { }
