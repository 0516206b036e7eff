using DorvoTor.RhinoX;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using static DorvoTor.RhinoX.Extensions.UnitsExtensions;

namespace DorvoTor.RhinoX.Extensions
{
    public static class UnitsExtensions
    {
        /// <summary>
        /// The first six members keep the numbering of Rhino's UnitSystem from None to Kilometers,
        /// because ConvertFromRhinoUnitSystemToUnits casts between them. New members belong at the
        /// end.
        /// </summary>
        public enum Unit
        {
            None,
            um,
            mm,
            cm,
            m,
            km,
            m2,
            m3,
            percentage,
            dm
        }

        public static Dictionary<Unit, string> unitsFormatted = new Dictionary<Unit, string>()
    {
        {  Unit.None, ""},
        {  Unit.mm, "mm"},
        {  Unit.cm, "cm"},
        {  Unit.m, "m"},
        {  Unit.km, "km"},
        {  Unit.m2, "m²"},
        {  Unit.m3, "m³"},
        {  Unit.percentage, "%"},
        {  Unit.dm, "dm"},
    };

        /// <summary>
        /// Area, volume and percentage pass through with factor 1, so ConvertToSIbaseUnit leaves
        /// them unchanged. For a length, 250 mm becomes 0.25.
        /// </summary>
        public static Dictionary<Unit, double> unitsToSImultiplier = new Dictionary<Unit, double>()
    {
        {  Unit.None, 1},
        {  Unit.um, 0.000001},
        {  Unit.mm, 0.001},
        {  Unit.cm, 0.01},
        {  Unit.m, 1},
        {  Unit.km, 1000},
        {  Unit.m2, 1},
        {  Unit.m3, 1},  
        {  Unit.percentage, 1},
        {  Unit.dm, 0.1},
    };

        /// <summary>
        /// Checks whether allowed model units are set in Rhino. These Include: Millimeters, Centimeters, Decimeters, Meters, Kilometers
        /// </summary>
        /// <returns></returns>
        public static bool CheckModelUnits()
        {
            // These are the five systems that the meter conversions below have a branch for.
            var allowedModelUnitSystem = new List<UnitSystem>();
            allowedModelUnitSystem.Add(UnitSystem.Millimeters);
            allowedModelUnitSystem.Add(UnitSystem.Centimeters);
            allowedModelUnitSystem.Add(UnitSystem.Decimeters);
            allowedModelUnitSystem.Add(UnitSystem.Meters);
            allowedModelUnitSystem.Add(UnitSystem.Kilometers);

            var currentUnitSystem = RhinoDoc.ActiveDoc.ModelUnitSystem;
            if (!allowedModelUnitSystem.Contains(currentUnitSystem))
                return false;

            return true;
        }

        /// <summary>
        /// Gets the Units from UnitSystem
        /// </summary>
        /// <returns></returns>
        public static Unit ConvertFromRhinoUnitSystemToUnits(UnitSystem rhinoUnitType)
        {
            // Unit follows UnitSystem's numbering up to Kilometers; the units after it, Decimeters among them, do not
            if (rhinoUnitType == UnitSystem.Decimeters)
                return Unit.dm;
            if (rhinoUnitType > UnitSystem.Kilometers)
                throw new NotSupportedException($"Model unit system {rhinoUnitType} has no Unit");
            // Only None, Microns, Millimeters, Centimeters, Meters and Kilometers reach this cast,
            // giving None, um, mm, cm, m and km.
            return (Unit)rhinoUnitType;
        }

        /// <summary>
        /// Multiplies the unit value with it's multiplier.... 
        /// </summary>
        /// <returns></returns>
        public static double ConvertToSIbaseUnit(double value, Unit unit)
        {
            return value * unitsToSImultiplier[unit];
        }


        /// <summary>
        /// Converts a length value in meters to the currently set Rhino Units
        /// </summary>
        /// <returns></returns>
        public static double ConvertMetersToRhinoUnits(double lenghValue)
        {
            var currentUnitSystem = RhinoDoc.ActiveDoc.ModelUnitSystem;

            // Any system outside the five allowed ones leaves the value unchanged. For example,
            // 2.5 m in a millimeter model gives 2500.
            var resultValue = lenghValue;
            if (currentUnitSystem == UnitSystem.Millimeters)
                resultValue = lenghValue * 1000;
            else if (currentUnitSystem == UnitSystem.Centimeters)
                resultValue = lenghValue * 100;
            else if (currentUnitSystem == UnitSystem.Decimeters)
                resultValue = lenghValue * 10;
            else if (currentUnitSystem == UnitSystem.Meters)
                resultValue = lenghValue;
            else if (currentUnitSystem == UnitSystem.Kilometers)
                resultValue = lenghValue / 1000;
            return resultValue;
        }

        public static double ConvertMetersToRhinoUnits(double? nullableDouble)
        {


            return ConvertMetersToRhinoUnits(Convert.ToDouble(nullableDouble));

        }


        /// <summary>
        /// Given the area value of the currently active model length units, converts the value to Meters Squared units.
        /// </summary>
        /// <returns></returns>
        public static double AreaMetricUnitsToM2(double areaValue)
        {
            var currentUnitSystem = RhinoDoc.ActiveDoc.ModelUnitSystem;
            //convert from currently set model units to meters²
            var resultValue = areaValue / 1000000;
            if (currentUnitSystem == UnitSystem.Centimeters)
                resultValue = areaValue / 10000.00;
            else if (currentUnitSystem == UnitSystem.Decimeters)
                resultValue = areaValue / 100.00;
            else if (currentUnitSystem == UnitSystem.Meters)
                resultValue = areaValue;
            else if (currentUnitSystem == UnitSystem.Kilometers)
                resultValue = areaValue * 1000000;
            // Areas under 0.005 m² round to 0. For example, 4000 mm² is 0.004 m² and returns 0.
            return RoundTo2Decimals(resultValue);
        }


        /// <summary>
        /// Given the length value of the currently active model length units, converts the length value to Meters units.
        /// </summary>
        /// <returns></returns>
        public static double LenghtMetricUnitsToM(double lenghValue)
        {
            var currentUnitSystem = RhinoDoc.ActiveDoc.ModelUnitSystem;
           
            //convert from currently set model units to meters
            var resultValue = lenghValue;
            if (currentUnitSystem == UnitSystem.Millimeters)
                resultValue = lenghValue / 1000;
            else if (currentUnitSystem == UnitSystem.Centimeters)
                resultValue = lenghValue / 100;
            else if (currentUnitSystem == UnitSystem.Decimeters)
                resultValue = lenghValue / 10;
            else if (currentUnitSystem == UnitSystem.Meters)
                resultValue = lenghValue;
            else if (currentUnitSystem == UnitSystem.Kilometers)
                resultValue = lenghValue * 1000;
            // For example, 1234 mm gives 1.234 m, which is returned as 1.23.
            return RoundTo2Decimals(resultValue);
        }


        /// <summary>
        /// Given the length value of the currently active model length units, converts the length value to Centimeters units.
        /// </summary>
        /// <returns></returns>
        public static double LenghtMetricUnitsToCm(double lenghValue)
        {
            // the meters of a length a hundred times as long are its centimeters, so the rounding falls on centimeters
            return RoundTo2Decimals(LenghtMetricUnitsToM(lenghValue * 100));
        }

        /// <summary>
        /// Rounds value to 2 decimal places - for prettier formatting
        /// </summary>
        public static double RoundTo2Decimals(double value)
        {
            // Math.Round rounds halves to the even digit by default, so 0.125 gives 0.12, not
            // 0.13.
            return Math.Round(value, 2);
        }

        /// <summary>
        /// Converts percentage value such as 0.5, by multiplying by 100 and printing 50% in string form
        /// </summary>
        public static string ToPercent(double percentage, int decimals)
        {
            // Math.Round throws for decimals below 0 or above 15.
            double result = Math.Round(percentage * 100, decimals);

            // ToString uses the current culture, so the decimal separator can be a comma, as in
            // "12,5%".
            return result.ToString() + "%";
        }

        /// <summary>
        /// Converts percentage value such as 0.5 to 50% in string form
        /// </summary>
        public static string ToPercent(double percentage)
        {
            return ToPercent(percentage, 2);
        }

    }
}
