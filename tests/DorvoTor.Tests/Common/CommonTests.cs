/*
 * Checks DorvoTor's common helpers with xUnit: name-case conversions, unit conversions and
 * symbols, numeric helpers and rounding, a space-grouped number format, file logging and an
 * assembly file version. For the file tests, the constructor gives each test a fresh temporary
 * root and points XDG_DESKTOP_DIR at a Desktop folder inside it. Dispose restores the variable and
 * deletes the root, so every desktop write lands in that temporary tree.
 */
using System.Globalization;
using DorvoTor.Common;
using DorvoTor.Common.Units;
using Xunit;

namespace DorvoTor.Tests.Common;

public class StringConvertersTests
{
    [Fact]
    public void ConvertsNamesBetweenCases()
    {
        // Digit runs and acronyms become words of their own, so 2 and HTML split out.
        Assert.Equal("pascal_case_2_html_text", StringConverters.ToSnakeCase("PascalCase2HTMLText"));
        // Doubled underscores collapse, and all-caps input is lower-cased before capitalising, as
        // CAMEL_CASE becoming camelCase shows.
        Assert.Equal("PascalCase", StringConverters.SnakeCaseToPascalCase("pascal__case"));
        Assert.Equal("camelCase", StringConverters.SnakeCaseToCamelCase("CAMEL_CASE"));
        Assert.Equal("name", "Name".FirstLetterToLower());
        Assert.Equal("Layer", StringConverters.GetStringBeforePeriod("Layer.Sub.Name"));
        // Everything after the first period is kept, later periods included.
        Assert.Equal("Sub.Name", StringConverters.GetStringAfterFirstPeriod("Layer.Sub.Name"));
    }

    [Fact]
    public void BlankNamesAreRefusedAndMissingPeriodsHandled()
    {
        // Whitespace, empty and null names all throw ArgumentException.
        Assert.Throws<ArgumentException>(() => StringConverters.ToSnakeCase(" "));
        Assert.Throws<ArgumentException>(() => StringConverters.SnakeCaseToPascalCase(""));
        Assert.Throws<ArgumentException>(() => StringConverters.SnakeCaseToCamelCase(null));
        Assert.Equal("", "".FirstLetterToLower());
        // Without a period, the part before it is the whole string and the part after it is empty.
        // A trailing period also leaves the after part empty.
        Assert.Equal("NoPeriod", StringConverters.GetStringBeforePeriod("NoPeriod"));
        Assert.Equal("", StringConverters.GetStringAfterFirstPeriod("NoPeriod"));
        Assert.Equal("", StringConverters.GetStringAfterFirstPeriod("Trailing."));
    }
}

public class UnitsTests
{
    [Fact]
    public void ConvertsUnitsAndNamesSymbols()
    {
        // Round trips through FOOT_TO_METER are compared to 6 decimals. One square foot is about
        // 0.0929 m2.
        Assert.Equal(10, UnitsConverter.ConvertMetersToFeet(10 * UnitConstants.FOOT_TO_METER), 6);
        Assert.Equal(1, UnitsConverter.ConvertSquareMetersToSquareFeet(UnitConstants.FOOT_TO_METER * UnitConstants.FOOT_TO_METER), 6);
        Assert.Equal(0.0929, UnitsConverter.ConvertSquareFeetToSquareMeters(1), 4);
        Assert.Equal("m2", UnitsManager.UnitType.Meters2.GetSymbol());
    }
}

public class MathsTests
{
    [Fact]
    public void MathsHelpersCompute()
    {
        Assert.False(Maths.IsApproxEqual(1.0, 1.1, 0.05));
        // With the default tolerance, opposite infinities count as approximately equal.
        Assert.True(Maths.IsApproxEqual(double.PositiveInfinity, double.NegativeInfinity));
        Assert.Equal(Math.PI, Maths.ToRadians(180), 12);
        Assert.Equal(15, 10.0.Lerp(20, 0.5));
        // (12.5 - 10) / (20 - 10) = 0.25. When both ends are 10, the test expects 1.
        Assert.Equal(0.25, 10.0.InverseLerp(20, 12.5));
        Assert.Equal(1, 10.0.InverseLerp(10, 5));
        Assert.True(4.IsEvenNumber());
    }

    [Fact]
    public void RoundsUpToTheHighestOrder()
    {
        // The number rounds away from zero at its leading digit's place: 123 gives 200, -123 gives
        // -200 and 3.2 gives 4, while 0 stays 0.
        Assert.Equal(200, Rounder.RoundToHighestOrder(123));
        Assert.Equal(-200, Rounder.RoundToHighestOrder(-123));
        Assert.Equal(4, Rounder.RoundToHighestOrder(3.2));
        Assert.Equal(0, Rounder.RoundToHighestOrder(0));
    }

    [Fact]
    public void SimpleNumberFormatGroupsWithSpaces()
    {
        // "N" keeps two decimals (.89). The current culture's decimal separator is replaced by a
        // period so the expected text holds under any culture.
        Assert.Equal("1 234 567.89", 1234567.891.ToString("N", NumberCultureInfos.Simple()).Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, "."));
    }
}

// Sets the desktop folder, as the Rhino export test does, so the two never run at once.
[Collection("Rhino document")]
public class FilesTests : IDisposable
{
    /// <summary>
    /// A unique root per test instance, because xUnit builds a new instance for each fact.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), "dorvotor-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Saved for Dispose. If it is null, setting it back removes the variable again.
    /// </summary>
    private readonly string _previousDesktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");

    public FilesTests()
    {
        Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Directory.CreateDirectory(Path.Combine(_root, "Desktop")).FullName);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", _previousDesktop);
        Directory.Delete(_root, true);
    }

    [Fact]
    public void WritesLogsAndFiles()
    {
        var logs = Path.Combine(_root, "logs");
        // With addDateTime off, the file is named exactly name.extension, and the logs folder,
        // absent until now, gets created.
        var first = Loggers.LogToDirectory("hello", logs, "run", "txt", addDateTime: false);
        Assert.Equal(Path.Combine(logs, "run.txt"), first);
        Assert.Equal("hello", File.ReadAllText(first));

        var lines = Loggers.LogToDirectory(new[] { "a", "b" }, logs, "lines", "csv", addDateTime: false);
        Assert.Equal(new[] { "a", "b" }, File.ReadAllLines(lines));

        // The third argument names a subfolder of the desktop.
        var desktopText = Loggers.LogToDesktop("text", "log.txt", "DorvoTor", addDateTime: false);
        Assert.Equal(Path.Combine(_root, "Desktop", "DorvoTor", "log.txt"), desktopText);
        Assert.Equal("text", File.ReadAllText(desktopText));

        // Only the folder and the name's ending are checked.
        var saved = Loggers.SaveToDesktop(new byte[] { 1, 2, 3 }, "data.bin");
        Assert.StartsWith(Path.Combine(_root, "Desktop"), saved);
        Assert.EndsWith("data.bin", saved);
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(saved));

        var folder = Path.Combine(_root, "new");
        // True when the folder is created, false when it already exists.
        Assert.True(DirectoryExtensions.EnsureFolderExists(folder));
        Assert.False(DirectoryExtensions.EnsureFolderExists(folder));
    }

    [Fact]
    public void ExistingLogPathsAreIncrementedOrOverwritten()
    {
        var logs = Path.Combine(_root, "logs");
        Loggers.LogToDirectory("one", logs, "run", "txt", addDateTime: false);
        // A taken name gets (2), then (3), inserted before the extension.
        var second = Loggers.LogToDirectory("two", logs, "run", "txt", addDateTime: false, incrementExistingPaths: true);
        var third = Loggers.LogToDirectory("three", logs, "run", "txt", addDateTime: false, incrementExistingPaths: true);
        Assert.Equal(Path.Combine(logs, "run(2).txt"), second);
        Assert.Equal(Path.Combine(logs, "run(3).txt"), third);

        // Without incrementExistingPaths, the existing run.txt is overwritten.
        var overwritten = Loggers.LogToDirectory("four", logs, "run", "txt", addDateTime: false);
        Assert.Equal("four", File.ReadAllText(overwritten));
        Assert.Throws<ArgumentException>(() => DirectoryExtensions.EnsureFolderExists(" "));
    }

    [Fact]
    public void DatedLogNamesStartWithTheDate()
    {
        var dated = Path.GetFileName(Loggers.LogToDirectory("x", _root, "run", "txt"));
        // The name starts with a stamp made of two two-digit fields and a four-digit year, then a
        // space and a one- or two-digit hour, minutes and seconds. The fields are joined by
        // underscores, and the name follows with no separator.
        Assert.Matches(@"^\d\d_\d\d_\d{4} \d{1,2}_\d\d_\d\drun\.txt$", dated);
    }
}

public class DiagnosticsTests
{
    [Fact]
    public void ReadsAnAssemblyFileVersion()
    {
        // Only the four-part numeric shape is checked.
        Assert.Matches(@"^\d+\.\d+\.\d+\.\d+$", Diagnostics.GetAssemblyFileVersion<NumberUnit>());
    }
}
