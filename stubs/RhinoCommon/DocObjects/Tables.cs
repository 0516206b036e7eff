// Stand-in for RhinoCommon (Rhino.DocObjects.Tables): the tables of the in-memory document.
using System.Collections;
using Rhino.Display;
using Rhino.Geometry;

namespace Rhino.DocObjects.Tables
{
    public class ViewTable : IEnumerable<RhinoView>
    {
        readonly List<RhinoView> _views;
        internal ViewTable()
        {
            _views = new[] { "Top", "Front", "Right", "Perspective" }.Select(n => new RhinoView(n)).ToList();
            ActiveView = _views[3];
        }

        public RhinoView ActiveView { get; set; }

        /// <summary>Redraws every view: each runs the enabled conduits.</summary>
        public void Redraw() => _views.ForEach(v => v.Redraw());
        public IEnumerator<RhinoView> GetEnumerator() => _views.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class LayerTable : IEnumerable<Layer>
    {
        readonly List<Layer> _layers = new List<Layer>();
        internal LayerTable() { }

        /// <summary>Adds the layer (an unnamed one gets the first free name "Layer NN") unless one of that name already sits under the same parent; returns its index or -1.</summary>
        public int Add(Layer layer)
        {
            if (string.IsNullOrEmpty(layer.Name)) layer.Name = Enumerable.Range(1, int.MaxValue).Select(i => $"Layer {i:00}").First(n => FindName(n) == null);
            if (Find(layer.ParentLayerId, layer.Name, -1) >= 0) return -1;
            layer.Index = _layers.Count;
            if (layer.Id == Guid.Empty) layer.Id = Guid.NewGuid();
            layer.Table = this;
            _layers.Add(layer);
            return layer.Index;
        }

        public Layer FindName(string layerName) => _layers.FirstOrDefault(l => l.Name == layerName);
        public Layer FindIndex(int index) => index >= 0 && index < _layers.Count ? _layers[index] : null;
        public int Find(Guid parentId, string layerName, int notFoundReturnValue) =>
            _layers.FirstOrDefault(l => l.ParentLayerId == parentId && l.Name == layerName)?.Index ?? notFoundReturnValue;
        public IEnumerator<Layer> GetEnumerator() => _layers.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ObjectTable : IEnumerable<RhinoObject>
    {
        readonly List<RhinoObject> _objects = new List<RhinoObject>();
        internal ObjectTable() { }

        /// <summary>Stores a copy of the geometry, as Rhino does.</summary>
        public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
        {
            if (geometry == null) return Guid.Empty;
            var o = new RhinoObject(geometry.Duplicate(), attributes ?? new ObjectAttributes());
            _objects.Add(o);
            return o.Id;
        }

        public Guid AddLine(Line line, ObjectAttributes attributes) => Add(new LineCurve(line.From, line.To), attributes);
        public Guid AddPolyline(IEnumerable<Point3d> points, ObjectAttributes attributes) => Add(new PolylineCurve(points), attributes);
        public Guid AddHatch(Hatch hatch, ObjectAttributes attributes) => Add(hatch, attributes);
        public Guid AddPoint(Point3d point, ObjectAttributes attributes) => Add(new Point(point), attributes);
        public Guid AddMesh(Mesh mesh, ObjectAttributes attributes) => Add(mesh, attributes);
        public Guid AddCurve(Curve curve, ObjectAttributes attributes) => Add(curve, attributes);

        /// <summary>The document holds no instance definitions, so no reference can be added.</summary>
        public Guid AddInstanceObject(int instanceDefinitionIndex, Transform instanceXform, ObjectAttributes attributes) => Guid.Empty;

        /// <summary>
        /// This stub applies only the layer filter; Rhino also honours the settings' other filters,
        /// such as object type and visibility.
        /// </summary>
        public IEnumerable<RhinoObject> GetObjectList(ObjectEnumeratorSettings settings) =>
            _objects.Where(o => settings.LayerIndexFilter < 0 || o.Attributes.LayerIndex == settings.LayerIndexFilter).ToList();
        public IEnumerator<RhinoObject> GetEnumerator() => _objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MaterialTable
    {
        internal readonly List<Material> Items = new List<Material>();
        internal MaterialTable() { }
        public int Add(Material material) { Items.Add(material); return Items.Count - 1; }
    }
}
