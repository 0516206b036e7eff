/*
 * Pairs an upper and a lower polyline span that cover the same X range in opposite directions, and
 * integrates the difference between them so the area enclosed between the two spans can be
 * computed over that range.
 */
using DorvoTor.Common;
using System;
using System.Linq;

namespace DorvoTor.RhinoX.Salami
{
    public class StashedSegment : ISegment
    {
        readonly double startXCoord;//horizontal parameter of the first point of the upper segment
        readonly double endXCoord;//horizontal parameter of the last point of the upper segment
        readonly DirectedSegment upperSegment;
        readonly DirectedSegment lowerSegment;

        public StashedSegment(DirectedSegment upperSegment, DirectedSegment lowerSegment)
        {
            this.upperSegment = upperSegment;
            this.lowerSegment = lowerSegment;

            // The upper start must meet the lower end, and the upper end the lower start, within
            // PRECISE_TOLERANCE, as with an upper span from x 0 to 4 and a lower span from x 4 to
            // 0; otherwise ApplicationException is thrown.
            if ((Math.Abs(upperSegment.GetStartX() - lowerSegment.GetEndX()) > Constants.PRECISE_TOLERANCE) || (Math.Abs(upperSegment.GetEndX() - lowerSegment.GetStartX()) > Constants.PRECISE_TOLERANCE))
            {
                throw new ApplicationException($"Endparameters of stashed segments have to accordingly coincide. upper: <{upperSegment.GetStartX()}, {upperSegment.GetEndX()}>; lower: <{lowerSegment.GetStartX()}, {lowerSegment.GetEndX()}>");
            }

            // Of each pair of near-equal X values, the wider one is kept for the domain.
            endXCoord = Math.Max(lowerSegment.GetStartX(), upperSegment.GetEndX());
            startXCoord = Math.Min(lowerSegment.GetEndX(), upperSegment.GetStartX());
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var other = (StashedSegment)obj;
            return upperSegment.Equals(other.upperSegment) && lowerSegment.Equals(other.lowerSegment);
        }

        public override int GetHashCode()
        {
            // Equals compares the segments within a tolerance, which no hash of their coordinates can follow
            return 0;
        }

        public double GetEndX()
        {
            return endXCoord;
        }

        public double GetStartX()
        {
            return startXCoord;
        }

        public bool IsVertical()
        {
            return false;
        }

        public bool IsWithinDomain(double x)
        {
            return (startXCoord <= x) && (x <= endXCoord);
        }


        public Quadratic Integrate()
        {
            // Upper minus lower: with upper y = 2 and lower y = 0 over 0 to 4, the result is 2x,
            // and 2·4 − 2·0 = 8 is the area between them.
            return upperSegment.Integrate().Subtract(lowerSegment.Integrate());
        }

        public StashedSegment Reverse()
        {
            // Both spans are reversed, and the constructor checks the new pair again.
            return new StashedSegment(upperSegment.Reverse(), lowerSegment.Reverse());
        }
    }
}
