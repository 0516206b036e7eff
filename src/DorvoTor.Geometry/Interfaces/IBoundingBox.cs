/*
 * Lets an object report its BoundingBox whenever it is asked.
 */
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Interfaces;

public interface IBoundingBox
{
    BoundingBox GetBoundingBox();
}
