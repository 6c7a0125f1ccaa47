/*
 * Read-only Windows Runtime interface with three integers, Line, Modifiers and Position, marshaled
 * through the ABI helper type named in its attributes.
 */
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::System.Runtime.InteropServices.Guid("13D2F457-599C-54E8-8E53-44676F8E3E60")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.IDoubleClickEventArgs))]
    internal interface IDoubleClickEventArgs
    {
        int Line { get; }
        int Modifiers { get; }
        int Position { get; }
    }
}
