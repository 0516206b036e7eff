/*
 * Creates a folder when it is missing and reports whether it had to be created.
 */
namespace DorvoTor.Common;

public static class DirectoryExtensions
{
    public static bool EnsureFolderExists(string folderPath)
    {
        // Null, empty or whitespace-only paths are rejected before touching the file system.
        if (string.IsNullOrWhiteSpace(folderPath))
        {
            throw new ArgumentException("Folder path cannot be null or empty.", nameof(folderPath));
        }

        // Check if the directory exists
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
            // True means this call created the folder; false means it already existed.
            return true;
        }

        // Directory already exists
        return false;
    }
}
