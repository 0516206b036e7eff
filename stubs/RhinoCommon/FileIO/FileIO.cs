// Stand-in for RhinoCommon (Rhino.FileIO): these exporters serialise the geometry they are given as plain text
// (kind, vertices, faces, colours); they do not write the real 3dm, glTF or Draco formats.
using System.Drawing;
using System.Text;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.FileIO
{
    static class Text
    {
        public static string Of(GeometryBase g, string attributes = null) =>
            $"{g.GetType().Name}{attributes} {string.Join(" ", g.Pts)}" + (g is Mesh m ? " faces " + string.Join(" ", m.F.Select(f => string.Join(",", f))) : "");
        public static string Of(ObjectAttributes a) => $" layer={a.LayerIndex} material={a.MaterialIndex} color={a.ObjectColor.ToArgb():X8}";
        public static string Of(Material m) => $"Material diffuse={m.DiffuseColor.ToArgb():X8} emission={m.EmissionColor.ToArgb():X8} specular={m.SpecularColor.ToArgb():X8} transparency={m.Transparency} shine={m.Shine}";
    }

    public class File3dm : IDisposable
    {
        public File3dmSettings Settings { get; } = new File3dmSettings();
        public File3dmMaterialTable AllMaterials { get; } = new File3dmMaterialTable();
        public File3dmObjectTable Objects { get; } = new File3dmObjectTable();

        public byte[] ToByteArray(File3dmWriteOptions options) => Encoding.UTF8.GetBytes(string.Join("\n",
            AllMaterials.Items.Select(Text.Of).Concat(Objects.Items).Prepend($"3dm version={options?.Version} units={Settings.ModelUnitSystem} tolerance={Settings.ModelAbsoluteTolerance}")));

        public void Dispose() { }
    }

    public class File3dmSettings
    {
        public UnitSystem ModelUnitSystem { get; set; } = UnitSystem.Millimeters;
        public double ModelAbsoluteTolerance { get; set; } = 0.001;
    }

    public class File3dmMaterialTable
    {
        internal readonly List<Material> Items = new List<Material>();
        public void Add(Material material) => Items.Add(material);
    }

    public class File3dmObjectTable
    {
        internal readonly List<string> Items = new List<string>();
        Guid Add(GeometryBase g, ObjectAttributes a) { Items.Add(Text.Of(g, Text.Of(a ?? new ObjectAttributes()))); return Guid.NewGuid(); }
        public Guid AddMesh(Mesh mesh, ObjectAttributes attributes) => Add(mesh, attributes);
        public Guid AddCurve(Curve curve, ObjectAttributes attributes) => Add(curve, attributes);
    }

    public class File3dmWriteOptions
    {
        public int Version { get; set; }
    }

    public class FileGltf
    {
        /// <summary>Writes the document's materials and objects to the file as text.</summary>
        public static bool Write(string filename, RhinoDoc doc, FileGltfWriteOptions options)
        {
            // The options are ignored in this stub; Rhino's glTF exporter applies them, for
            // example to materials and Draco compression.
            File.WriteAllLines(filename, doc.Materials.Items.Select(Text.Of).Concat(doc.Objects.Select(o => Text.Of(o.Geometry, Text.Of(o.Attributes)))));
            return true;
        }
    }

    public class FileGltfWriteOptions
    {
        public bool ExportMaterials { get; set; }
        public bool UseDracoCompression { get; set; }
        public bool CullBackfaces { get; set; }
        public bool ExportTextureCoordinates { get; set; }
        public bool ExportVertexColors { get; set; }
    }

    public class DracoCompression : IDisposable
    {
        readonly string _text;
        DracoCompression(string text) { _text = text; }

        /// <summary>Serialises the mesh (and its vertex colours, when asked, in the given channel order).</summary>
        public static DracoCompression Compress(Mesh mesh, DracoCompressionOptions options)
        {
            string Hex(Color c) => options.VertexColorFormat == DracoColorFormat.RGBA ? $"{c.R:X2}{c.G:X2}{c.B:X2}{c.A:X2}" : $"{c.ToArgb():X8}";
            // CompressionLevel and IncludeNormals are ignored here; Rhino's Draco encoder uses
            // both.
            var colors = options.IncludeVertexColors && mesh.Colors.Count == mesh.Vx.Count ? " colors " + string.Join(" ", mesh.Colors.Select(Hex)) : "";
            return new DracoCompression(Text.Of(mesh) + colors);
        }

        public string ToBase64String() => Convert.ToBase64String(Encoding.UTF8.GetBytes(_text));
        public void Dispose() { }
    }

    public class DracoCompressionOptions
    {
        public int CompressionLevel { get; set; }
        public bool IncludeVertexColors;
        public bool IncludeNormals;
        public DracoColorFormat VertexColorFormat;
    }

    public enum DracoColorFormat { ARGB = 0, RGBA = 1 }
}
