/*
 * Exposes a read-only integer layer index for an object.
 */
namespace DorvoTor.Geometry.Interfaces;

public interface ILayerIndex
{
    int LayerIndex { get; }
}
