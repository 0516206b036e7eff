namespace DorvoTor.Geometry.Intersect;

/// <summary>
/// Struct to show two plolyline overlaps.
/// </summary>
public struct OverlapPolyline
{
    /// <summary>
    /// Mutable struct: setting From or To on a copy leaves the original unchanged.
    /// </summary>
    public double From { get; set; }

    public double To { get; set; }
}
