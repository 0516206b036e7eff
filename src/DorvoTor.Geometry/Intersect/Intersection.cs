using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.Geometry.Intersect;

/// <summary>
/// Describes an intersection between two curves.
/// </summary>
/// <param name="paramA">The parameter of the intersection point on Curve A.</param>
/// <param name="paramB">The parameter of the intersection point on Curve B.</param>
public readonly struct Intersection(double paramA, double paramB)
{
    /// <summary>
    /// The intersection parameter on curve A.
    /// </summary>
    public double ParamA { get; } = paramA;

    /// <summary>
    /// The intersection parameter on curve B.
    /// </summary>
    public double ParamB { get; } = paramB;

    /// <summary>
    /// Both parameters are NaN, and NaN never equals anything, itself included, so check for this
    /// value with double.IsNaN rather than ==.
    /// </summary>
    public static Intersection GetInvalid() => new Intersection(double.NaN, double.NaN);
}

/// <summary>
/// Result of an intersection operation.
/// </summary>
public class IntersectionResult
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="intersections">Array of intersections.</param>
    /// <param name="overlaps">Array of intervals where the curves overlap.</param>
    public IntersectionResult(Intersection[] intersections, Interval[] overlaps)
    {
        // The arrays are kept by reference, not copied, so later changes made through the caller's
        // arrays show up here.
        this.Intersections = intersections;
        this.Overlaps = overlaps;
    }

    /// <summary>
    /// Points where two curves intersect. Overlaps are in a separate array.
    /// </summary>
    public Intersection[] Intersections { get; set; }

    /// <summary>
    /// Intervals where the two curves overlap.
    /// </summary>
    public Interval[] Overlaps { get; set; }
}
