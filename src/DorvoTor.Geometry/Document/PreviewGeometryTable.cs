/*
 * Pairs one flat preview container with a list of instanced preview containers, the form in which
 * a whole document passes between export and preview.
 */
using System.Collections.Immutable;
using DorvoTor.Geometry.Preview.Containers;

namespace DorvoTor.Geometry.Document;

public class PreviewGeometryTable
{
    public PreviewGeometryTable(PreviewContainer previewContainer, IEnumerable<InstancedPreviewContainer> instancedPreviewContainers)
    {
        this.PreviewContainer = previewContainer;
        // ToList evaluates a lazy sequence once and gives this object its own list.
        this.InstancedPreviewContainers = instancedPreviewContainers.ToList();
    }

    public PreviewContainer PreviewContainer { get; set; }
    public List<InstancedPreviewContainer> InstancedPreviewContainers { get; set; }
}
