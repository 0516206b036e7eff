/*
 * Pairs a plain preview container with a list of instanced previews. Unpack flattens both into one
 * new container.
 */
using DorvoTor.RhinoX.Preview.Interfaces;

namespace DorvoTor.RhinoX.Preview.Containers;

public class PreviewGeometryTable_RH {
    public PreviewContainer_RH Preview { get; set; }
    public List<InstancedPreviewContainer_RH> InstancedPreviews { get; set; }
    public PreviewGeometryTable_RH() {
        Preview = new();
        InstancedPreviews = new();
    }
    public PreviewGeometryTable_RH(PreviewContainer_RH preview, List<InstancedPreviewContainer_RH>? instancedPreviews = null) {
        Preview = preview;
        InstancedPreviews = instancedPreviews ?? new();
    }

    /// <summary>
    /// Works on a deep copy, so adding the unpacked instances leaves Preview itself unchanged.
    /// </summary>
    public PreviewContainer_RH Unpack() {
        var container = Preview.DeepCopy();
        foreach (var instPreview in InstancedPreviews) {
            container.Add(instPreview.Unpack());
        }
        return container;
    }

    /// <summary>
    /// Merges the other table's plain preview into this one and appends its instanced entries to
    /// this list.
    /// </summary>
    public void Add(PreviewGeometryTable_RH another) {
        Preview.Add(another.Preview);
        InstancedPreviews.AddRange(another.InstancedPreviews);
    }
}
