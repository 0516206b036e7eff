// Stand-in for Grasshopper.
namespace Grasshopper.Kernel;

public class GH_ComponentParamServer
{
    public List<IGH_Param> Input { get; } = new();
    public List<IGH_Param> Output { get; } = new();

    public bool RegisterInputParam(IGH_Param new_param)
    {
        Input.Add(new_param);
        return true;
    }

    public bool RegisterOutputParam(IGH_Param new_param)
    {
        Output.Add(new_param);
        return true;
    }

    // Tells listeners (the canvas) that the parameters changed; nothing listens here.
    public void OnParametersChanged() { }
}
