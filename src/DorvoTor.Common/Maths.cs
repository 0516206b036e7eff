using System.Numerics;

namespace DorvoTor.Common;

public static class Maths
{
    public static readonly double HALF_PI = Math.PI / 2;

    // Method to check if two numbers are approximately equal
    public static bool IsApproxEqual(double a, double b, double tolerance = 1e-10)
    {
        // Handle special cases: if both are infinity (positive or negative), they are considered approximately equal
        if (double.IsInfinity(a) && double.IsInfinity(b))
        {
            return true;
        }

        // Strict less-than, so a gap exactly equal to tolerance fails. NaN never matches.
        return Math.Abs(a - b) < tolerance;
    }

    // Method to convert degrees to radians
    public static double ToRadians(double degrees)
    {
        // Example: 180 degrees gives π, and 90 degrees gives HALF_PI.
        return degrees * (Math.PI / 180);
    }
}
