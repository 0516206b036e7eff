using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino;

namespace DorvoTor.Tests.Components;

// Runs components as the host does: create, CreateAttributes, feed inputs by name, ComputeData; reads outputs and draw calls.
static class Canvas
{
    public static T Create<T>() where T : GH_Component, new()
    {
        var component = new T();
        // CreateAttributes must run before solving. Dynamic components only add their parameters
        // at that point.
        component.CreateAttributes();
        return component;
    }

    // An object[] goes in as a list of items, anything else as one item.
    public static T Solve<T>(this T component, params (string Name, object Value)[] inputs) where T : GH_Component
    {
        foreach (var (name, value) in inputs)
        {
            // Single throws when no input or several inputs have the name, so a misspelled name
            // fails the test.
            var param = component.Params.Input.Single(p => p.Name == name);
            // Clearing first makes a second Solve replace the earlier inputs rather than add to
            // them.
            param.ClearData();
            if (value is object[] list) param.AddVolatileDataList(new GH_Path(0), list);
            else param.AddVolatileData(new GH_Path(0), 0, value);
        }
        component.ComputeData();
        return component;
    }

    public static List<object> Output(this GH_Component component, int index) =>
        component.Params.Output[index].VolatileData.AllData(false).Select(goo => goo?.ScriptVariable()).ToList();

    public static List<(string Method, string Geometry, Color Color, double Thickness)> Redraw()
    {
        RhinoDoc.ActiveDoc.Views.Redraw();
        return RhinoDoc.ActiveDoc.Views.ActiveView.DisplayPipeline.DrawCalls;
    }
}
