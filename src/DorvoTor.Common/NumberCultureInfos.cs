using System.Globalization;

namespace DorvoTor.Common;

public static class NumberCultureInfos
{
    /// <summary>
    ///     Simple uses two decimal digits and a space instead of commas
    ///     as the group separator in the number
    /// </summary>
    public static NumberFormatInfo Simple()
    {
        // A new CultureInfo gives a writable copy, so the edits below never touch CurrentCulture.
        // Each call returns a separate instance.
        NumberFormatInfo info = new CultureInfo(CultureInfo.CurrentCulture.Name).NumberFormat;

        info.NumberDecimalDigits = 2;
        info.NumberGroupSeparator = " ";
        info.NumberGroupSizes = new[] { 3 };

        return info;
    }
}
