namespace DorvoTor.RhinoX.Salami
{
  /// <summary>
  /// Defines a mathematical function.
  /// </summary>
  public interface IPolynomial
  {
    /// <summary>
    /// Gets the zeros of the polynomial.
    /// </summary>
    /// <returns>
    /// The solution to the polynomial.
    /// </returns>
    double[] Solve();

    /// <summary>
    /// Evaluates the function at the given X.
    /// </summary>
    /// <param name="x">The X value to evaluate the function at.</param>
    /// <returns>The Y value the function has at the given X.</returns>
    double Evaluate(double x);
  }
}
