/*
 * Read-only Windows Runtime interface with two integer values, marshaled through the ABI helper
 * type named in its attributes.
 */
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::System.Runtime.InteropServices.Guid("075BD1B1-DEEA-5958-8C69-BDDB2FCB7776")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.ICharAddedEventArgs))]
    internal interface ICharAddedEventArgs
    {
        int Ch { get; }
        int CharacterSource { get; }
    }
}
