/*
 * Read-only Windows Runtime interface exposing one integer Position, marshaled through the ABI
 * helper type named in its attributes.
 */
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::System.Runtime.InteropServices.Guid("1B7A22B2-2515-598D-9D7D-FA95CBB94392")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.ICallTipClickEventArgs))]
    internal interface ICallTipClickEventArgs
    {
        int Position { get; }
    }
}
