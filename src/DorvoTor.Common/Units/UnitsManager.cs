/*
 * Maps a fixed set of unit kinds to the short symbols used when displaying them, through an
 * extension method on the enum.
 */
namespace DorvoTor.Common.Units;

using System.Collections.Generic;

public static class UnitsManager
{
    public enum UnitType
    {
        Count,
        Centimeters,
        CentimetersSquare,
        Meters,
        Meters2,
        Percent,
        Meters3,
    }

    /// <summary>
    /// Each enum member has exactly one symbol here; adding a unit kind requires adding its entry
    /// too.
    /// </summary>
    private static readonly Dictionary<UnitType, string> _unitSymbolsDictionary =
        new Dictionary<UnitType, string>
        {
            { UnitType.Count, "count" },
            { UnitType.Centimeters, "cm" },
            { UnitType.CentimetersSquare, "cm2" },
            { UnitType.Meters, "m" },
            { UnitType.Meters2, "m2" },
            { UnitType.Meters3, "m3" },
            { UnitType.Percent, "%" },
        };

    public static string GetSymbol(this UnitType type)
    {
        // A value with no entry, such as an integer cast to UnitType, makes the dictionary indexer
        // throw KeyNotFoundException.
        return _unitSymbolsDictionary[type];
    }
}
