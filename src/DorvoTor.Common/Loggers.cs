/*
 * Writes text or bytes to files, either under the user's Desktop (optionally in a subfolder) or in
 * a given directory. Most methods first build the target path, creating the folder and by default
 * prefixing the file name with a UTC timestamp, then write the file and return the full path so
 * callers can report or reopen it. The first text overload for a directory can also avoid clashing
 * with an existing file by appending the next free "(n)" counter to the name.
 */
using System.Text.RegularExpressions;

namespace DorvoTor.Common;

public static class Loggers
{
    public const string COMPUTE_INPUT_NAME = "compute input";

    /// <summary>
    /// Without a folder name the Desktop itself is returned; otherwise the subfolder path is
    /// returned but not created here.
    /// </summary>
    public static string GetPathToEnvironmentDirectory(string? folderName = null)
    {
        return folderName is not null
            ? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                folderName
            )
            : Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
    }

    /// <summary>
    /// Shared path builder for the Desktop-based writers; fileName must already contain any
    /// extension.
    /// </summary>
    public static string GetFilePathAtEnvironmentDirectory(
        string fileName,
        string? folderName = null,
        bool addDateTime = true,
        string dateTimeFormat = "dd_MM_yyyy H_mm_ss"
    )
    {
        var environmentCommonPath = GetPathToEnvironmentDirectory(folderName);

        // The folder is created before writing so the later file write does not fail on a missing
        // subfolder; an existing folder is left as is.
        Directory.CreateDirectory(environmentCommonPath);

        var fileNameFinal = addDateTime ? AddDateTimeToFileName(fileName, dateTimeFormat) : fileName;

        return Path.Combine(environmentCommonPath, fileNameFinal);
    }

    public static string AddDateTimeToFileName(
        string fileName,
        string dateTimeFormat = "dd_MM_yyyy H_mm_ss"
    )
    {
        var dateTime = DateTime.UtcNow;

        // The timestamp is prepended with no separator, so "log.txt" becomes something like
        // "05_03_2024 9_07_41log.txt"; because UTC is used, the time can differ from the local
        // clock.
        return dateTime.ToString(dateTimeFormat) + fileName;
    }

    public static string LogToDesktop(
        string text,
        string fileName,
        string? folderName = null,
        bool addDateTime = true
    )
    {
        string filePath = GetFilePathAtEnvironmentDirectory(
            fileName: fileName,
            folderName: folderName,
            addDateTime: addDateTime
        );

        File.WriteAllText(filePath, text);

        return filePath;
    }

    public static string SaveToDesktop(
        byte[] file,
        string fileName,
        string? folderName = null,
        bool addDateTime = true
    )
    {
        string filePath = GetFilePathAtEnvironmentDirectory(
            fileName: fileName,
            folderName: folderName,
            addDateTime: addDateTime
        );

        File.WriteAllBytes(filePath, file);

        return filePath;
    }

    /// <summary>
    /// Unlike the byte overload above, this one takes the extension separately and joins it with a
    /// dot.
    /// </summary>
    public static string LogToDesktop(
        byte[] bytes,
        string fileName,
        string extension,
        string? folderName = null,
        bool addDateTime = true
    )
    {
        string filePath = GetFilePathAtEnvironmentDirectory(
            fileName: $"{fileName}.{extension}",
            folderName: folderName,
            addDateTime: addDateTime
        );

        File.WriteAllBytes(filePath, bytes);

        return filePath;
    }

    /// <summary>
    /// When incrementExistingPaths is false, an existing file at the computed path is overwritten
    /// by File.WriteAllText.
    /// </summary>
    public static string LogToDirectory(
        string text,
        string directoryPath,
        string fileName,
        string extension,
        bool addDateTime = true,
        bool incrementExistingPaths = false)
    {
        Directory.CreateDirectory(directoryPath);

        var fileNameFinal = addDateTime ? AddDateTimeToFileName(fileName) : fileName;

        var filePath = Path.Combine(directoryPath, fileNameFinal + "." + extension);

        if (incrementExistingPaths && File.Exists(filePath))
        {
            filePath = GetAPathThatHandlesDuplicates(directoryPath, extension, incrementExistingPaths, fileNameFinal, filePath);
        }

        File.WriteAllText(filePath, text);

        return filePath;

        // Scans the directory for the base name with an optional "(n)" suffix and returns a path
        // one past the highest counter found.
        string GetAPathThatHandlesDuplicates(string directoryPath, string extension, bool incrementExistingPaths, string fileNameFinal, string filePath)
        {
            var escapedBaseFileName = Regex.Escape(fileNameFinal);
            // Group 1 captures the digits inside the parentheses; escaping keeps dots or brackets
            // in the name and extension literal.
            var fileRegex = new Regex($@"^{escapedBaseFileName}(?:\((\d+)\))?\.{Regex.Escape(extension)}$");
            
            // This wildcard only pre-filters by ending; the regex does the exact name match.
            var existingFiles = Directory.GetFiles(directoryPath, "*" + extension);
            int maxIndex = 0;
            
            foreach (var file in existingFiles)
            {
                var fileName = Path.GetFileName(file);
                var match = fileRegex.Match(fileName);
                if (match.Success)
                {
                    if (int.TryParse(match.Groups[1].Value, out int index))
                    {
                        if (index > maxIndex)
                            maxIndex = index;
                    }
                    else
                    {
                        // A matching file without a counter has an empty group 1, so the parse
                        // fails and it counts as index 1.
                        maxIndex = Math.Max(maxIndex, 1);
                    }
                }
            }
            
            // Example: with "log.txt" and "log(3).txt" present, maxIndex is 3 and the result is
            // "log(4).txt"; with only "log.txt" it is "log(2).txt".
            var newFileName = $"{fileNameFinal}({maxIndex + 1})";
            filePath = Path.Combine(directoryPath, newFileName + "." + extension);
            return filePath;
        }
    }

    public static string LogToDirectory(
        IEnumerable<string> text,
        string directoryPath,
        string fileName,
        string extension,
        bool addDateTime = true
    )
    {
        Directory.CreateDirectory(directoryPath);

        var fileNameFinal = addDateTime ? AddDateTimeToFileName(fileName) : fileName;

        var filePath = Path.Combine(directoryPath, $"{fileNameFinal}.{extension}");

        File.WriteAllLines(filePath, text);

        return filePath;
    }
}
