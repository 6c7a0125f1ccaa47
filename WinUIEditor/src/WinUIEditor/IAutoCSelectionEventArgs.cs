/*
 * Read-only Windows Runtime interface of five values, marshaled through the ABI helper type named
 * in its attributes.
 */
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::System.Runtime.InteropServices.Guid("36C20A6F-BB6D-5C98-8D89-2F95907A15ED")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.IAutoCSelectionEventArgs))]
    internal interface IAutoCSelectionEventArgs
    {
        int Ch { get; }
        /// <summary>
        /// Typed as the CompletionMethods enum rather than as a raw int.
        /// </summary>
        global::WinUIEditor.CompletionMethods ListCompletionMethod { get; }
        int Position { get; }
        string Text { get; }
        global::Windows.Storage.Streams.IBuffer TextAsBuffer { get; }
    }
}
