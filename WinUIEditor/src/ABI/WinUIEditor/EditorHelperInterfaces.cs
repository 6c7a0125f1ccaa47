// Written from the member list of WinUIEditor/Editor.cs and the ABI files beside it (names, types, Guids, slot order).
namespace ABI.WinUIEditor
{
    /// <summary>
    /// The runtime uses these default bodies when a WinRT object without a static implementation of
    /// the projected interface is cast to it. Each member forwards to the static helper class of
    /// the same name with a Methods suffix, passing the object's native reference for the projected
    /// interface.
    /// </summary>
    [global::System.Runtime.InteropServices.DynamicInterfaceCastableImplementation]
    [global::System.Runtime.InteropServices.Guid("1283AC1D-356C-5191-ACCA-891CBA979D38")]
    internal interface ICodeEditorControl : global::WinUIEditor.ICodeEditorControl
    {
        /// <summary>
        /// Reads vtable slot 6 through ICodeEditorControlMethods.get_Editor. A failing HRESULT is
        /// thrown as an exception, and the returned pointer is released once it has been wrapped as
        /// an Editor.
        /// </summary>
        global::WinUIEditor.Editor global::WinUIEditor.ICodeEditorControl.Editor => global::ABI.WinUIEditor.ICodeEditorControlMethods.get_Editor(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.ICodeEditorControl).TypeHandle));
        /// <summary>
        /// The getter and setter map to slots 7 and 8. The string crosses as a native string
        /// handle, which the helper frees in a finally block whether the call succeeds or fails.
        /// </summary>
        string global::WinUIEditor.ICodeEditorControl.HighlightingLanguage
        {
            // Each read is a new native call, and nothing here caches the language string.
            get => global::ABI.WinUIEditor.ICodeEditorControlMethods.get_HighlightingLanguage(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.ICodeEditorControl).TypeHandle));
            // The value is converted with MarshalString.FromManaged before the slot 8 call, and
            // that temporary handle is disposed afterwards even if the call throws.
            set => global::ABI.WinUIEditor.ICodeEditorControlMethods.set_HighlightingLanguage(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.ICodeEditorControl).TypeHandle), value);
        }
        /// <summary>
        /// These event accessors keep no handler list of their own. They get an event-source helper
        /// for the object reference, pass this as its owner, and hand subscription to it.
        /// </summary>
        event global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme> global::WinUIEditor.ICodeEditorControl.DefaultColorsChanged
        {
            add => global::ABI.WinUIEditor.ICodeEditorControlMethods.Get_DefaultColorsChanged2(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.ICodeEditorControl).TypeHandle), this).Subscribe(value);
            remove => global::ABI.WinUIEditor.ICodeEditorControlMethods.Get_DefaultColorsChanged2(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.ICodeEditorControl).TypeHandle), this).Unsubscribe(value);
        }
        /// <summary>
        /// Built the same way as DefaultColorsChanged, but through Get_SyntaxHighlightingApplied2;
        /// handlers receive an ElementTheme as their argument.
        /// </summary>
        event global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme> global::WinUIEditor.ICodeEditorControl.SyntaxHighlightingApplied
        {
            add => global::ABI.WinUIEditor.ICodeEditorControlMethods.Get_SyntaxHighlightingApplied2(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.ICodeEditorControl).TypeHandle), this).Subscribe(value);
            remove => global::ABI.WinUIEditor.ICodeEditorControlMethods.Get_SyntaxHighlightingApplied2(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.ICodeEditorControl).TypeHandle), this).Unsubscribe(value);
        }
        /// <summary>
        /// These are parameterless calls at slots 13 and 14 that return only an HRESULT. Check
        /// throws on failure and keeps the object reference alive until the native call has
        /// returned.
        /// </summary>
        void global::WinUIEditor.ICodeEditorControl.ApplyDefaultsToDocument() => global::ABI.WinUIEditor.ICodeEditorControlMethods.ApplyDefaultsToDocument(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.ICodeEditorControl).TypeHandle));
        void global::WinUIEditor.ICodeEditorControl.ResetLexer() => global::ABI.WinUIEditor.ICodeEditorControlMethods.ResetLexer(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.ICodeEditorControl).TypeHandle));
    }
    /// <summary>
    /// This Guid matches the IID in IAutoCSelectionChangeEventArgsMethods, and that match ties the
    /// projected interface to the native one.
    /// </summary>
    [global::System.Runtime.InteropServices.DynamicInterfaceCastableImplementation]
    [global::System.Runtime.InteropServices.Guid("CB8A52A2-8244-52FB-8171-907920A01CC9")]
    internal interface IAutoCSelectionChangeEventArgs : global::WinUIEditor.IAutoCSelectionChangeEventArgs
    {
        /// <summary>
        /// Slots are ListType 6, Position 7, Text 8 and TextAsBuffer 9. This interface has no Ch,
        /// so the shared names sit one slot lower than in IAutoCSelectionEventArgs, for example
        /// Position at 7 here versus 8 there.
        /// </summary>
        int global::WinUIEditor.IAutoCSelectionChangeEventArgs.ListType => global::ABI.WinUIEditor.IAutoCSelectionChangeEventArgsMethods.get_ListType(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IAutoCSelectionChangeEventArgs).TypeHandle));
        int global::WinUIEditor.IAutoCSelectionChangeEventArgs.Position => global::ABI.WinUIEditor.IAutoCSelectionChangeEventArgsMethods.get_Position(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IAutoCSelectionChangeEventArgs).TypeHandle));
        /// <summary>
        /// Text is copied into a managed string and the native handle is freed. TextAsBuffer
        /// instead returns an IBuffer wrapper built from the returned interface pointer.
        /// </summary>
        string global::WinUIEditor.IAutoCSelectionChangeEventArgs.Text => global::ABI.WinUIEditor.IAutoCSelectionChangeEventArgsMethods.get_Text(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IAutoCSelectionChangeEventArgs).TypeHandle));
        global::Windows.Storage.Streams.IBuffer global::WinUIEditor.IAutoCSelectionChangeEventArgs.TextAsBuffer => global::ABI.WinUIEditor.IAutoCSelectionChangeEventArgsMethods.get_TextAsBuffer(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IAutoCSelectionChangeEventArgs).TypeHandle));
    }
    [global::System.Runtime.InteropServices.DynamicInterfaceCastableImplementation]
    [global::System.Runtime.InteropServices.Guid("36C20A6F-BB6D-5C98-8D89-2F95907A15ED")]
    internal interface IAutoCSelectionEventArgs : global::WinUIEditor.IAutoCSelectionEventArgs
    {
        /// <summary>
        /// Slots are Ch 6, ListCompletionMethod 7, Position 8, Text 9 and TextAsBuffer 10, the same
        /// layout IAutoCCompletedEventArgsMethods uses.
        /// </summary>
        int global::WinUIEditor.IAutoCSelectionEventArgs.Ch => global::ABI.WinUIEditor.IAutoCSelectionEventArgsMethods.get_Ch(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IAutoCSelectionEventArgs).TypeHandle));
        /// <summary>
        /// The native slot writes straight into a CompletionMethods variable through a pointer,
        /// with no conversion, so the enum's underlying size has to match what the native side
        /// writes.
        /// </summary>
        global::WinUIEditor.CompletionMethods global::WinUIEditor.IAutoCSelectionEventArgs.ListCompletionMethod => global::ABI.WinUIEditor.IAutoCSelectionEventArgsMethods.get_ListCompletionMethod(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IAutoCSelectionEventArgs).TypeHandle));
        int global::WinUIEditor.IAutoCSelectionEventArgs.Position => global::ABI.WinUIEditor.IAutoCSelectionEventArgsMethods.get_Position(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IAutoCSelectionEventArgs).TypeHandle));
        string global::WinUIEditor.IAutoCSelectionEventArgs.Text => global::ABI.WinUIEditor.IAutoCSelectionEventArgsMethods.get_Text(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IAutoCSelectionEventArgs).TypeHandle));
        global::Windows.Storage.Streams.IBuffer global::WinUIEditor.IAutoCSelectionEventArgs.TextAsBuffer => global::ABI.WinUIEditor.IAutoCSelectionEventArgsMethods.get_TextAsBuffer(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IAutoCSelectionEventArgs).TypeHandle));
    }
    /// <summary>
    /// Position is the only member, at slot 6.
    /// </summary>
    [global::System.Runtime.InteropServices.DynamicInterfaceCastableImplementation]
    [global::System.Runtime.InteropServices.Guid("1B7A22B2-2515-598D-9D7D-FA95CBB94392")]
    internal interface ICallTipClickEventArgs : global::WinUIEditor.ICallTipClickEventArgs
    {
        int global::WinUIEditor.ICallTipClickEventArgs.Position => global::ABI.WinUIEditor.ICallTipClickEventArgsMethods.get_Position(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.ICallTipClickEventArgs).TypeHandle));
    }
    [global::System.Runtime.InteropServices.DynamicInterfaceCastableImplementation]
    [global::System.Runtime.InteropServices.Guid("075BD1B1-DEEA-5958-8C69-BDDB2FCB7776")]
    internal interface ICharAddedEventArgs : global::WinUIEditor.ICharAddedEventArgs
    {
        /// <summary>
        /// Ch is at slot 6 and CharacterSource at slot 7. Both come back as plain ints, and this
        /// code maps neither to an enum.
        /// </summary>
        int global::WinUIEditor.ICharAddedEventArgs.Ch => global::ABI.WinUIEditor.ICharAddedEventArgsMethods.get_Ch(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.ICharAddedEventArgs).TypeHandle));
        int global::WinUIEditor.ICharAddedEventArgs.CharacterSource => global::ABI.WinUIEditor.ICharAddedEventArgsMethods.get_CharacterSource(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.ICharAddedEventArgs).TypeHandle));
    }
    [global::System.Runtime.InteropServices.DynamicInterfaceCastableImplementation]
    [global::System.Runtime.InteropServices.Guid("13D2F457-599C-54E8-8E53-44676F8E3E60")]
    internal interface IDoubleClickEventArgs : global::WinUIEditor.IDoubleClickEventArgs
    {
        int global::WinUIEditor.IDoubleClickEventArgs.Line => global::ABI.WinUIEditor.IDoubleClickEventArgsMethods.get_Line(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IDoubleClickEventArgs).TypeHandle));
        int global::WinUIEditor.IDoubleClickEventArgs.Modifiers => global::ABI.WinUIEditor.IDoubleClickEventArgsMethods.get_Modifiers(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IDoubleClickEventArgs).TypeHandle));
        int global::WinUIEditor.IDoubleClickEventArgs.Position => global::ABI.WinUIEditor.IDoubleClickEventArgsMethods.get_Position(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IDoubleClickEventArgs).TypeHandle));
    }
    /// <summary>
    /// This interface has the same slot layout as IDwellStartEventArgs but a Guid of its own, so
    /// the two casts resolve to different native interfaces.
    /// </summary>
    [global::System.Runtime.InteropServices.DynamicInterfaceCastableImplementation]
    [global::System.Runtime.InteropServices.Guid("8818EF05-7DB9-5C73-905B-388924FBA2AC")]
    internal interface IDwellEndEventArgs : global::WinUIEditor.IDwellEndEventArgs
    {
        /// <summary>
        /// Slots are Position 6, X 7 and Y 8. Each read is a separate native call, so copy a value
        /// to a local if you use it repeatedly.
        /// </summary>
        int global::WinUIEditor.IDwellEndEventArgs.Position => global::ABI.WinUIEditor.IDwellEndEventArgsMethods.get_Position(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IDwellEndEventArgs).TypeHandle));
        int global::WinUIEditor.IDwellEndEventArgs.X => global::ABI.WinUIEditor.IDwellEndEventArgsMethods.get_X(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IDwellEndEventArgs).TypeHandle));
        int global::WinUIEditor.IDwellEndEventArgs.Y => global::ABI.WinUIEditor.IDwellEndEventArgsMethods.get_Y(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IDwellEndEventArgs).TypeHandle));
    }
    [global::System.Runtime.InteropServices.DynamicInterfaceCastableImplementation]
    [global::System.Runtime.InteropServices.Guid("A4795D3A-C907-5A53-AC62-120047B25B58")]
    internal interface IDwellStartEventArgs : global::WinUIEditor.IDwellStartEventArgs
    {
        /// <summary>
        /// The slots match IDwellEndEventArgs. X and Y come back as ints, and no unit conversion is
        /// done here.
        /// </summary>
        int global::WinUIEditor.IDwellStartEventArgs.Position => global::ABI.WinUIEditor.IDwellStartEventArgsMethods.get_Position(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IDwellStartEventArgs).TypeHandle));
        int global::WinUIEditor.IDwellStartEventArgs.X => global::ABI.WinUIEditor.IDwellStartEventArgsMethods.get_X(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IDwellStartEventArgs).TypeHandle));
        int global::WinUIEditor.IDwellStartEventArgs.Y => global::ABI.WinUIEditor.IDwellStartEventArgsMethods.get_Y(((global::WinRT.IWinRTObject)this).GetObjectReferenceForType(typeof(global::WinUIEditor.IDwellStartEventArgs).TypeHandle));
    }
}
