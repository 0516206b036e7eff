/*
 * Marker interface with no members; implementing it adds no behaviour.
 */
namespace DorvoTor.Geometry.Primitives
{
    public interface IArcCurve2DElement
    {
    }
}
