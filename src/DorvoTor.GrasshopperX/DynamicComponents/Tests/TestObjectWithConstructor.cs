/*
 * Positional record whose values come only through its constructor.
 */
using Rhino.Geometry;

namespace DorvoTor.GrasshopperX.DynamicComponents.Tests
{
    public record TestObjectWithConstructor(
        int Integer,
        Point3d Point3d
    );
}
