/*
 * Registers a constructor component for SupportedDynamicTypes; the generic base supplies all its
 * behaviour, and this class only fixes its GUID.
 */
using System;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using DorvoTor.GrasshopperX.DynamicComponents;

namespace DorvoTor.RhinoX.GH
{
    public class SerializerExample_GH : ObjectConstructor_GH<SupportedDynamicTypes>
    {
        protected override Guid GetComponentGuid() => new Guid("90BD4B03-8DA4-4A47-9EE5-B2385CBD9F51");
    }
}
