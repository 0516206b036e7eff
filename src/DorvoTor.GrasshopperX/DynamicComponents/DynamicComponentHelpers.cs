/*
 * Builds Grasshopper parameters from reflected properties: the property name becomes both the
 * parameter's name and its nickname, and the property type decides the description and whether the
 * parameter takes one item or a list. CreateParamForProperty picks a typed parameter class from
 * _paramCreators by the property type. CreateGH_Param always yields a generic object parameter
 * and, for enums, lists their options in the description. Both call GetAccessType, which uses
 * IsCollection, so collection-typed properties get list access and all others get item access.
 */
#nullable disable
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using DorvoTor.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace DorvoTor.GrasshopperX.DynamicComponents
{
    public static class DynamicComponentHelpers
    {
        // Dictionary to map types to lambda functions for creating parameters
        private static readonly Dictionary<Type, Func<string, string, string, GH_ParamAccess, IGH_Param>> _paramCreators
            = new Dictionary<Type, Func<string, string, string, GH_ParamAccess, IGH_Param>>
        {
            { typeof(double), (name, nickName, description, accessType) => CreateParam<Param_Number>(name, nickName, description, accessType) },
            { typeof(float), (name, nickName, description, accessType) => CreateParam<Param_Number>(name, nickName, description, accessType) },
            { typeof(string), (name, nickName, description, accessType) => CreateParam<Param_String>(name, nickName, description, accessType) },
            { typeof(int), (name, nickName, description, accessType) => CreateParam<Param_Integer>(name, nickName, description, accessType) },
            { typeof(bool), (name, nickName, description, accessType) => CreateParam<Param_Boolean>(name, nickName, description, accessType) },
            { typeof(Rhino.Geometry.Point2d), (name, nickName, description, accessType) => CreateParam<Param_Point>(name, nickName, description, accessType) },
            { typeof(Rhino.Geometry.Point3d), (name, nickName, description, accessType) => CreateParam<Param_Point>(name, nickName, description, accessType) },
            { typeof(Rhino.Geometry.Vector2d), (name, nickName, description, accessType) => CreateParam<Param_Vector>(name, nickName, description, accessType) },
            { typeof(Rhino.Geometry.Vector3d), (name, nickName, description, accessType) => CreateParam<Param_Vector>(name, nickName, description, accessType) },
            { typeof(Rhino.Geometry.Line), (name, nickName, description, accessType) => CreateParam<Param_Line>(name, nickName, description, accessType) },
            { typeof(Rhino.Geometry.Surface), (name, nickName, description, accessType) => CreateParam<Param_Surface>(name, nickName, description, accessType) },
            { typeof(Rhino.Geometry.Brep), (name, nickName, description, accessType) => CreateParam<Param_Brep>(name, nickName, description, accessType) },
            { typeof(Rhino.Geometry.Mesh), (name, nickName, description, accessType) => CreateParam<Param_Mesh>(name, nickName, description, accessType) },
            { typeof(Rhino.Geometry.SubD), (name, nickName, description, accessType) => CreateParam<Param_SubD>(name, nickName, description, accessType) }
        };

        /// <summary>
        /// Matching is on the exact property type, so a List&lt;double&gt;, a double[] or a Curve
        /// has no entry and falls back to the generic object parameter; only the list access then
        /// marks it as a collection.
        /// </summary>
        public static IGH_Param CreateParamForProperty(PropertyInfo property)
        {
            string description = GetGenericName(property);
            var accessType = GetAccessType(property);
            string name = property.Name;

            // Look up a creator using the property type
            if (_paramCreators.TryGetValue(property.PropertyType, out var creator))
            {
                return creator(name, name, description, accessType);
            }

            // Fallback to a generic object if no creator is found
            return CreateParam<Param_GenericObject>(name, name, description, accessType);
        }

        // Central parameter creation helper
        private static IGH_Param CreateParam<T>(string name, string nickName, string description, GH_ParamAccess accessType)
            where T : IGH_Param, new()
        {
            // Any IGH_Param with a public parameterless constructor fits here; the initializer
            // sets the four fields that every creator entry shares.
            return new T
            {
                Name = name,
                NickName = nickName,
                Description = description,
                Access = accessType
            };
        }
        // Generate a generic name based on the property's type and name
        private static string GetGenericName(PropertyInfo property)
        {
            // For a property Width of type double this gives "Input for Width (Double)", the
            // default description used by both creators.
            return $"Input for {property.Name} ({property.PropertyType.Name})";
        }

        /// <summary>
        /// Unlike CreateParamForProperty, the parameter class never depends on the property type:
        /// every property gets a Param_GenericObject, and these are what the constructor component
        /// registers as its inputs.
        /// </summary>
        public static IGH_Param CreateGH_Param(PropertyInfo property)
        {
            string description = GetGenericName(property);
            GH_ParamAccess accessType = GetAccessType(property);
            var name = property.Name;
            if (property.PropertyType.IsEnum)
            {
                // Replaces the default description for enums; the loop below appends one line per
                // value.
                description = "Enum " + property.PropertyType.Name + " options:";

                // Enum.GetValues returns an Array, which implements IList, so the values can be
                // read by position.
                IList arrayOfValues = Enum.GetValues(property.PropertyType);

                description += "\n";
                description += "{";
                
                for (int i = 0; i < arrayOfValues.Count; i++)
                {
                    var value = arrayOfValues[i];
                    description += "\n";
                    // Format D prints the underlying number, so an enum Side { Left, Right }
                    // yields the lines "    Left = 0," and "    Right = 1,", each with a trailing
                    // comma.
                    description += $"    {value} = {value:D},";
                }
                description += "\n";
                description += "}";
            }
            return new Param_GenericObject { Name = name, NickName = name, Description = description, Access = accessType };
        }

        /// <summary>
        /// Three checks run in turn: arrays, then generic types whose open definition is
        /// IEnumerable-compatible, then any IEnumerable other than string. Dictionaries and other
        /// enumerables therefore count as collections too.
        /// </summary>
        public static bool IsCollection(this PropertyInfo property)
        {
            var propertyType = property.PropertyType;

            // Check if it's an array
            if (propertyType.IsArray)
            {
                return true;
            }

            // Check if it implements IEnumerable or is a generic collection type
            if (propertyType.IsGenericType && typeof(IEnumerable).IsAssignableFrom(propertyType.GetGenericTypeDefinition()))
            {
                return true;
            }

            // Check if it's any type that implements IEnumerable, but we exclude strings as they are IEnumerable<char>
            if (typeof(IEnumerable).IsAssignableFrom(propertyType) && propertyType != typeof(string))
            {
                return true;
            }

            // Strings and any type that doesn't implement IEnumerable end here.
            return false;
        }

        public static GH_ParamAccess GetAccessType(this PropertyInfo property)
        {
            // An extension method, so callers may write property.GetAccessType(); the
            // deconstructor's outputs and both creators in this class rely on it.
            return IsCollection(property) ? GH_ParamAccess.list : GH_ParamAccess.item;
        }



    }
}
