/*
 * Encodes meshes as Draco-compressed Base64 strings, optionally after remapping axes.
 */
using DorvoTor.RhinoX.Extensions;
using Rhino.FileIO;
using Rhino.Geometry;

namespace DorvoTor.RhinoX.Preview.Compressors;

public static class Compressors {
    /// <summary>
    /// Uses compression level 10 and keeps RGBA vertex colours and normals. The compressed buffer
    /// is disposed after its bytes are converted to Base64.
    /// </summary>
    public static string CompressToDraco(this Mesh mesh) {
        var dracoOptions = new DracoCompressionOptions {
            CompressionLevel = 10,
            IncludeVertexColors = true,
            VertexColorFormat = DracoColorFormat.RGBA,
            IncludeNormals = true
        };

        using var compressed = DracoCompression.Compress(mesh, dracoOptions);
        return compressed.ToBase64String();
    }

    /// <summary>
    /// A null mesh, or a null result from MapYtoZ, yields an empty string instead of an exception.
    /// </summary>
    public static string CompressToDraco(this Mesh mesh, bool mapYtoZ) {
        var transformedMesh = mapYtoZ ? mesh.MapYtoZ() : mesh;
        return transformedMesh?.CompressToDraco() ?? "";
    }
}
