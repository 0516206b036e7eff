// Stand-in for Grasshopper: wraps any value that has no goo of its own.
namespace Grasshopper.Kernel.Types;

public class GH_ObjectWrapper : GH_Goo<object>
{
    public GH_ObjectWrapper(object data) : base(data) { }

    public override string TypeName => m_value?.GetType().Name ?? "Null";
}
