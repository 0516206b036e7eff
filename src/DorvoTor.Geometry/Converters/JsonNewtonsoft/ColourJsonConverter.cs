/*
 * Newtonsoft converter that stores a Colour as a four-element JSON array in R, G, B, A order and
 * reads the same layout back, checking the opening and closing brackets.
 */
using Newtonsoft.Json;
using DorvoTor.Geometry.Preview.Materials;

namespace DorvoTor.Geometry.Converters.JsonNewtonsoft
{
    public class ColourJsonConverter : JsonConverter<Colour>
    {
        /// <summary>
        /// The channel order written here is the order ReadJson assumes, so the two must change
        /// together.
        /// </summary>
        public override void WriteJson(JsonWriter writer, Colour value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            writer.WriteValue(value.R);
            writer.WriteValue(value.G);
            writer.WriteValue(value.B);
            writer.WriteValue(value.A);
            writer.WriteEndArray();
        }

        public override Colour ReadJson(JsonReader reader, Type objectType, Colour existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return Colour.FromRGB(255, 0, 0); // Return default Red colour
            }
            if (reader.TokenType != JsonToken.StartArray)
                throw new JsonSerializationException("Expected StartArray token");

            // Each Read advances one token, so the values must appear in R, G, B, A order.
            // Convert.ToByte throws OverflowException for a number outside 0 to 255, such as 256.
            reader.Read();
            byte r = Convert.ToByte(reader.Value);
            reader.Read();
            byte g = Convert.ToByte(reader.Value);
            reader.Read();
            byte b = Convert.ToByte(reader.Value);
            reader.Read();
            byte a = Convert.ToByte(reader.Value);
            reader.Read(); // End of array
            // An array with a fifth element fails here, because this Read lands on that element
            // rather than on the closing bracket.
            if (reader.TokenType != JsonToken.EndArray)
                throw new JsonSerializationException("Expected EndArray token");

            return new Colour(r, g, b, a);
        }

        public override bool CanRead => true;

        public override bool CanWrite => true;
    }
}
