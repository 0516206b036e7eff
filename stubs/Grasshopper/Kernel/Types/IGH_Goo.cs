// Stand-in for Grasshopper.
namespace Grasshopper.Kernel.Types;

public interface IGH_Goo
{
    string TypeName { get; }
    bool CastFrom(object source);
    bool CastTo<Q>(ref Q target);
    object ScriptVariable();
}
