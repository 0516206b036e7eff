// Stand-in for Grasshopper: goo wraps one value and casts it through GH_Convert's rules.
namespace Grasshopper.Kernel.Types;

public abstract class GH_Goo<T> : IGH_Goo
{
    protected T m_value;

    protected GH_Goo() { }

    protected GH_Goo(T internal_data) => m_value = internal_data;

    public virtual T Value { get => m_value; set => m_value = value; }

    public abstract string TypeName { get; }

    public virtual bool CastFrom(object source)
    {
        if (!GH_Convert.Cast(source, out T value)) return false;
        m_value = value;
        return true;
    }

    public virtual bool CastTo<Q>(ref Q target)
    {
        if (!GH_Convert.Cast(m_value, out Q value)) return false;
        target = value;
        return true;
    }

    public virtual object ScriptVariable() => m_value;

    public override string ToString() => m_value?.ToString() ?? "Null";
}
