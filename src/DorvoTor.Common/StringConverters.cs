/*
 * Converts identifiers between PascalCase/camelCase and snake_case, and splits strings at their
 * first period. ToSnakeCase inserts underscores at case and digit boundaries with four regex
 * passes and then lowercases; the snake-to-Pascal conversion title-cases each underscore-separated
 * part and joins them, and the camelCase version reuses it and lowercases the first character.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DorvoTor.Common;

/// <summary>
/// Utility functions for converting between typical C# formats and checking their validity.
/// Heavily based on Humanizer:	https://humanizr.net/
/// </summary>
public static class StringConverters
{
    /// <summary>
    /// Boundary between a lowercase letter or digit and a following capital.
    /// </summary>
    private static readonly Regex _lowerAndUpper = new Regex(
        @"([a-z0-9])([A-Z])",
        RegexOptions.Compiled
    );

    private static readonly Regex _lowerAndNumber = new Regex(
        @"([a-z])([0-9])",
        RegexOptions.Compiled
    );

    private static readonly Regex _upperAndNumber = new Regex(
        @"([A-Z])([0-9])",
        RegexOptions.Compiled
    );

    /// <summary>
    /// Ends an acronym run: the last capital of a run followed by a capitalised word.
    /// </summary>
    private static readonly Regex _upperUpperAndLower = new Regex(
        @"([A-Z])([A-Z][a-z])",
        RegexOptions.Compiled
    );

    /// <summary>
    /// Converts from PascalCase or camelCase to a snake_case string
    /// e.g. PascalCase -> pascal_case
    /// </summary>
    public static string ToSnakeCase(string input)
    {
        if (string.IsNullOrWhiteSpace(input))
        {
            throw new ArgumentException("Input string: " + input + " is null or a white space");
        }

        // Passes run in this order; example "HTMLParser2Go" becomes "HTMLParser2_Go", then
        // "HTMLParser_2_Go", then "HTML_Parser_2_Go", and finally "html_parser_2_go".
        string result = _lowerAndUpper.Replace(input, "$1_$2");

        result = _lowerAndNumber.Replace(result, "$1_$2");

        result = _upperAndNumber.Replace(result, "$1_$2");

        result = _upperUpperAndLower.Replace(result, "$1_$2");

        return result.ToLowerInvariant();
    }

    /// <summary>
    /// Converts from snake_case to PascalCase
    /// e.g. pascal_case -> PascalCase
    /// </summary>
    public static string SnakeCaseToPascalCase(string input)
    {
        if (string.IsNullOrWhiteSpace(input))
        {
            throw new ArgumentException("Input string: " + input + " is null or a white space");
        }

        // Empty entries are dropped, so repeated, leading or trailing underscores leave no trace
        // in the result.
        var splitString = input.Split('_', StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < splitString.Length; i++)
        {
            // Each part is lowercased before title-casing, so "HTML" becomes "Html" and acronyms
            // are not preserved.
            splitString[i] = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(splitString[i].ToLowerInvariant());
        }

        return string.Join(string.Empty, splitString);
    }

    /// <summary>
    /// Converts from snake_case to camelCase by first converting to PascalCase and then converting the first character to lowercase.
    /// </summary>
    public static string SnakeCaseToCamelCase(string input)
    {
        if (string.IsNullOrWhiteSpace(input))
        {
            throw new ArgumentException("Input string: " + input + " is null or a white space");
        }

        var pascalCase = SnakeCaseToPascalCase(input);

        // Reached when the input holds only underscores, such as "__", which passes the whitespace
        // check but splits into nothing.
        if (pascalCase.Length == 0)
        {
            return pascalCase;
        }

        return char.ToLowerInvariant(pascalCase[0]) + pascalCase.Substring(1);
    }

    public static string FirstLetterToLower(this string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return input;
        }

        // A first character that is already lowercase, or is not a letter, leaves the string
        // unchanged.
        if (char.IsLower(input[0]))
        {
            return input;
        }

        return char.ToLowerInvariant(input[0]) + input.Substring(1);
    }

    public static string GetStringBeforePeriod(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return string.Empty;
        }
        // Only the first period counts: "a.b.c" gives "a"; a string without a period is returned
        // whole.
        int index = input.IndexOf('.');
        if (index < 0)
        {
            return input;
        }
        return input.Substring(0, index);
    }

    public static string GetStringAfterFirstPeriod(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return string.Empty;
        }
        int index = input.IndexOf('.');
        // A missing period or one in the last position gives an empty string; "a.b.c" gives "b.c".
        if (index < 0 || index >= input.Length - 1)
        {
            return string.Empty;
        }
        return input[(index + 1)..];
    }
}
