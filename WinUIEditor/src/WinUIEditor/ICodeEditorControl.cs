/*
 * Windows Runtime interface for an editor control, marshaled through the ABI helper type: it
 * exposes an Editor, a settable HighlightingLanguage string, two events and two parameterless
 * methods.
 */
using System;

using Microsoft.UI.Xaml;

namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::System.Runtime.InteropServices.Guid("1283AC1D-356C-5191-ACCA-891CBA979D38")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.ICodeEditorControl))]
    internal interface ICodeEditorControl
    {
        global::WinUIEditor.Editor Editor { get; }
        string HighlightingLanguage { get;set; }

        /// <summary>
        /// Handlers of both events receive an ElementTheme directly as the event argument.
        /// </summary>
        event global::System.EventHandler<Microsoft.UI.Xaml.ElementTheme> DefaultColorsChanged;
        event global::System.EventHandler<Microsoft.UI.Xaml.ElementTheme> SyntaxHighlightingApplied;
        void ApplyDefaultsToDocument();
        void ResetLexer();
    }
}
