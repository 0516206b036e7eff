/*
 * Point marker styles; Square and Simple share the value 0, so they compare equal.
 */
namespace DorvoTor.Geometry.Preview
{
    public enum PointStyle
    {
        Square = 0,
        Simple = 0
    }
}
