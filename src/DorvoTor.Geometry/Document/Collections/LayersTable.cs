/*
 * Keeps layers keyed by an index handed out by a counter, with lookup by index or by name.
 */
using System;
using System.Collections.Generic;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Common.Interfaces;

namespace DorvoTor.Geometry.Document.Collections;

public class Layer : IObjectName, ILayerIndex, IDeepCopyable<Layer>
{
    public string Name      { get; init; }
    public int    LayerIndex { get; init; }
   
    public Layer(int index, string id)
    {
        Name = id;
        LayerIndex = index;
    }

    public Layer DeepCopy()
    {
        return new Layer(LayerIndex, Name);
    }
}

public sealed class LayersTable
{
    /// <summary>
    /// Starts at 0 and only increases, so removed indices are never reused. For example, add A (0)
    /// and B (1), remove 0, and the next layer gets 2.
    /// </summary>
    private int _nextIndex;

    private readonly Dictionary<int, Layer> _layers = new();

    public IReadOnlyCollection<Layer> Layers => _layers.Values;

    public Layer AddLayer(string name)
    {
        var layer = new Layer(_nextIndex++, name);
        _layers[layer.LayerIndex] = layer;
        return layer;
    }

    public bool RemoveLayer(int index) => _layers.Remove(index);

    public Layer FindLayerByIndex(int index)
        => _layers.TryGetValue(index, out var layer) ? layer : null;

    /// <summary>
    /// The name comparison ignores case. Names may repeat, so the first match met while enumerating
    /// is returned, or null if none matches.
    /// </summary>
    public Layer FindLayerByName(string name)
    {
        foreach (var layer in _layers.Values)
        {
            if (layer.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                return layer;
        }

        return null;
    }
}
