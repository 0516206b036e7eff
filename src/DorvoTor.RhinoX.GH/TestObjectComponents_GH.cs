/*
 * Registers four components, a constructor and a deconstructor for each of two test types. Each
 * one relies fully on its generic base and differs only by its type argument and GUID.
 */
using System;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using DorvoTor.GrasshopperX.DynamicComponents;
using DorvoTor.GrasshopperX.DynamicComponents.Tests;

namespace DorvoTor.RhinoX.GH
{
    public class TestObjectDeconstructor_GH : ObjectDeconstructor_GH<TestObjectWithConstructor>
    {
        /// <summary>
        /// Every GUID here must stay unique and unchanged, because Grasshopper uses it to find the
        /// component when a saved definition is opened.
        /// </summary>
        protected override Guid GetComponentGuid() => new Guid("55114F7F-71B2-40F3-9D64-D69F04DEE2AF");
    }

    public class TestObjectConstructor_GH : ObjectConstructor_GH<TestObjectWithConstructor>
    {
        protected override Guid GetComponentGuid() => new Guid("2AC5F270-9379-4B32-A981-ACD46E10DFE2");
    }
    public class TestObjectWithParameterlessConstructorConstructor_GH : ObjectConstructor_GH<TestObjectWithParameterlessConstructor>
    {
        protected override Guid GetComponentGuid() => new Guid("FA1EA0F3-A414-444C-BC96-60AA43DC4E3D");
    }

    public class TestObjectWithParameterlessConstructorDeconstructor_GH : ObjectDeconstructor_GH<TestObjectWithParameterlessConstructor>
    {
        protected override Guid GetComponentGuid() => new Guid("978975E6-250D-41AB-80DF-711FF16725CD");
    }
}
