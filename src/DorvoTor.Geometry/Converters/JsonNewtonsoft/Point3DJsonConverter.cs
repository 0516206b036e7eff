/*
 * Newtonsoft converter that writes a Point3D as a three-number array [X, Y, Z], reads that array
 * back in the same order, and maps JSON null to Point3D.Invalid.
 */
using Newtonsoft.Json;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Converters.JsonNewtonsoft
{
    public class Point3DJsonConverter : JsonConverter<Point3D>
    {
        public override void WriteJson(JsonWriter writer, Point3D value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            writer.WriteValue(value.X);
            writer.WriteValue(value.Y);
            writer.WriteValue(value.Z);
            writer.WriteEndArray();
        }

        public override Point3D ReadJson(JsonReader reader, Type objectType, Point3D existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return Point3D.Invalid;
            }
            if (reader.TokenType != JsonToken.StartArray)
                throw new JsonSerializationException("Expected StartArray token");

            // Each Read moves one token forward, so the coordinates must appear in X, Y, Z order;
            // integer tokens convert too, so [1, 2, 3.5] gives (1.0, 2.0, 3.5).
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
                throw new JsonSerializationException("Expected EndArray token");

            return new Point3D(x, y, z);
        }

        public override bool CanRead => true;

        public override bool CanWrite => true;
    }
}
