/*
 * Read-only Windows Runtime interface of four values, marshaled through the ABI helper type named
 * in its attributes.
 */
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::System.Runtime.InteropServices.Guid("CB8A52A2-8244-52FB-8171-907920A01CC9")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.IAutoCSelectionChangeEventArgs))]
    internal interface IAutoCSelectionChangeEventArgs
    {
        int ListType { get; }
        int Position { get; }
        string Text { get; }
        /// <summary>
        /// Exposed as a Windows Runtime IBuffer rather than as a string.
        /// </summary>
        global::Windows.Storage.Streams.IBuffer TextAsBuffer { get; }
    }
}
