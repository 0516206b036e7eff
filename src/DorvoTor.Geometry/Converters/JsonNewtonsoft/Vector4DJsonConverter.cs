/*
 * Newtonsoft converter that writes a Vector4D as a four-number array [X, Y, Z, W], reads that
 * array back in the same order, and maps JSON null to Vector4D.Invalid.
 */
using Newtonsoft.Json;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Converters.JsonNewtonsoft
{
    public class Vector4DJsonConverter : JsonConverter<Vector4D>
    {
        public override void WriteJson(JsonWriter writer, Vector4D value, JsonSerializer serializer)
        {
            // The component order written here is the order ReadJson assumes, so the two must
            // change together.
            writer.WriteStartArray();
            writer.WriteValue(value.X);
            writer.WriteValue(value.Y);
            writer.WriteValue(value.Z);
            writer.WriteValue(value.W);
            writer.WriteEndArray();
        }

        public override Vector4D ReadJson(JsonReader reader, Type objectType, Vector4D existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return Vector4D.Invalid;
            }

            if (reader.TokenType != JsonToken.StartArray)
                throw new JsonException("Expected StartArray token");

            // Each Read moves one token forward, so the components must appear in X, Y, Z, W
            // order; integer tokens convert too, so [1, 2, 3, 1] gives (1.0, 2.0, 3.0, 1.0).
            reader.Read();
            // Read x directly as double
            double x = Convert.ToDouble(reader.Value);
            reader.Read();
            // Read y directly as double
            double y = Convert.ToDouble(reader.Value);
            reader.Read();
            // Read z directly as double
            double z = Convert.ToDouble(reader.Value);
            reader.Read();
            // Read w directly as double
            double w = Convert.ToDouble(reader.Value);
            // A fifth element, as in [1,2,3,4,5], makes this Read land on 5, and the check below
            // throws.
            reader.Read(); // End of array
            if (reader.TokenType != JsonToken.EndArray)
                throw new JsonException("Expected EndArray token");

            return new Vector4D(x, y, z, w);
        }

        public override bool CanRead => true;

        public override bool CanWrite => true;
    }
}
