// Written from the member list of WinUIEditor/Editor.cs and the ABI files beside it (names, types, Guids, slot order).
namespace WinUIEditor
{
    // One delegate per event of Editor. The shape comes from each ABI class's Do_Abi_Invoke,
    // which calls the handler with the projected Editor and the event's args.
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.AutoCCancelledHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.AutoCCancelledHandlerWinRTTypeDetails))]
    public delegate void AutoCCancelledHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCCancelledEventArgs args);
    /// <summary>
    /// AutoCCharDeletedHandler, like every delegate here, must keep exactly the (Editor, args)
    /// parameter list that its ABI helper passes, since reordering or retyping either parameter
    /// breaks the match with that helper's invoke path.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.AutoCCharDeletedHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.AutoCCharDeletedHandlerWinRTTypeDetails))]
    public delegate void AutoCCharDeletedHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCCharDeletedEventArgs args);
    /// <summary>
    /// WindowsRuntimeType with "WinUIEditor" marks this as a projected Windows Runtime type whose
    /// metadata comes from the WinUIEditor component, so WinRT.Runtime maps it to a native delegate
    /// and not a plain managed one.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.AutoCCompletedHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.AutoCCompletedHandlerWinRTTypeDetails))]
    public delegate void AutoCCompletedHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCCompletedEventArgs args);
    /// <summary>
    /// WinRTExposedType names the matching WinRTTypeDetails class, which WinRT.Runtime uses to
    /// supply the interface entries when a managed instance of this delegate is handed to native
    /// code as a COM callable wrapper.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.AutoCSelectionHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.AutoCSelectionHandlerWinRTTypeDetails))]
    public delegate void AutoCSelectionHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCSelectionEventArgs args);
    /// <summary>
    /// Despite the close name, this delegate's args class differs from AutoCSelectionHandler's, so
    /// each event keeps its own delegate type and its own ABI helper.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.AutoCSelectionChangeHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.AutoCSelectionChangeHandlerWinRTTypeDetails))]
    public delegate void AutoCSelectionChangeHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCSelectionChangeEventArgs args);
    /// <summary>
    /// Returns void, so the invoke path carries no value back to native code, and the handler's
    /// only inputs are the sender and the args object.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.CallTipClickHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.CallTipClickHandlerWinRTTypeDetails))]
    public delegate void CallTipClickHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.CallTipClickEventArgs args);
    /// <summary>
    /// The typed Editor sender sets these delegates apart from the generic EventHandler&lt;long&gt;
    /// behind IEditorAccess.NotifyMessageReceived, which has its own Init in
    /// GenericTypeInstantiations and gives its handlers an object sender.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.CharAddedHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.CharAddedHandlerWinRTTypeDetails))]
    public delegate void CharAddedHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.CharAddedEventArgs args);
    /// <summary>
    /// All three attributes name types built from the delegate's own name, here DoubleClickHandler
    /// and DoubleClickHandlerWinRTTypeDetails under ABI.WinUIEditor, and a rename has to change all
    /// of them together.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.DoubleClickHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.DoubleClickHandlerWinRTTypeDetails))]
    public delegate void DoubleClickHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.DoubleClickEventArgs args);
    /// <summary>
    /// The delegate is public so application code can declare handlers of this type, while the
    /// marshaling helpers it names sit in the separate ABI.WinUIEditor namespace.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.DwellEndHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.DwellEndHandlerWinRTTypeDetails))]
    public delegate void DwellEndHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.DwellEndEventArgs args);
    /// <summary>
    /// Because each args class is a reference type, parameter contravariance lets a method taking
    /// (Editor, object) convert to this delegate or any sibling, but an instance of one delegate
    /// type cannot be assigned to another.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.DwellStartHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.DwellStartHandlerWinRTTypeDetails))]
    public delegate void DwellStartHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.DwellStartEventArgs args);
    /// <summary>
    /// These declarations hold no state, and all marshaling logic sits in the helper classes the
    /// attributes reference.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.FocusInHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.FocusInHandlerWinRTTypeDetails))]
    public delegate void FocusInHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.FocusInEventArgs args);
    /// <summary>
    /// FocusOutEventArgs is a separate class from FocusInEventArgs, and each has its own empty
    /// default interface in EditorInterfaces.cs.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.FocusOutHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.FocusOutHandlerWinRTTypeDetails))]
    public delegate void FocusOutHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.FocusOutEventArgs args);
    /// <summary>
    /// This is the first of three hot-spot delegates, where click, double click and release each
    /// get their own delegate, args class and ABI helper.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.HotSpotClickHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.HotSpotClickHandlerWinRTTypeDetails))]
    public delegate void HotSpotClickHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.HotSpotClickEventArgs args);
    /// <summary>
    /// Its args class pairs with the empty IHotSpotDoubleClickEventArgs interface in
    /// EditorInterfaces.cs.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.HotSpotDoubleClickHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.HotSpotDoubleClickHandlerWinRTTypeDetails))]
    public delegate void HotSpotDoubleClickHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.HotSpotDoubleClickEventArgs args);
    /// <summary>
    /// This is the release variant of the hot-spot group and keeps the same (Editor, args) order as
    /// its siblings.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.HotSpotReleaseClickHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.HotSpotReleaseClickHandlerWinRTTypeDetails))]
    public delegate void HotSpotReleaseClickHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.HotSpotReleaseClickEventArgs args);
    /// <summary>
    /// Indicator click and indicator release are split into two delegates, in the same way as the
    /// hot-spot group.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.IndicatorClickHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.IndicatorClickHandlerWinRTTypeDetails))]
    public delegate void IndicatorClickHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.IndicatorClickEventArgs args);
    /// <summary>
    /// It follows the same three-attribute pattern as IndicatorClickHandler, and only the type
    /// names change.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.IndicatorReleaseHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.IndicatorReleaseHandlerWinRTTypeDetails))]
    public delegate void IndicatorReleaseHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.IndicatorReleaseEventArgs args);
    /// <summary>
    /// The global::-qualified WinUIEditor.KeyEventArgs keeps this signature bound to the editor's
    /// own args class, even in a consuming file that imports another namespace with a type of the
    /// same name.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.KeyHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.KeyHandlerWinRTTypeDetails))]
    public delegate void KeyHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.KeyEventArgs args);
    /// <summary>
    /// The typeof references compile only while ABI.WinUIEditor.MacroRecordHandler and its
    /// WinRTTypeDetails class exist under those exact names.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.MacroRecordHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.MacroRecordHandlerWinRTTypeDetails))]
    public delegate void MacroRecordHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.MacroRecordEventArgs args);
    /// <summary>
    /// Margin click and margin right click are separate delegates, each with its own args class.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.MarginClickHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.MarginClickHandlerWinRTTypeDetails))]
    public delegate void MarginClickHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.MarginClickEventArgs args);
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.MarginRightClickHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.MarginRightClickHandlerWinRTTypeDetails))]
    public delegate void MarginRightClickHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.MarginRightClickEventArgs args);
    /// <summary>
    /// Its args class is backed by the empty IModifiedEventArgs interface in EditorInterfaces.cs,
    /// like every args class used in this file.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.ModifiedHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.ModifiedHandlerWinRTTypeDetails))]
    public delegate void ModifiedHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.ModifiedEventArgs args);
    /// <summary>
    /// The name ModifyAttemptROHandler is kept as it stands, and its helper and type-details
    /// classes carry the same prefix.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.ModifyAttemptROHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.ModifyAttemptROHandlerWinRTTypeDetails))]
    public delegate void ModifyAttemptROHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.ModifyAttemptROEventArgs args);
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.NeedShownHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.NeedShownHandlerWinRTTypeDetails))]
    public delegate void NeedShownHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.NeedShownEventArgs args);
    /// <summary>
    /// Its handlers take the same (Editor, args) shape as every other delegate here, with
    /// PaintedEventArgs as the args.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.PaintedHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.PaintedHandlerWinRTTypeDetails))]
    public delegate void PaintedHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.PaintedEventArgs args);
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.StyleNeededHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.StyleNeededHandlerWinRTTypeDetails))]
    public delegate void StyleNeededHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.StyleNeededEventArgs args);
    /// <summary>
    /// The URIDropped spelling runs through the delegate, its args class, its helpers and the
    /// IURIDroppedEventArgs interface, so a rename has to cover all of them.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.URIDroppedHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.URIDroppedHandlerWinRTTypeDetails))]
    public delegate void URIDroppedHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.URIDroppedEventArgs args);
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.UpdateUIHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.UpdateUIHandlerWinRTTypeDetails))]
    public delegate void UpdateUIHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.UpdateUIEventArgs args);
    /// <summary>
    /// UserListSelectionHandler and AutoCSelectionHandler are distinct types with distinct args
    /// classes, so a handler is declared for one or the other.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.UserListSelectionHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.UserListSelectionHandlerWinRTTypeDetails))]
    public delegate void UserListSelectionHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.UserListSelectionEventArgs args);
    /// <summary>
    /// ZoomChangedHandler, the last delegate, follows the same attribute layout, so a new event's
    /// delegate can copy this pattern with its own helper and type-details names.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.ZoomChangedHandler))]
    [global::WinRT.WinRTExposedType(typeof(global::ABI.WinUIEditor.ZoomChangedHandlerWinRTTypeDetails))]
    public delegate void ZoomChangedHandler(global::WinUIEditor.Editor sender, global::WinUIEditor.ZoomChangedEventArgs args);
}
