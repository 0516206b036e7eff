/*
 * Linear interpolation helpers, both clamped to the range between the two bounds.
 */
namespace DorvoTor.Common;

public static class DoubleExtensions
{
    public static double Lerp(this double a, double b, double t)
    {
        return a + (b - a) * Math.Clamp(t, 0.0, 1.0);
    }
    
    public static double InverseLerp(this double a, double b, double value)
    {
        // When both bounds are equal, the division by zero is avoided by treating the value as
        // fully reached.
        if (b - a == 0)
        {
            return 1;
        }

        return Math.Clamp((value - a) / (b - a), 0.0, 1.0);
    }
}
