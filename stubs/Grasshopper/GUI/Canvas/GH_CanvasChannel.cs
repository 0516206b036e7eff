// Stand-in for Grasshopper.
namespace Grasshopper.GUI.Canvas;

public enum GH_CanvasChannel { Wires = 10 }
