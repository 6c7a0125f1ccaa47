using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Media;
using CYBEVO.Services;

namespace CYBEVO.Helpers;

/// <summary>
/// Maps a <see cref="LogLevel"/> to the brush used for its message.
/// An unknown level falls back to a muted grey rather than throwing.
/// </summary>
public class LogLevelToBrushConverter : IValueConverter
{
    /// <summary>
    /// One brush instance per level is shared by every binding, so the same object is returned each
    /// time rather than a new one per call.
    /// </summary>
    private static readonly Dictionary<LogLevel, Brush> Brushes = new()
    {
        [LogLevel.Trace] = new SolidColorBrush(Colors.Gray),
        [LogLevel.Debug] = new SolidColorBrush(Colors.SlateGray),
        [LogLevel.Info] = new SolidColorBrush(Colors.DodgerBlue),
        [LogLevel.Skip] = new SolidColorBrush(Colors.CadetBlue),
        [LogLevel.Success] = new SolidColorBrush(Colors.SeaGreen),
        [LogLevel.Warning] = new SolidColorBrush(Colors.Goldenrod),
        [LogLevel.Error] = new SolidColorBrush(Colors.Crimson),
        [LogLevel.Critical] = new SolidColorBrush(Colors.DarkRed),
        [LogLevel.Unknown] = new SolidColorBrush(Colors.DimGray),
        [LogLevel.Delete] = new SolidColorBrush(Colors.IndianRed),
        [LogLevel.Add] = new SolidColorBrush(Colors.MediumSeaGreen),
        [LogLevel.Edit] = new SolidColorBrush(Colors.CornflowerBlue),
        [LogLevel.Question] = new SolidColorBrush(Colors.MediumPurple),
        [LogLevel.Cancel] = new SolidColorBrush(Colors.DarkSlateGray),
        [LogLevel.Change] = new SolidColorBrush(Colors.DarkCyan),
    };

    /// <summary>
    /// Same colour as Unknown, so an unmapped level or a non-LogLevel value looks like Unknown.
    /// </summary>
    private static readonly Brush Fallback = new SolidColorBrush(Colors.DimGray);

    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, string language) =>
        value is LogLevel level && Brushes.TryGetValue(level, out var brush) ? brush : Fallback;

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, string language) =>
        throw new NotImplementedException();
}

/// <summary>
/// Converts a boolean to a <see cref="Visibility"/> value for XAML bindings.
/// Pass "Invert" as parameter to invert the result.
/// </summary>
public class BoolToVisibilityConverter : IValueConverter
{
    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        // Null or any non-bool value counts as false, so it collapses unless inverted.
        bool val = value is bool b && b;
        // The match is exact and case-sensitive; "invert" or any other parameter leaves the value
        // as it is.
        if (parameter is string invert && invert == "Invert")
        {
            val = !val;
        }
        return val ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        // ConvertBack ignores the "Invert" parameter, so an inverted binding does not round-trip.
        return value is Visibility v && v == Visibility.Visible;
    }
}

/// <summary>
/// Converts a non-zero integer into <c>true</c>.
/// </summary>
public class IntToBoolConverter : IValueConverter
{
    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        // Only a boxed int counts; a long, short or numeric string gives false even when non-zero.
        return value is int v && v != 0;
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        // Always gives 1 or 0, so a source int of 5 comes back as 1 after a round trip.
        return (value is bool b && b) ? 1 : 0;
    }
}

/// <summary>
/// Converts string values like "true"/"false" or "1"/"0" to boolean.
/// </summary>
public class StringToBoolConverter : IValueConverter
{
    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (value is string str)
        {
            // Only "1" is compared exactly; "true" and "yes" ignore case. Surrounding spaces are
            // not trimmed, so " true" gives false.
            return str.Equals("true", StringComparison.OrdinalIgnoreCase)
                || str.Equals("1")
                || str.Equals("yes", StringComparison.OrdinalIgnoreCase);
        }
        return false;
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        if (value is bool b)
            return b ? "true" : "false";
        return "false";
    }
}

/// <summary>
/// Converts a string to an integer. Returns 0 if the string is not a valid integer.
/// </summary>
public class StringToIntConverter : IValueConverter
{
    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        // TryParse uses the current culture, and text out of int range gives 0 like any invalid
        // input.
        if (value is string str && int.TryParse(str, out int result))
        {
            return result;
        }
        return 0;
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        if (value is int i)
            return i.ToString();
        // A non-int value writes "0", so a cleared value is stored as zero rather than left empty.
        return "0";
    }
}

/// <summary>
/// Converts a string holding a number or "true"/"false" to an integer, and an integer back to its text.
/// </summary>
public class StringBoolToIntConverter : IValueConverter
{
    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (value is string str)
        {
            // Handle both numeric strings and text like "true"/"false"
            str = str.Trim().ToLower();

            // Try to parse as integer first ("1" or "0")
            if (int.TryParse(str, out int intValue))
            {
                // Any integer passes through unchanged, so "5" gives 5, not 1.
                return intValue;
            }

            // Handle text values "true" and "false"
            if (str == "true") return 1;
            if (str == "false") return 0;
        }

        // Null, non-string values and unrecognised text such as "yes" all become 0.
        return 0;
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        if (value is int intValue)
        {
            return intValue.ToString();
        }
        return "0";
    }
}

/// <summary>
/// Converts an <see cref="AuthType"/> to a <see cref="Visibility"/> value, visible only for <see cref="VisibleFor"/>.
/// </summary>
public class AuthTypeToVisibilityConverter : IValueConverter
{
    // The AuthType for which the bound element is shown
    public AuthType VisibleFor { get; set; }

    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (value is AuthType selectedType)
        {
            // If the property we're binding matches the value we want displayed...
            return selectedType == VisibleFor ? Visibility.Visible : Visibility.Collapsed;
        }
        // A null or non-AuthType value is always hidden, whatever VisibleFor is.
        return Visibility.Collapsed;
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        throw new NotImplementedException();
    }
}

/// <summary>
/// Truncates a string to <see cref="MaxLength"/> characters, appending "…" if truncated.
/// </summary>
public class TruncateConverter : IValueConverter
{
    /// <summary>
    /// Gets or sets the maximum number of characters to display.
    /// </summary>
    public int MaxLength { get; set; } = 100;

    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        string? str = value as string;
        // Non-string values pass through untouched, so a number is not truncated.
        if (str is null)
            return value;

        if (str.Length <= MaxLength)
            return str;

        // With the default 100, a 150-character string gives 100 characters plus "…", so 101 in
        // all. A negative MaxLength makes Substring throw.
        return str.Substring(0, MaxLength) + "…";
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, string language) => value;
}
