/*
 * Writes text to the Rhino command line, printing an empty line for null.
 */
using Rhino;

namespace DorvoTor.RhinoX.Loggers;

public static class RhinoLogger {
    public static void LogToRhino(string text) {
        RhinoApp.WriteLine(text ?? "");
    }
}
