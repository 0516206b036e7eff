// Stand-in for Grasshopper: goo that holds geometry.
namespace Grasshopper.Kernel.Types;

public interface IGH_GeometricGoo : IGH_Goo { }
