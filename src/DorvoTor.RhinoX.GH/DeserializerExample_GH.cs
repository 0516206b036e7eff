/*
 * Registers a deconstructor component for SupportedDynamicTypes; the generic base supplies all its
 * behaviour, and this class only fixes its GUID.
 */
using System;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using DorvoTor.GrasshopperX.DynamicComponents;

namespace DorvoTor.RhinoX.GH
{
    public class DeserializerExample_GH : ObjectDeconstructor_GH<SupportedDynamicTypes>
    {
        protected override Guid GetComponentGuid() => new Guid("2D0FBAC0-F8BD-4D4D-AC9B-D4F956396361");
    }
}
