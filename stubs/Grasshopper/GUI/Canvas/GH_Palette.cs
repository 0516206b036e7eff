// Stand-in for Grasshopper.
namespace Grasshopper.GUI.Canvas;

public enum GH_Palette { Transparent = 11 }
