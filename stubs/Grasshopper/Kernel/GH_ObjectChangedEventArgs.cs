// Stand-in for Grasshopper.
namespace Grasshopper.Kernel;

public class GH_ObjectChangedEventArgs : EventArgs
{
    /// <summary>
    /// This stub drops obj, whereas Grasshopper's own class keeps it as Sender.
    /// </summary>
    public GH_ObjectChangedEventArgs(IGH_DocumentObject obj, GH_ObjectEventType type) => Type = type;

    public GH_ObjectEventType Type { get; }
}
