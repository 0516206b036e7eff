/*
 * Turns a System.Drawing.Color into a Colour, copying all four channels, alpha included.
 */
namespace DorvoTor.Geometry.Preview.Materials
{
    public static class ColourExtensions
    {
        public static Colour ToColour(this System.Drawing.Color color)
        {
            return new Colour(color.R, color.G, color.B, color.A);
        }
    }
}
