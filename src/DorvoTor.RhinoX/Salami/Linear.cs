/*
 * Models the line A·x + B. The constructor takes B before A, and Solve returns the one root -B/A,
 * so 2x + 4 gives -2.
 */
namespace DorvoTor.RhinoX.Salami
{
    public class Linear : IPolynomial
    {
        public readonly double A;
        public readonly double B;

        public Linear(double b, double a)
        {
            this.A = a;
            this.B = b;
        }

        public double[] Solve()
        {
            return new double[] { -B / A };
        }

        public double Evaluate(double x)
        {
            return (A * x) + B;
        }
    }
}
