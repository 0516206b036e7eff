/*
 * Stores a 3D polyline as a JSON array of [x, y, z] number triples and reads that shape back into
 * a new Polyline3D. Write emits an empty array for a null polyline, so reading it back gives an
 * empty polyline rather than null.
 */
using Clipper2Lib;
using DorvoTor.Geometry.Primitives;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DorvoTor.Geometry.Converters.Json;

public class Polyline3DJsonConverter : JsonConverter<Polyline3D>
{
    public override void Write(Utf8JsonWriter writer, Polyline3D value, JsonSerializerOptions options)
    {
        writer.WriteStartArray();

        if (value is not null)
        {
            foreach (var point in value.Points)
            {
                writer.WriteStartArray();

                writer.WriteNumberValue(point.X);
                writer.WriteNumberValue(point.Y);
                writer.WriteNumberValue(point.Z);

                writer.WriteEndArray();
            }
        }

        writer.WriteEndArray();
    }

    public override Polyline3D Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException("Expected StartArray token");
        }

        List<Point3D> points = [];

        while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
        {
            if (reader.TokenType != JsonTokenType.StartArray)
            {
                throw new JsonException("Expected StartArray token for point");
            }

            // Each point must hold exactly three numbers: GetDouble throws when a value is missing
            // or is not a number, and a fourth value fails the end-of-point check below.
            reader.Read(); // go to x value
            double x = reader.GetDouble();

            reader.Read(); // go to y value
            double y = reader.GetDouble();

            reader.Read(); // go to z value
            double z = reader.GetDouble();

            reader.Read(); // go to end array (end of the point)

            if (reader.TokenType != JsonTokenType.EndArray)
            {
                throw new JsonException("Expected EndArray token for point");
            }

            points.Add(new Point3D(x, y, z));
        }

        return new Polyline3D(points);
    }
}
