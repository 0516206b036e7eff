// Stand-in for RhinoCommon (Rhino.DocObjects): document objects, layers, attributes and materials as plain data.
using System.Drawing;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
    public class RhinoObject
    {
        internal RhinoObject(GeometryBase geometry, ObjectAttributes attributes) { Geometry = geometry; Attributes = attributes; }
        /// <summary>
        /// Each instance draws a new Guid here, while in Rhino an object's id is the one it holds
        /// in its document.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();
        public GeometryBase Geometry { get; }
        public ObjectAttributes Attributes { get; set; }
    }

    public class InstanceDefinition
    {
        InstanceDefinition() { }
        public int Index { get; }
    }

    public class Layer
    {
        public string Name { get; set; }
        public Color Color { get; set; } = Color.Black;
        public Guid ParentLayerId { get; set; }
        public Guid Id { get; internal set; }
        public int Index { get; internal set; } = -1;
        internal Tables.LayerTable Table;

        /// <summary>Names from the top parent down, joined by "::".</summary>
        public string FullPath => Table?.FirstOrDefault(l => l.Id == ParentLayerId && ParentLayerId != Guid.Empty) is Layer parent ? parent.FullPath + "::" + Name : Name;
    }

    public class ObjectAttributes
    {
        public Color ObjectColor { get; set; } = Color.Black;
        public int LayerIndex { get; set; }
        public ObjectColorSource ColorSource { get; set; }
        public ObjectMaterialSource MaterialSource { get; set; }
        public int MaterialIndex { get; set; } = -1;
    }

    public class Material
    {
        public Color DiffuseColor { get; set; }
        public Color EmissionColor { get; set; }
        public Color SpecularColor { get; set; }
        public double Transparency { get; set; }
        public double Shine { get; set; }
    }

    public class DimensionStyle { }

    public class Font
    {
        public Font(string familyName) { FamilyName = familyName; }
        public string FamilyName { get; }
    }

    public class ObjectEnumeratorSettings
    {
        public bool HiddenObjects { get; set; }
        public int LayerIndexFilter { get; set; } = -1;
    }

    public enum ObjectColorSource { ColorFromObject = 1 }
    public enum ObjectMaterialSource { MaterialFromObject = 1 }
    public enum TextOrientation { InPlane = 0 }
    public enum TextHorizontalAlignment { }
}
