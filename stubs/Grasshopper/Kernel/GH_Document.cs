// Stand-in for Grasshopper: the document that holds the objects, here only a parameter type.
namespace Grasshopper.Kernel;

public class GH_Document { }
