/*
 * Checks the reflection-built components that turn a class into Grasshopper inputs and outputs:
 * constructors that build an object from its inputs, deconstructors that hand each property out,
 * and how input values are converted to the property types. Inputs only exist after
 * CreateAttributes, and a constructor stays unsolved while a required input is empty. The nested
 * Plain class and its component cover a class built through a parameterised constructor, with an
 * array and an enum whose values have gaps.
 */
using DorvoTor.GrasshopperX.DynamicComponents;
using DorvoTor.GrasshopperX.DynamicComponents.Tests;
using DorvoTor.RhinoX.GH;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;

namespace DorvoTor.Tests.Components;

public class DynamicComponentTests
{
    [Fact]
    public void ConstructorBuildsTheObjectFromOneInputPerSettableProperty()
    {
        var withConstructor = new TestObjectConstructor_GH();
        // Until CreateAttributes runs the component has no inputs; that call builds them, which is
        // why Canvas.Create calls it first.
        Assert.Empty(withConstructor.Params.Input);
        withConstructor.CreateAttributes();
        Assert.Equal(new[] { "Integer", "Point3d" }, withConstructor.Params.Input.Select(p => p.Name));
        Assert.Equal("TestObjectWithConstructor", withConstructor.Params.Output.Single().Name);
        // Solve is called directly here since the attributes already exist.
        withConstructor.Solve(("Integer", 7), ("Point3d", new Point3d(1, 2, 3)));
        Assert.Equal(new TestObjectWithConstructor(7, new Point3d(1, 2, 3)), withConstructor.Output(0).Single());

        // This type has a parameterless constructor, and the inputs still end up on the object's
        // properties.
        var withSetters = Canvas.Create<TestObjectWithParameterlessConstructorConstructor_GH>().Solve(("Integer", 4), ("Point3d", new Point3d(5, 6, 0)));
        var built = Assert.IsType<TestObjectWithParameterlessConstructor>(withSetters.Output(0).Single());
        Assert.Equal((4, new Point3d(5, 6, 0)), (built.Integer, built.Point3d));

        var collections = Canvas.Create<SerializerExample_GH>().Params.Input;
        // Only properties holding collections get list access; every other input takes one item.
        Assert.Equal(new[] { "Bools", "Points3d", "TestObjects" }, collections.Where(p => p.Access == GH_ParamAccess.list).Select(p => p.Name));
    }

    [Fact]
    public void DeconstructorPutsEachPropertyOnItsOutput()
    {
        var deconstructor = Canvas.Create<TestObjectDeconstructor_GH>();
        Assert.Equal(new[] { "Integer", "Point3d" }, deconstructor.Params.Output.Select(p => p.Name));
        // The deconstructor's single input is named by the full type name of the class it takes
        // apart.
        deconstructor.Solve((typeof(TestObjectWithConstructor).FullName, new TestObjectWithConstructor(3, new Point3d(1, 0, 2))));
        Assert.Equal(3, deconstructor.Output(0).Single());
        Assert.Equal(new Point3d(1, 0, 2), deconstructor.Output(1).Single());
    }

    // Every supported kind goes through the constructor and back out of the deconstructor: values are converted
    // to the goo each property asks for, wrapped objects are unwrapped, collections come out as lists.
    [Fact]
    public void EverySupportedKindIsConvertedUnwrappedAndTakenApart()
    {
        Point3d a = new(1, 2, 0), b = new(4, 6, 0);
        var curve = new PolylineCurve(new[] { a, b, new Point3d(4, 2, 0), a });
        var surface = Surface.CreateExtrusion(curve, new Vector3d(0, 0, 1));
        var brep = Brep.CreatePlanarBreps(curve, 0.001)[0];
        var mesh = new Mesh();
        var subD = new SubD();
        var inner = new TestObjectWithConstructor(1, a);
        var other = new TestObjectWithConstructor(2, b);

        // Several inputs arrive as another type than the property: the text "true", the number 0
        // for false, 6.8 for an integer, 2 for a float, the text "2.5" and the text "{1,2,0}" for
        // a point.
        var constructor = Canvas.Create<SerializerExample_GH>().Solve(
            ("Bool", "true"), ("Bools", new object[] { true, 0 }), ("Integer", 6.8), ("Float", 2), ("Double", "2.5"), ("String", "text"),
            ("Point3d", "{1,2,0}"), ("Points3d", new object[] { a, b }), ("Vector3d", new Vector3d(0, 0, 1)), ("Line", new Line(a, b)),
            ("Curve", curve), ("Surface", surface), ("Brep", brep), ("Mesh", mesh), ("SubD", subD),
            ("TestObject", inner), ("TestObjects", new object[] { inner, other }));

        var built = Assert.IsType<SupportedDynamicTypes>(constructor.Output(0).Single());
        Assert.True(built.Bool);
        Assert.Equal(new[] { true, false }, built.Bools);
        // 6.8 comes out as 7, rounded rather than cut to 6.
        Assert.Equal(7, built.Integer);
        Assert.Equal(2f, built.Float);
        Assert.Equal(2.5, built.Double);
        Assert.Equal("text", built.String);
        Assert.Equal(a, built.Point3d);
        Assert.Equal(new[] { a, b }, built.Points3d);
        Assert.Equal((a, b), (built.Line.From, built.Line.To));
        Assert.Equal(new Vector3d(0, 0, 1), built.Vector3d);
        // Geometry and nested objects are handed over as the same instances, not copies.
        Assert.Same(curve, built.Curve);
        Assert.Same(surface, built.Surface);
        Assert.Same(brep, built.Brep);
        Assert.Same(mesh, built.Mesh);
        Assert.Same(subD, built.SubD);
        Assert.Same(inner, built.TestObject);
        Assert.Equal(new[] { inner, other }, built.TestObjects);

        // The raw goo from the constructor's output is passed rather than its ScriptVariable, and
        // the output index for Bools is looked up by name.
        var parts = Canvas.Create<DeserializerExample_GH>().Solve(
            (typeof(SupportedDynamicTypes).FullName, constructor.Params.Output[0].VolatileData.AllData(false).Single()));
        Assert.Equal(new object[] { true, false }, parts.Output(parts.Params.Output.FindIndex(p => p.Name == "Bools")));
    }

    // An ordinary class: camelCase constructor parameters, properties without setters, an array, a curve subtype and
    // an enum whose values are not its positions.
    [Fact]
    public void OrdinaryClassIsBuiltThroughItsConstructor()
    {
        var polyline = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0) });
        var constructor = Canvas.Create<PlainConstructor_GH>();
        // The Side input's description lists each enum name with its value.
        Assert.Contains("Right = 4,", constructor.Params.Input.Single(p => p.Name == "Side").Description);

        // Side is fed 4, its value; read as a position it would point past the two members, so
        // getting Right shows the value is used.
        constructor.Solve(("Integers", new object[] { 1, 2 }), ("Polyline", polyline), ("Side", 4));
        var built = Assert.IsType<Plain>(constructor.Output(0).Single());
        Assert.Equal(new[] { 1, 2 }, built.Integers);
        Assert.Same(polyline, built.Polyline);
        Assert.Equal(Side.Right, built.Side);
    }

    /// <summary>
    /// Values 1 and 4 differ from the positions 0 and 1, so mixing up value and position would fail
    /// the test.
    /// </summary>
    public enum Side { Left = 1, Right = 4 }

    /// <summary>
    /// Getter-only properties leave the constructor, with its camelCase parameters, as the only way
    /// to set them.
    /// </summary>
    public class Plain(int[] integers, PolylineCurve polyline, Side side)
    {
        public int[] Integers { get; } = integers;
        public PolylineCurve Polyline { get; } = polyline;
        public Side Side { get; } = side;
    }

    public class PlainConstructor_GH : ObjectConstructor_GH<Plain>
    {
        /// <summary>
        /// Grasshopper identifies a component type by this fixed GUID.
        /// </summary>
        protected override Guid GetComponentGuid() => new Guid("6E0D3F56-2B8A-4C61-9C1E-5B7A0E3D9F21");
    }

    [Fact]
    public void NothingIsSolvedWhileARequiredInputHasNoData()
    {
        // Point3d is never fed, so the component computes nothing and warns once about the missing
        // input.
        var constructor = Canvas.Create<TestObjectConstructor_GH>().Solve(("Integer", 7));
        Assert.Empty(constructor.Output(0));
        Assert.Equal(new[] { "Input parameter Point3d failed to collect data" }, constructor.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
    }
}
