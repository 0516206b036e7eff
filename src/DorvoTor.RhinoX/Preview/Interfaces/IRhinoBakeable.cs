/*
 * Lets an object write itself into Rhino under a named layer.
 */
namespace DorvoTor.RhinoX.Preview.Interfaces
{
  public interface IRhinoBakeable
  {
    void PutToRhino(string layerName);
  }
}
