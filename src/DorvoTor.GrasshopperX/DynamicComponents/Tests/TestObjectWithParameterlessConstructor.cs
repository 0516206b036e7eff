/*
 * Record with an empty constructor whose required properties must be set in initializers.
 */
using Rhino.Geometry;

namespace DorvoTor.GrasshopperX.DynamicComponents.Tests
{
    public record TestObjectWithParameterlessConstructor(
    )
    {
        public required int Integer { get; set; }
        public required Point3d Point3d { get; set; }
    }
}
