using System.Data;

namespace CYBEVO.Helpers;

/// <summary>
/// Extension methods for <see cref="IDataReader"/> to simplify the common pattern of
/// checking for <see cref="DBNull"/> and converting values.
/// </summary>
public static class DataReaderExtensions
{
    /// <summary>
    /// Retrieves a column value and converts it to a string, returning <c>null</c> if the value is <see cref="DBNull"/>.
    /// </summary>
    public static string? GetNullableString(this IDataRecord reader, string column)
    {
        // The indexer is read twice. A non-null value is always turned into text with ToString().
        return reader[column] != DBNull.Value ? reader[column]?.ToString() : null;
    }

    /// <summary>
    /// Retrieves a column value as a <see cref="DateTime"/>, returning <c>DateTime.MinValue</c>
    /// if the value is <see cref="DBNull"/>.
    /// </summary>
    public static DateTime GetSafeDateTime(this IDataRecord reader, string column)
    {
        // Convert.ToDateTime accepts strings and parses them with the current culture. The
        // MinValue sentinel is indistinguishable from a stored MinValue.
        return reader[column] != DBNull.Value ? Convert.ToDateTime(reader[column]) : DateTime.MinValue;
    }

    /// <summary>
    /// Retrieves an integer column value, returning <c>null</c> if the value is <see cref="DBNull"/>.
    /// </summary>
    public static int? GetNullableInt(this IDataRecord reader, string column)
    {
        // GetInt32 needs a provider-typed int column; a long or string column may throw instead of
        // converting.
        return reader[column] != DBNull.Value ? reader.GetInt32(reader.GetOrdinal(column)) : null;
    }

    /// <summary>
    /// Retrieves a boolean column value, returning <c>null</c> if the value is <see cref="DBNull"/>.
    /// </summary>
    public static bool? GetNullableBool(this IDataRecord reader, string column)
    {
        return reader[column] != DBNull.Value ? reader.GetBoolean(reader.GetOrdinal(column)) : null;
    }

    /// <summary>
    /// Retrieves a non-null integer column value by name. Throws if the value is <see cref="DBNull"/>.
    /// </summary>
    public static int GetInt32(this IDataRecord reader, string column)
    {
        // The name lookup goes through GetOrdinal, which throws when the column is missing.
        return reader.GetInt32(reader.GetOrdinal(column));
    }

    /// <summary>
    /// Retrieves a non-null boolean column value by name. Throws if the value is <see cref="DBNull"/>.
    /// </summary>
    public static bool GetBoolean(this IDataRecord reader, string column)
    {
        return reader.GetBoolean(reader.GetOrdinal(column));
    }
}
