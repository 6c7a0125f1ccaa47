/*
 * Read-only Windows Runtime interface exposing three integers, marshaled through the ABI helper
 * type; it has the same members as IDwellStartEventArgs.
 */
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::System.Runtime.InteropServices.Guid("8818EF05-7DB9-5C73-905B-388924FBA2AC")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.IDwellEndEventArgs))]
    internal interface IDwellEndEventArgs
    {
        int Position { get; }
        int X { get; }
        int Y { get; }
    }
}
