/*
 * Converts lengths and areas between metric and imperial units using the feet-to-metre factor.
 */
namespace DorvoTor.Common.Units;

public static class UnitsConverter
{
    public static double ConvertMetersToFeet(double meters)
    {
        // Example: 1 metre divided by 0.3048 gives about 3.28 feet.
        return meters / UnitConstants.FOOT_TO_METER;
    }

    public static double ConvertSquareMetersToSquareFeet(double squareMeters)
    {
        // Area conversion divides by the squared factor, so 1 square metre is about 10.76 square
        // feet.
        return squareMeters / (UnitConstants.FOOT_TO_METER * UnitConstants.FOOT_TO_METER);
    }

    public static double ConvertSquareFeetToSquareMeters(double squareFeet)
    {
        return squareFeet * UnitConstants.FOOT_TO_METER * UnitConstants.FOOT_TO_METER;
    }
}
