/*
 * Read-only Windows Runtime interface with the same three integer members as IDwellEndEventArgs
 * but its own GUID, marshaled through the ABI helper type.
 */
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::System.Runtime.InteropServices.Guid("A4795D3A-C907-5A53-AC62-120047B25B58")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.IDwellStartEventArgs))]
    internal interface IDwellStartEventArgs
    {
        int Position { get; }
        int X { get; }
        int Y { get; }
    }
}
