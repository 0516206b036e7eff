/*
 * Reads and writes a rectangular two-dimensional array as nested JSON arrays, one inner array per
 * row, handing each element to the serializer with the same options. Read buffers the rows in
 * lists because their count is only known at the closing bracket, then copies them into the array.
 * Write emits rows in index order.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Converters.Json;

public class Array2DJsonConverter<T> : JsonConverter<T[,]>
{
    public override T[,] Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartArray)
        {
            throw new JsonException("Expected start of array.");
        }

        List<List<T>> temporaryContainer = new List<List<T>>();

        while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
        {
            if (reader.TokenType != JsonTokenType.StartArray)
            {
                throw new JsonException("Expected start of nested array.");
            }

            List<T> row = new List<T>();

            while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
            {
                // Deserialize starts on the element's first token and leaves the reader on its
                // last, so the next Read reaches the following element or the end of the row.
                row.Add(JsonSerializer.Deserialize<T>(ref reader, options));
            }

            temporaryContainer.Add(row);
        }

        int numberOfRows = temporaryContainer.Count;
        // The first row sets the width, and any other row of a different length throws a
        // JsonException. An empty outer array yields a 0 by 0 array. [[1,2],[3,4]] gives 2 by 2,
        // while [[1,2],[3]] fails.
        int numberOfColumns = numberOfRows > 0 ? temporaryContainer[0].Count : 0;

        T[,] multidimArray = new T[numberOfRows, numberOfColumns];

        for (int rowIndex = 0; rowIndex < numberOfRows; rowIndex++)
        {
            var currentRow = temporaryContainer[rowIndex];

            if (currentRow.Count != numberOfColumns)
            {
                throw new JsonException("Array has different columns lengths");
            }

            for (int columnIndex = 0; columnIndex < numberOfColumns; columnIndex++)
            {
                multidimArray[rowIndex, columnIndex] = currentRow[columnIndex];
            }
        }

        return multidimArray;
    }


    public override void Write(Utf8JsonWriter writer, T[,] value, JsonSerializerOptions options)
    {
        writer.WriteStartArray();

        int rows = value.GetLength(0);
        int cols = value.GetLength(1);

        for (int i = 0; i < rows; i++)
        {
            writer.WriteStartArray();

            for (int j = 0; j < cols; j++)
            {
                JsonSerializer.Serialize(writer, value[i, j], options);
            }

            writer.WriteEndArray();
        }

        writer.WriteEndArray();
    }
}
