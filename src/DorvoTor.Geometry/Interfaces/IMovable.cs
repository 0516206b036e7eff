/*
 * Lets a type return a T moved along a Vector3D direction.
 */
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Interfaces;

public interface IMovable<T>
{
    T Move(Vector3D direction);
}
