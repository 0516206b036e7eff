using DorvoTor.GrasshopperX.DynamicComponents;
using System.Linq;
using System.Reflection;
using System;
using System.Collections;

namespace DorvoTor.GrasshopperX.DynamicComponents
{
    /// <summary>
    /// One output is registered per public property of T, in GetProperties order; SolveInstance
    /// writes output i from property i, so both must see the same order.
    /// </summary>
    public abstract class ObjectDeconstructor_GH<T> : Grasshopper.Kernel.GH_Component
    {
        protected abstract Guid GetComponentGuid();
        public override Guid ComponentGuid => GetComponentGuid();
        /// <summary>
        /// Category is the part of T's namespace before the first period; subcategory is the part
        /// after it.
        /// </summary>
        protected ObjectDeconstructor_GH() : base
            (
            $"{typeof(T).Name})(",//name and nickName are both Jaw-value
            $"{typeof(T).Name})(",
            $"This is a dynamically generated deconstructor of {typeof(T).Name} ",
            Common.StringConverters.GetStringBeforePeriod(typeof(T).Namespace),
            Common.StringConverters.GetStringAfterFirstPeriod(typeof(T).Namespace)
            ) 
        { }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter
                (
                 typeof(T).FullName,
                 typeof(T).Name,
                "Object of type " +  typeof(T).FullName + " to be deserialized", 
                Grasshopper.Kernel.GH_ParamAccess.item
                );
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Each property becomes a generic output, with list or item access as decided by
            // DynamicComponentHelpers.GetAccessType.
            PropertyInfo[] allProperties = typeof(T).GetProperties();
            foreach (var property in allProperties)
            {
                var ghAccessType = DynamicComponentHelpers.GetAccessType(property);
                var listLabel = ghAccessType == Grasshopper.Kernel.GH_ParamAccess.list ? " List" : "";
                var name = property.Name;
                pManager.AddGenericParameter(name, name, "Property: " + property.Name + ", access: " + listLabel, ghAccessType);

            }
        }

        // This method is called when the component is solved, i.e., when inputs change or need updating
        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess da)
        {
            // First, retrieve the input object of type T
            T myObject = default(T);
            // When input 0 has no data, nothing is written and the outputs stay empty.
            if(da.GetData(0, ref myObject))//If data is succesfully gotten
            {
                // Check if the object is not null before proceeding
                if (myObject == null)
                {
                    // The component reports null input with a warning and writes no outputs.
                    AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Warning, "Input object is null.");
                    return;
                }

                // Use reflection to get all public properties of the object of type T
                PropertyInfo[] allProperties = typeof(T).GetProperties();

                // Loop through all the properties of the object of type T
                for (int i = 0; i < allProperties.Length; i++)
                {
                    // Get the property value regardless of type
                    object propertyValue = allProperties[i].GetValue(myObject);

                    // Handle collections (arrays, List<>, etc.)
                    if (propertyValue is IEnumerable enumerableValue && !(propertyValue is string))
                    {
                        // Convert IEnumerable to an object array
                        object[] enumerableArray = enumerableValue.Cast<object>().ToArray();
                        // Strings are IEnumerable of char but are excluded above, so a string goes
                        // out as one item, not as a list of characters.
                        da.SetDataList(i, enumerableArray); // Set data as a list
                    }
                    else
                    {
                        // Handle single values (int, string, bool, doubles etc.)
                        da.SetData(i, propertyValue); // Set data as single item
                    }
                }
            }
           
        }
        // This method ensures that your custom attributes are used for rendering the component
        public override void CreateAttributes()
        {
            // The component is drawn with the text "Deconstructor" above it.
            m_attributes = new CustomAttributes.TextAboveComponent(this, "Deconstructor");
        }

    }
}
