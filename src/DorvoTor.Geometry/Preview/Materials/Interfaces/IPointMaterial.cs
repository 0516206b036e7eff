/*
 * Point material contract, which requires only a read-only name.
 */
namespace DorvoTor.Geometry.Preview.Materials.Interfaces
{
    public interface IPointMaterial
    {
        string Name { get; }
    }
}
