/*
 * Tests whether an integer is divisible by two.
 */
namespace DorvoTor.Common;

public static class IntExtensions
{
    public static bool IsEvenNumber(this int number)
    {
        // Negative odd numbers give a remainder of -1, so they also return false.
        return number % 2 == 0;
    }
}
