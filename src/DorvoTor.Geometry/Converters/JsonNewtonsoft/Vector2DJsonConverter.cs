/*
 * Newtonsoft converter that writes a Vector2D as a two-number array [X, Y], reads that array back,
 * and maps JSON null to Vector2D.Invalid.
 */
using Newtonsoft.Json;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Converters.JsonNewtonsoft
{
    public class Vector2DJsonConverter : JsonConverter<Vector2D>
    {
        public override void WriteJson(JsonWriter writer, Vector2D value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            writer.WriteValue(value.X);
            writer.WriteValue(value.Y);
            writer.WriteEndArray();
        }

        public override Vector2D ReadJson(JsonReader reader, Type objectType, Vector2D existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return Vector2D.Invalid;
            }

            if (reader.TokenType != JsonToken.StartArray)
                throw new JsonException("Expected StartArray token");

            reader.Read();
            // Read x directly as double
            double x = Convert.ToDouble(reader.Value);
            reader.Read();
            // Read y directly as double
            double y = Convert.ToDouble(reader.Value);
            // A third element, as in [1,2,3], makes this Read land on 3, and the check below
            // throws.
            reader.Read(); // End of array
            if (reader.TokenType != JsonToken.EndArray)
                throw new JsonException("Expected EndArray token");

            return new Vector2D(x, y);
        }

        public override bool CanRead => true;

        public override bool CanWrite => true;
    }
}
