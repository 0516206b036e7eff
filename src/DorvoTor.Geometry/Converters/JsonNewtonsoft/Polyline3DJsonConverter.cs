/*
 * Newtonsoft converter that stores a Polyline3D as an array of [X, Y, Z] triples, one per point,
 * in point order, and rebuilds a Polyline3D from such an array. Reading walks the outer array
 * token by token until its closing bracket and parses each inner triple with its own bracket
 * checks.
 */
using Newtonsoft.Json;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Converters.JsonNewtonsoft
{

    public class Polyline3DJsonConverter : JsonConverter<Polyline3D>
    {
        public override void WriteJson(JsonWriter writer, Polyline3D value, JsonSerializer serializer)
        {
            writer.WriteStartArray();

            // A null polyline is written as an empty array, which ReadJson turns into a polyline
            // with no points rather than into null.
            if (value != null)
            {
                foreach (var point in value.Points)
                {
                    writer.WriteStartArray();
                    writer.WriteValue(point.X);
                    writer.WriteValue(point.Y);
                    writer.WriteValue(point.Z);
                    writer.WriteEndArray();
                }
            }

            writer.WriteEndArray();
        }

        public override Polyline3D ReadJson(JsonReader reader, Type objectType, Polyline3D existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            if (reader.TokenType != JsonToken.StartArray)
                throw new JsonException("Expected StartArray token");

            var points = new List<Point3D>();
            // The loop stops at the outer closing bracket, so [] gives an empty point list; if the
            // input runs out, it also stops and keeps the points read so far.
            while (reader.Read() && reader.TokenType != JsonToken.EndArray)
            {
                if (reader.TokenType != JsonToken.StartArray)
                    throw new JsonException("Expected StartArray token for point");

                // Each triple is read positionally, so [[1,2,3],[4,5,6]] yields the points (1,2,3)
                // and (4,5,6) in that order.
                reader.Read();
                double x = Convert.ToDouble(reader.Value);
                reader.Read();
                double y = Convert.ToDouble(reader.Value);
                reader.Read();
                double z = Convert.ToDouble(reader.Value);
                // A triple with a fourth number, as in [[1,2,3,4]], fails the check below.
                reader.Read(); // End of point array

                if (reader.TokenType != JsonToken.EndArray)
                    throw new JsonException("Expected EndArray token for point");

                points.Add(new Point3D(x, y, z));
            }

            return new Polyline3D(points);
        }

        public override bool CanRead => true;

        public override bool CanWrite => true;
    }
}
