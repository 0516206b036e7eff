/*
 * Names a Plane3D for preview display and carries an attribute dictionary; unlike the other
 * previews here it has no material.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Document.ExportObjects;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Preview
{
    public class PlanePreview : IObjectAttributes, IDeepCopyable<PlanePreview>
    {
        public Plane3D Plane { get; set; }
        public string Name { get; set; }
        public Dictionary<string, object>? Atts { get; set; }

        public PlanePreview(Plane3D plane, string name, Dictionary<string, object>? attributes = default)
        {
            this.Plane = plane;
            this.Name = name;
            // A null argument becomes an empty dictionary, so a newly built preview starts with a
            // usable Atts.
            Atts = attributes ?? [];
        }

        public PlanePreview DeepCopy()
        {
            // If Atts was later set to null, null is passed and the constructor turns it into an
            // empty dictionary.
            return new PlanePreview(Plane, Name, Atts is null ? null : new Dictionary<string, object>(Atts));
        }
    }
}
