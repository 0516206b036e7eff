// Stand-in for Grasshopper: the canvas, here only a parameter type.
namespace Grasshopper.GUI.Canvas;

public class GH_Canvas { }
