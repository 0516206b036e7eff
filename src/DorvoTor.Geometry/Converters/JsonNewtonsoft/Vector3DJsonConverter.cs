/*
 * Newtonsoft converter that writes a Vector3D as a three-number array [X, Y, Z], reads that array
 * back in the same order, and maps JSON null to Vector3D.Invalid.
 */
using Newtonsoft.Json;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Converters.JsonNewtonsoft
{
    public class Vector3DJsonConverter : JsonConverter<Vector3D>
    {
        public override void WriteJson(JsonWriter writer, Vector3D value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            writer.WriteValue(value.X);
            writer.WriteValue(value.Y);
            writer.WriteValue(value.Z);
            writer.WriteEndArray();
        }

        public override Vector3D ReadJson(JsonReader reader, Type objectType, Vector3D existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return Vector3D.Invalid;
            }

            if (reader.TokenType != JsonToken.StartArray)
                throw new JsonException("Expected StartArray token");

            // Each Read moves one token forward, so the components must appear in X, Y, Z order;
            // integer tokens convert too, so [0, 0, 1] gives (0.0, 0.0, 1.0).
            reader.Read();
            // Read x directly as double
            double x = Convert.ToDouble(reader.Value);
            reader.Read();
            // Read y directly as double
            double y = Convert.ToDouble(reader.Value);
            reader.Read();
            // Read z directly as double
            double z = Convert.ToDouble(reader.Value);
            // A fourth element, as in [1,2,3,4], makes this Read land on 4, and the check below
            // throws.
            reader.Read(); // End of array
            if (reader.TokenType != JsonToken.EndArray)
                throw new JsonException("Expected EndArray token");

            return new Vector3D(x, y, z);
        }

        public override bool CanRead => true;

        public override bool CanWrite => true;
    }
}
