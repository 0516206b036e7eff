/*
 * RGBA colour stored as four bytes and serialised by a custom JSON converter; it converts to
 * System.Drawing.Color, and FromRGB gives a fully opaque colour.
 */
using DorvoTor.Geometry.Converters.JsonNewtonsoft;
using Newtonsoft.Json;

namespace DorvoTor.Geometry.Preview.Materials
{
    [JsonConverter(typeof(ColourJsonConverter))]
    public struct Colour
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        public Colour(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public static Colour FromRGB(byte r, byte g, byte b)
        {
            return new Colour(r, g, b, 255);
        }

        public readonly System.Drawing.Color ToColor()
        {
            // FromArgb takes alpha first, so the channels are reordered here.
            return System.Drawing.Color.FromArgb(A, R, G, B);
        }
    }
}
