/*
 * Holds A·x² + B·x + C, with the coefficients passed lowest power first, and supports root
 * finding, evaluation, subtraction and tolerant equality for integrated segment areas.
 */
using Rhino.Geometry;
using System;
using System.Linq;

namespace DorvoTor.RhinoX.Salami
{
    public class Quadratic : IPolynomial
    {
        public readonly double A;
        public readonly double B;
        public readonly double C;
        private readonly double tolerance = 0.000001;

        public Quadratic(double c, double b, double a)
        {
            this.A = a;
            this.B = b;
            this.C = c;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var other = (Quadratic)obj;
            return Math.Abs(this.A - other.A) < tolerance &&
                   Math.Abs(this.B - other.B) < tolerance &&
                   Math.Abs(this.C - other.C) < tolerance;
        }

        public override int GetHashCode()
        {
            // Equals compares the coefficients within a tolerance, which no hash of their values can follow
            return 0;
        }

        public double[] Solve()
        {
            if (A == 0)
                return new Linear(C, B).Solve();
            var discriminant = B * B - 4 * A * C;
            // A negative discriminant yields no roots. Otherwise the smaller root comes first when
            // A is positive: x² − 3x + 2 gives 1, then 2. A zero discriminant returns one root
            // twice.
            if (discriminant < 0)
                return new double[0];
            else
                return new double[] { (-B - System.Math.Sqrt(discriminant)) / (2 * A), (-B + System.Math.Sqrt(discriminant)) / (2 * A) };
        }

        public double Evaluate(double x)
        {
            var coefficients = new double[] { this.C, this.B, this.A };
            // Sums C·x⁰ + B·x¹ + A·x², so x² − 3x + 2 at x = 2 gives 2 − 6 + 4 = 0.
            return Enumerable.Range(0, 3).Zip(coefficients, (index, coeff) => coeff * Math.Pow(x, index)).Sum();
        }

        public Quadratic Subtract(Quadratic other)
        {
            return new Quadratic(this.C - other.C, this.B - other.B, this.A - other.A);
        }
    }
}
