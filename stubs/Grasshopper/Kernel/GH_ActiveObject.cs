// Stand-in for Grasshopper: runtime messages are kept in order and can be read back by level.
namespace Grasshopper.Kernel;

public abstract class GH_ActiveObject : GH_DocumentObject, IGH_ActiveObject
{
    private readonly List<(GH_RuntimeMessageLevel Level, string Text)> _messages = new();
    private bool _locked;

    protected GH_ActiveObject() { }

    protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory)
        : base(name, nickname, description, category, subCategory) { }

    public bool Locked
    {
        get => _locked;
        set { _locked = value; OnObjectChanged(GH_ObjectEventType.Enabled); }
    }

    public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) => _messages.Add((level, text));

    public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) => _messages.Where(m => m.Level == level).Select(m => m.Text).ToList();

    public virtual void ClearRuntimeMessages() => _messages.Clear();
}
