/*
 * Lets a type return a T transformed by a Matrix3D.
 */
using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.Geometry.Interfaces;

public interface ITransformable<T>
{
    T Transform(Matrix3D matrix);
}
