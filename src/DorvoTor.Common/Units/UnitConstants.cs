/*
 * Feet-to-metre factor used by the unit conversions.
 */
namespace DorvoTor.Common.Units;

public static class UnitConstants
{
    public static readonly float FOOT_TO_METER = 0.3048f;
}
