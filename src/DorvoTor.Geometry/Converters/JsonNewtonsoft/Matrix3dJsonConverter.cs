/*
 * Newtonsoft converter that flattens the 4×4 M array of a Matrix3D into a 16-number JSON array,
 * row by row, and rebuilds the matrix from the same layout. ReadJson starts from Identity and has
 * AssignValue fill each cell in the same row-major order that WriteJson emits. Element k of the
 * array therefore lands at row k / 4, column k % 4; for example, the sixth number (k = 5) goes to
 * M[1,1]. A JSON null maps to Matrix3D.Invalid.
 */
using Newtonsoft.Json;
using DorvoTor.Geometry.Mathematics;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Converters.JsonNewtonsoft
{
    public class Matrix3dJsonConverter : JsonConverter<Matrix3D>
    {
        /// <summary>
        /// The first four numbers are row 0, so M[0,3] is the fourth value written and M[1,0] the
        /// fifth.
        /// </summary>
        public override void WriteJson(JsonWriter writer, Matrix3D value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            writer.WriteValue(value.M[0, 0]);
            writer.WriteValue(value.M[0, 1]);
            writer.WriteValue(value.M[0, 2]);
            writer.WriteValue(value.M[0, 3]);

            writer.WriteValue(value.M[1, 0]);
            writer.WriteValue(value.M[1, 1]);
            writer.WriteValue(value.M[1, 2]);
            writer.WriteValue(value.M[1, 3]);

            writer.WriteValue(value.M[2, 0]);
            writer.WriteValue(value.M[2, 1]);
            writer.WriteValue(value.M[2, 2]);
            writer.WriteValue(value.M[2, 3]);

            writer.WriteValue(value.M[3, 0]);
            writer.WriteValue(value.M[3, 1]);
            writer.WriteValue(value.M[3, 2]);
            writer.WriteValue(value.M[3, 3]);
            writer.WriteEndArray();
        }

        public override Matrix3D ReadJson(JsonReader reader, Type objectType, Matrix3D existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return Matrix3D.Invalid;
            }

            if (reader.TokenType != JsonToken.StartArray)
                throw new JsonSerializationException("Expected StartArray token");

            // When all 16 values are present, starting from Identity has no effect on the result,
            // because every cell is overwritten.
            Matrix3D matrix = Matrix3D.Identity;

            AssignValue(reader, ref matrix, 0, 0);
            AssignValue(reader, ref matrix, 0, 1);
            AssignValue(reader, ref matrix, 0, 2);
            AssignValue(reader, ref matrix, 0, 3);

            AssignValue(reader, ref matrix, 1, 0);
            AssignValue(reader, ref matrix, 1, 1);
            AssignValue(reader, ref matrix, 1, 2);
            AssignValue(reader, ref matrix, 1, 3);

            AssignValue(reader, ref matrix, 2, 0);
            AssignValue(reader, ref matrix, 2, 1);
            AssignValue(reader, ref matrix, 2, 2);
            AssignValue(reader, ref matrix, 2, 3);

            AssignValue(reader, ref matrix, 3, 0);
            AssignValue(reader, ref matrix, 3, 1);
            AssignValue(reader, ref matrix, 3, 2);
            AssignValue(reader, ref matrix, 3, 3);

            // A 17th number makes the check below throw, because this Read lands on that number
            // rather than on the closing bracket.
            reader.Read(); // End of array
            if (reader.TokenType != JsonToken.EndArray)
                throw new JsonSerializationException("Expected EndArray token");

            return matrix;
        }

        /// <summary>
        /// Advances the reader by exactly one token and stores its value, so the order of calls in
        /// ReadJson is what maps array positions to cells. The matrix is passed by ref so that the
        /// indexer write reaches the caller's variable even when Matrix3D is a value type.
        /// </summary>
        private static void AssignValue(JsonReader reader, ref Matrix3D matrix, int indexA, int indexB)
        {
            reader.Read();
            matrix[indexA, indexB] = Convert.ToDouble(reader.Value);
        }

        public override bool CanRead => true;

        public override bool CanWrite => true;
    }
}
