/*
 * Generic Grasshopper component that builds an instance of T from its inputs by reflection and
 * outputs it as one generic item. Its inputs are not declared in RegisterInputParams but rebuilt
 * in CreateAttributes from T's public instance properties, one generic parameter per settable
 * property, named after that property. At solve time the object comes either from the
 * parameterless constructor followed by setting each writable property, or, when T has no such
 * constructor, from the public constructor with the most parameters. In both paths
 * GetDataDynamically finds the input whose name matches ignoring case and reads it through a
 * per-type getter.
 */
#nullable disable
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DorvoTor.GrasshopperX.DynamicComponents
{
    public abstract class ObjectConstructor_GH<T> : Grasshopper.Kernel.GH_Component
    {
        /// <summary>
        /// Each concrete subclass returns its own fixed GUID, which identifies the component built
        /// for that T.
        /// </summary>
        protected abstract Guid GetComponentGuid();
        public override Guid ComponentGuid => GetComponentGuid();
        /// <summary>
        /// Name and nickname are the type name followed by "()"; category and subcategory come from
        /// splitting T's namespace with the shared StringConverters helpers.
        /// </summary>
        protected ObjectConstructor_GH() : base(
            $"{typeof(T).Name}()",//name and nickName are both Jaw-value
            $"{typeof(T).Name}()",
            $"This is a dynamically generated constructor of {typeof(T).Name} ",
            Common.StringConverters.GetStringBeforePeriod(typeof(T).Namespace),
            Common.StringConverters.GetStringAfterFirstPeriod(typeof(T).Namespace)
        )
        { }

        /// <summary>
        /// Left empty because the parameters depend on T and are registered in CreateAttributes
        /// instead.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {

        }

        /// <summary>
        /// base.CreateAttributes runs first and m_attributes is then replaced, so the custom
        /// attributes take effect; both parameter lists are cleared before registering so a
        /// repeated call doesn't duplicate parameters, and OnParametersChanged is raised once after
        /// both are rebuilt.
        /// </summary>
        public override void CreateAttributes()
        {
            base.CreateAttributes();
            this.m_attributes = new CustomAttributes.TextAboveComponent(this, "Constructor");
            Params.Input.Clear();
            Params.Output.Clear();
            RegisterInputs();
            RegisterOutput();
            Params.OnParametersChanged();
            
        }
        private void RegisterOutput()
        {
            // The single output sits at index 0, which is where SolveInstance writes the built
            // object.
            Params.RegisterOutputParam(new Param_GenericObject
            {
                Name = typeof(T).Name,
                NickName = typeof(T).Name,
                Description = "No dynamic description implemented",
                Access = Grasshopper.Kernel.GH_ParamAccess.item
            });
        }
        private void RegisterInputs()
        {
            var type = typeof(T);
            // The order GetProperties returns here is the order of the component's inputs.
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // Without a parameterless constructor, properties are also set through the constructor's parameters
            var constructorParams = type.GetConstructor(Type.EmptyTypes) == null ? type.GetConstructors().SelectMany(c => c.GetParameters()).ToList() : new List<ParameterInfo>();
            foreach (var property in properties)
            {
                // For example, a type with only a constructor (double width, double height) and
                // get-only properties Width and Height still gets inputs Width and Height, because
                // the names match ignoring case. A get-only property with no matching constructor
                // parameter gets no input.
                if (property.CanWrite || constructorParams.Any(p => string.Equals(p.Name, property.Name, StringComparison.OrdinalIgnoreCase))) // We can only set properties with a setter or a constructor parameter
                {
                    var param = DynamicComponentHelpers.CreateGH_Param(property);
                    if (param != null)
                    {
                        Params.RegisterInputParam(param);
                    }
                }
            }
        }

        /// <summary>
        /// The constructor choice here uses the same test for a parameterless constructor that
        /// RegisterInputs used to decide which properties became inputs.
        /// </summary>
        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            var type = typeof(T);
            var constructor = type.GetConstructor(Type.EmptyTypes);

            // Check if a parameterless constructor is available
            T instance;
            if (constructor != null)
            {
                instance = BuildObjectWithParameterlessConstructor(DA, constructor);
            }
            else
            {
                instance = BuildObjectWithConstructor(DA);
            }

            // Set the output for the instance
            DA.SetData(0, instance);
        }

        /// <summary>
        /// Reads the input of every writable property, collections included, and assigns it through
        /// reflection; a typed getter yields null when its input can't be read.
        /// </summary>
        private T BuildObjectWithParameterlessConstructor(Grasshopper.Kernel.IGH_DataAccess DA, ConstructorInfo parameterlessConstructor)
        {
            // Create instance using the parameterless constructor
            T instance = (T)parameterlessConstructor.Invoke(null);
            var type = typeof(T);
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var property in properties)
            {
                if (property.CanWrite) // We can only set properties with a setter
                {
                    object input = GetDataDynamically(DA, property.Name, property.PropertyType);
                    property.SetValue(instance, input);
                }
            }
            return instance;
        }

        private T BuildObjectWithConstructor(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            // Picks the public instance constructor with the most parameters; OrderByDescending is
            // stable, so on a tie the first in reflection order is kept.
            var constructor = typeof(T).GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                          .OrderByDescending(c => c.GetParameters().Length)
                          .FirstOrDefault();

            // Only reached when T has no public instance constructor; the default of T (null for a
            // class) is then written to the output alongside an error message.
            if (constructor == null)
            {
                AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Error, "No suitable constructor found.");
                return default;
            }

            // Get the parameters of the chosen constructor
            var constructorParams = constructor.GetParameters();
            object[] args = new object[constructorParams.Length];
            // Arguments are read by parameter name, so a parameter named width reads the input
            // Width that was registered from the matching property.
            for (int i = 0; i < constructorParams.Length; i++)
            {
                var param = constructorParams[i];
                object input = GetDataDynamically(DA, param.Name, param.ParameterType);
                args[i] = input;
            }

            // Create the object using the parameterized constructor
            return (T)constructor.Invoke(args);
        }

        /// <summary>
        /// Collection detection here is the plain IEnumerable test with string excluded, so an
        /// array, a List&lt;T&gt; or any other enumerable goes to GetDataList.
        /// </summary>
        private object GetDataDynamically(Grasshopper.Kernel.IGH_DataAccess DA, string paramName, Type paramType)
        {
            // Check if paramType is a collection (int[], List<int>, List<float>, etc.)
            bool isCollection = typeof(IEnumerable).IsAssignableFrom(paramType) && paramType != typeof(string);



            // Input index is the same as the parameter index in pManager; constructor parameters may be camelCase
            int inputIndex = Params.Input.FindIndex(p => string.Equals(p.Name, paramName, StringComparison.OrdinalIgnoreCase));

            // Use dynamic invocation to call the correct generic GetData method
            object value = null;

            if (isCollection)
            {
                // Handle collection types by using DA.GetDataList
                value = GetDataList(DA, paramType, inputIndex);
            }
            else
            {
                // Handle single items by calling the appropriate GetData method
                value = GetData(DA, paramType, inputIndex);
            }

            return value;
        }
        /// <summary>
        /// The element type comes from the array or from the first generic argument, so int[] and
        /// List&lt;int&gt; both read into a List&lt;int&gt;.
        /// </summary>
        private static object GetDataList(Grasshopper.Kernel.IGH_DataAccess DA, Type type, int inputIndex)
        {
            // Determine the inner type of the collection
            Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];

            // Create a List<T> instance dynamically, where T is the element type of the array/list
            var collectionListType = typeof(List<>).MakeGenericType(itemType);
            object value = Activator.CreateInstance(collectionListType);

            // The cast to dynamic makes the runtime bind the generic GetDataList overload to the
            // list's actual element type, which isn't known at compile time.
            DA.GetDataList(inputIndex, (dynamic)value);
            // ToArray is bound dynamically too, turning the list back into the array type the
            // target expects; non-array targets get the List itself.
            return type.IsArray ? ((dynamic)value).ToArray() : value;
        }


        /// <summary>
        /// The table is rebuilt on every call and matched on the exact type, which is why
        /// NurbsCurve needs its own entry beside Curve; types missing here, enums among them, go to
        /// GetDefaultData.
        /// </summary>
        private object GetData(Grasshopper.Kernel.IGH_DataAccess DA, Type paramType, int inputIndex)
        {
            // Map each type to the correct GetData method for dynamic calls
            var getDataMethods = new Dictionary<Type, Func<Grasshopper.Kernel.IGH_DataAccess, int, object>>
                    {
                        { typeof(int), GetIntData },
                        { typeof(float), GetFloatData },
                        { typeof(double), GetDoubleData },
                        { typeof(string), GetStringData },
                        { typeof(bool), GetBoolData },
                        { typeof(Rhino.Geometry.Point3d), GetPoint3dData },
                        { typeof(Rhino.Geometry.Point2d), GetPoint2dData },
                        { typeof(Rhino.Geometry.Vector2d), GetVector2dData },
                        { typeof(Rhino.Geometry.Vector3d), GetVector3dData },
                        { typeof(Rhino.Geometry.Line), GetLineData },
                        { typeof(Rhino.Geometry.Curve), GetCurveData },
                        { typeof(Rhino.Geometry.NurbsCurve), GetCurveData },
                        { typeof(Rhino.Geometry.Brep), GetBrepData },
                        { typeof(Rhino.Geometry.Mesh), GetMeshData },
                        { typeof(Rhino.Geometry.Surface), GetSurfaceData },
                        { typeof(Rhino.Geometry.SubD), GetSubDData },
                    };

            // Look for the type and invoke the correct method if supported
            if (getDataMethods.TryGetValue(paramType, out var getDataFunc))
            {
                return getDataFunc(DA, inputIndex);
            }
            else
            {
                // Default to GetDefaultData for all other types
                return GetDefaultData(DA, inputIndex, paramType);
            }
        }
        /// <summary>
        /// Fallback reader for types without a typed getter: reads the raw object and then unwraps
        /// it step by step.
        /// </summary>
        private object GetDefaultData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex, Type paramType)
        {
            object value = null;

            DA.GetData(inputIndex, ref value);
            var wrapper = value as GH_ObjectWrapper;
            if (wrapper != null)
            {
                // A GH_ObjectWrapper holds a non-goo object; its inner value is what gets
                // returned.
                value = wrapper.Value;
            }
            else if (paramType.BaseType == typeof(Enum))
            {
                // Enum inputs arrive as numbers. A GH_Number is truncated toward zero by the int
                // cast, so 2.7 gives 2; any other value is read as a GH_Integer.
                if (value.GetType() == typeof(GH_Number))
                {
                    value = (int)(((GH_Number)value).Value);
                }
                else
                {
                    value = ((GH_Integer)value).Value;
                }
            }

            // Typed data (a curve, a surface...) comes in its goo; the value inside is what is set
            return value is IGH_Goo goo ? goo.ScriptVariable() : value;
        }
        /// <summary>
        /// Each typed getter returns the boxed value when GetData succeeds and null otherwise. The
        /// nullable cast in the false branch gives the conditional the single type int?, so a
        /// successful read boxes a plain int.
        /// </summary>
        private object GetIntData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            GH_Integer intValue = null;
            return DA.GetData(inputIndex, ref intValue) ? intValue.Value : (int?)null;
        }

        private object GetFloatData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            GH_Number floatValue = null;
            // Grasshopper numbers are doubles; here the value is narrowed to float and loses the
            // precision float can't hold.
            return DA.GetData(inputIndex, ref floatValue) ? (float)floatValue.Value : (float?)null;
        }

        private object GetDoubleData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            GH_Number numberValue = null;
            return DA.GetData(inputIndex, ref numberValue) ? numberValue.Value : (double?)null;
        }

        private object GetStringData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            string stringValue = null;
            return DA.GetData(inputIndex, ref stringValue) ? stringValue : null;
        }

        private object GetBoolData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            GH_Boolean booleanValue = null;
            return DA.GetData(inputIndex, ref booleanValue) ? booleanValue.Value : (bool?)null;
        }

        private object GetPoint3dData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            // The local starts as Unset, but a failed read returns null rather than Unset.
            Rhino.Geometry.Point3d pointValue = Rhino.Geometry.Point3d.Unset;
            return DA.GetData(inputIndex, ref pointValue) ? pointValue : null;
        }

        private object GetPoint2dData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            Rhino.Geometry.Point2d pointValue = Rhino.Geometry.Point2d.Unset;
            return DA.GetData(inputIndex, ref pointValue) ? pointValue : null;
        }

        private object GetVector2dData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            Rhino.Geometry.Vector2d vectorValue = Rhino.Geometry.Vector2d.Unset;
            return DA.GetData(inputIndex, ref vectorValue) ? vectorValue : null;
        }

        private object GetVector3dData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            Rhino.Geometry.Vector3d vectorValue = Rhino.Geometry.Vector3d.Unset;
            return DA.GetData(inputIndex, ref vectorValue) ? vectorValue : null;
        }

        private object GetLineData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            Rhino.Geometry.Line lineValue = Rhino.Geometry.Line.Unset;
            return DA.GetData(inputIndex, ref lineValue) ? lineValue : null;
        }

        private object GetCurveData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            Rhino.Geometry.Curve curveValue = null;
            return DA.GetData(inputIndex, ref curveValue) ? curveValue : null;
        }

        private object GetBrepData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            Rhino.Geometry.Brep brepValue = null;
            return DA.GetData(inputIndex, ref brepValue) ? brepValue : null;
        }

        private object GetMeshData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            Rhino.Geometry.Mesh meshValue = null;
            return DA.GetData(inputIndex, ref meshValue) ? meshValue : null;
        }

        private object GetSurfaceData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            Rhino.Geometry.Surface surfaceValue = null;
            return DA.GetData(inputIndex, ref surfaceValue) ? surfaceValue : null;
        }
        private object GetSubDData(Grasshopper.Kernel.IGH_DataAccess DA, int inputIndex)
        {
            Rhino.Geometry.SubD subDValue = null;
            return DA.GetData(inputIndex, ref subDValue) ? subDValue : null;
        }
    }
}
