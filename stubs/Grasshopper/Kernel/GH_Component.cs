// Stand-in for Grasshopper: parameters are registered when constructed; ComputeData solves once.
using Grasshopper.Kernel.Attributes;

namespace Grasshopper.Kernel;

public abstract partial class GH_Component : GH_ActiveObject, IGH_Component
{
    private bool _hidden;

    protected GH_Component(string name, string nickname, string description, string category, string subCategory)
        : base(name, nickname, description, category, subCategory)
    {
        Params = new GH_ComponentParamServer();
        RegisterInputParams(new GH_InputParamManager(this));
        RegisterOutputParams(new GH_OutputParamManager(this));
    }

    public GH_ComponentParamServer Params { get; }

    public bool Hidden
    {
        get => _hidden;
        set { _hidden = value; OnObjectChanged(GH_ObjectEventType.Preview); }
    }

    public override void CreateAttributes() => m_attributes = new GH_ComponentAttributes(this);

    protected abstract void RegisterInputParams(GH_InputParamManager pManager);
    protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
    protected abstract void SolveInstance(IGH_DataAccess DA);
    protected virtual void BeforeSolveInstance() { }
    protected virtual void AfterSolveInstance() { }

    // Clears the last solution, collects the inputs and solves, unless a required input has no data.
    public virtual void ComputeData()
    {
        ClearRuntimeMessages();
        foreach (var param in Params.Output) param.ClearData();
        foreach (var param in Params.Input) param.CollectData();
        BeforeSolveInstance();
        var missing = Params.Input.Where(p => !p.Optional && p.VolatileDataCount == 0).ToList();
        foreach (var param in missing)
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input parameter {param.NickName} failed to collect data");
        if (missing.Count == 0) SolveInstance(new GH_StructureIterator(this));
        AfterSolveInstance();
    }
}
