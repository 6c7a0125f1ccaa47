/*
 * Declares a templated content control for one settings entry, with three string dependency
 * properties: header, description and glyph. Each defaults to an empty string, so it can be bound
 * in XAML and read by the control's style. Setting DefaultStyleKey to its own type makes the
 * framework use the style keyed by SettingsCard for its visuals.
 */
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Windows.UI.Core;

namespace CYBEVO.Cutom;

public sealed class SettingsCard : ContentControl
{
    public SettingsCard()
    {
        DefaultStyleKey = typeof(SettingsCard);
    }

    public static readonly DependencyProperty HeaderProperty =
    DependencyProperty.Register(nameof(Header), typeof(string), typeof(SettingsCard), new PropertyMetadata(""));

    public string Header
    {
        get => (string)GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public static readonly DependencyProperty DescriptionProperty =
        DependencyProperty.Register(nameof(Description), typeof(string), typeof(SettingsCard), new PropertyMetadata(""));

    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public static readonly DependencyProperty GlyphProperty =
        DependencyProperty.Register(nameof(Glyph), typeof(string), typeof(SettingsCard), new PropertyMetadata(""));

    public string Glyph
    {
        get => (string)GetValue(GlyphProperty);
        set => SetValue(GlyphProperty, value);
    }

}
