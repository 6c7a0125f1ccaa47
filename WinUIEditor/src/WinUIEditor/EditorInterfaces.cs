// Written from the member list of WinUIEditor/Editor.cs and the ABI files beside it (names, types, Guids, slot order).
namespace WinUIEditor
{
    /// <summary>
    /// Raw message access to the native editor; CodeEditorControl and EditorBaseControl implement it.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::System.Runtime.InteropServices.Guid("B7121507-7A58-5CC2-8D40-534160D20A05")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.IEditorAccess))]
    public interface IEditorAccess
    {
        /// <summary>
        /// The ulong wParam and long lParam and result mirror Scintilla's unsigned and signed
        /// pointer-sized message parameters and return value, so both pointers and negative values
        /// fit in one call.
        /// </summary>
        long SendMessage(global::WinUIEditor.ScintillaMessage message, ulong wParam, long lParam);
        /// <summary>
        /// Being a generic EventHandler&lt;long&gt; and not a named delegate, this event gives
        /// handlers an object sender, which is why GenericTypeInstantiations registers an invoke
        /// for EventHandler&lt;long&gt;.
        /// </summary>
        event global::System.EventHandler<long> NotifyMessageReceived;
    }

    // Default interfaces named by [ProjectedRuntimeClass]. Nothing calls through them, and the code
    // gives no IID for them, so they carry neither members nor a Guid.
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IEditor { }
    /// <summary>
    /// Because these interfaces are internal and empty, they add nothing callable, and any member
    /// added here would also need a Guid and ABI slots in the native interface's order, since WinRT
    /// calls dispatch by IID and vtable slot.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface ICallTipControl { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IEditorBaseControl { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IEditorBaseControlAutomationPeer { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IAutoCCancelledEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IAutoCCharDeletedEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IAutoCCompletedEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IFocusInEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IFocusOutEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IHotSpotClickEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IHotSpotDoubleClickEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IHotSpotReleaseClickEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IIndicatorClickEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IIndicatorReleaseEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IKeyEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IMacroRecordEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IMarginClickEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IMarginRightClickEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IModifiedEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IModifyAttemptROEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface INeedShownEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IPaintedEventArgs { }
    /// <summary>
    /// ISavePointLeftEventArgs and ISavePointReachedEventArgs follow the same empty, internal
    /// pattern as their neighbours.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface ISavePointLeftEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface ISavePointReachedEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IStyleNeededEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IURIDroppedEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IUpdateUIEventArgs { }
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IUserListSelectionEventArgs { }
    /// <summary>
    /// A new event fits the existing pattern by adding an args class, its interface here, a
    /// delegate in EditorDelegates.cs and the matching ABI helper types together.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")] internal interface IZoomChangedEventArgs { }
}
