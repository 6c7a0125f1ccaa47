/*
 * When the module is initialized, passes the WinRT runtime support a map from four projected class
 * names to their XAML base class names.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using WinRT;

namespace WinRT
{
    static class ProjectionTypesInitializer
    {
        [ModuleInitializer]
        internal static void InitalizeProjectionTypes()
        {
            ComWrappersSupport.RegisterProjectionTypeBaseTypeMapping(TypeNameToBaseTypeNameMapping);
        }

        /// <summary>
        /// Keys come from typeof(...).FullName, so they follow the classes' actual names; the
        /// capacity of 4 matches the four entries.
        /// </summary>
        internal static readonly Dictionary<string, string> TypeNameToBaseTypeNameMapping = new(4)
        {
            { typeof(global::WinUIEditor.EditorBaseControlAutomationPeer).FullName, "Microsoft.UI.Xaml.Automation.Peers.FrameworkElementAutomationPeer"},
            { typeof(global::WinUIEditor.CallTipControl).FullName, "Microsoft.UI.Xaml.Controls.ToolTip"},
            { typeof(global::WinUIEditor.CodeEditorControl).FullName, "Microsoft.UI.Xaml.Controls.Control"},
            { typeof(global::WinUIEditor.EditorBaseControl).FullName, "Microsoft.UI.Xaml.Controls.Control"},
        };
    }
}
