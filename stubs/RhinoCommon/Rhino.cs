// Stand-in for RhinoCommon (namespace Rhino): the application log and an in-memory document.
using Rhino.DocObjects.Tables;

namespace Rhino
{
    public static class RhinoApp
    {
        public static void WriteLine(string message) => Console.WriteLine(message);
    }

    public enum UnitSystem
    {
        Millimeters = 2, Centimeters = 3, Meters = 4, Kilometers = 5, Decimeters = 14
    }

    /// <summary>A document held in memory: layers, objects, materials and views.</summary>
    public class RhinoDoc : IDisposable
    {
        static RhinoDoc _active;
        public static RhinoDoc ActiveDoc => _active ??= new RhinoDoc();
        /// <summary>
        /// The template path is not read and an empty document is returned, whereas RhinoCommon
        /// builds the headless document from that template file.
        /// </summary>
        public static RhinoDoc CreateHeadless(string file3dmTemplatePath) => new RhinoDoc();

        RhinoDoc()
        {
            Views = new ViewTable();
            Layers = new LayerTable();
            Objects = new ObjectTable();
            Materials = new MaterialTable();
        }

        public ViewTable Views { get; }
        public LayerTable Layers { get; }
        public ObjectTable Objects { get; }
        public MaterialTable Materials { get; }
        public UnitSystem ModelUnitSystem { get; set; } = UnitSystem.Millimeters;
        public double ModelAbsoluteTolerance { get; set; } = 0.001;
        public void Dispose() { }
    }

    static class RhinoMath
    {
        public const double UnsetValue = -1.23432101234321e+308;
        public const double ZeroTolerance = 2.3283064365386963e-10;
        public static bool IsValidDouble(double x) => x != UnsetValue && double.IsFinite(x);
    }
}
