/*
 * Reads the file version stamped on the assembly that defines type T.
 */
using System.Diagnostics;

namespace DorvoTor.Common;

public static class Diagnostics
{
    public static string GetAssemblyFileVersion<T>()
    {
        // The file version is read from the assembly's file on disk, so it comes from that file's
        // resource data.
        return FileVersionInfo.GetVersionInfo(typeof(T).Assembly.Location).FileVersion!;
    }
}
