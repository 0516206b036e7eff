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
        double power = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(abs))));


        // Handle the special case where the residual equals 1
        if (power == 1)
        {
            return number > 0 ? 10 : -10;
        }

        // Round the number
        double rounded = Math.Ceiling(abs / power);

        if (number < 0)
        {
            rounded *= -1;
        }

        return rounded * power;
    }
}
