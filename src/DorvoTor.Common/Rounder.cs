/*
 * Rounds a number away from zero up to a single significant digit.
 */
namespace DorvoTor.Common;

public static class Rounder
{
    public static double RoundToHighestOrder(double number)
    {
        if (number == 0.0)
        {
            return 0.0;
        }

        double abs = Math.Abs(number);
        // Power is the magnitude of the leading digit: for 234, log10 is about 2.37, floored to 2,
        // giving 100.
        double power = Math.Pow(10, Math.Floor(Math.Log10(abs)));

        // Round the number
        double rounded = Math.Ceiling(abs / power);

        if (number < 0)
        {
            rounded *= -1;
        }

        // Example: 234 gives ceil(2.34) = 3, so 300; -234 gives -300; 0.045 gives power 0.01 and
        // 0.05.
        return rounded * power;
    }
}
