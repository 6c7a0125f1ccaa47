/*
 * Pairs a line of validation text with the brush it is shown in, fixed at construction.
 */
using Microsoft.UI.Xaml.Media;

namespace CYBEVO.Views;

public sealed class XRechnungValidationItem
{
    public XRechnungValidationItem(string text, Brush brush)
    {
        Text = text;
        Brush = brush;
    }

    public string Text { get; }

    public Brush Brush { get; }
}
