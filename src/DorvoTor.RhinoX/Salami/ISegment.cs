namespace DorvoTor.RhinoX.Salami
{
  /// <summary>
  /// Defines a line segment.
  /// </summary>
  public interface ISegment
  {
    /// <summary>
    /// Checks if the segment is vertical.
    /// </summary>
    /// <returns></returns>
    bool IsVertical();

    /// <summary>
    /// Gets the X of the start point.
    /// </summary>
    /// <returns></returns>
    double GetStartX();

    /// <summary>
    /// Gets the X of the end point.
    /// </summary>
    /// <returns></returns>
    double GetEndX();

    /// <summary>
    /// Determines if the X is within the segment's horizontal domain.
    /// If the segment is vertical, checks if X is on the vertical line;
    /// otherwise, checks if the X is between the start and end points.
    /// </summary>
    /// <param name="x"></param>
    /// <returns></returns>
    bool IsWithinDomain(double x);

    /// <summary>
    /// Integerates the segment.
    /// </summary>
    /// <returns></returns>
    Quadratic Integrate();
  }
}
