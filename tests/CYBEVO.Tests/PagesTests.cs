using System.Reflection;
using CYBEVO.Views;
using Microsoft.UI.Xaml.Controls;
using Xunit;

namespace CYBEVO.Tests;

/// <summary>
/// [PAGES]: the pages need WinUI to run, so nothing here opens them. The build's XAML stand-in (or the
/// real XAML compiler on Windows) already fails on a handler or name the code-behind lacks; this checks
/// that the XAML this issue added declares the named parts its code-behind uses, with their types.
/// </summary>
public class PagesTests
{
    static Type? FieldType(Type page, string name) =>
        page.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.FieldType;

    [Theory]
    [InlineData(typeof(LogPanel), "LevelFilterButton", typeof(DropDownButton))]
    [InlineData(typeof(LogPanel), "WorkflowChecks", typeof(StackPanel))]
    [InlineData(typeof(LogPanel), "UserFlyout", typeof(MenuFlyout))]
    [InlineData(typeof(LogPanel), "FromPicker", typeof(CalendarDatePicker))]
    [InlineData(typeof(LogPanel), "ChangesToggle", typeof(Microsoft.UI.Xaml.Controls.Primitives.ToggleButton))]
    [InlineData(typeof(LogPanel), "LogsListView", typeof(ListView))]
    [InlineData(typeof(ConnectorsPage), "ShareCheckBox", typeof(CheckBox))]
    [InlineData(typeof(ConnectorsPage), "NewMenu", typeof(MenuFlyout))]
    [InlineData(typeof(SettingsPage), "McpPortBox", typeof(NumberBox))]
    [InlineData(typeof(SettingsPage), "AssistantModelBox", typeof(ComboBox))]
    public void Xaml_DeclaresTheNamedParts(Type page, string name, Type type) =>
        Assert.Equal(type, FieldType(page, name));
}
