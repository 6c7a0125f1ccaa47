/*
 * Marshals WinUIEditor.MacroRecordEventArgs objects to and from native Windows Runtime pointers,
 * using the IMacroRecordEventArgsMethods IID for outbound objects. The single-object helpers map
 * null to a null reference or a zero pointer, and the array helpers run those helpers on each
 * element. MacroRecordEventArgsRcwFactoryAttribute creates the projected MacroRecordEventArgs when
 * a native instance needs a managed wrapper.
 */
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public unsafe struct MacroRecordEventArgs
    {
        /// <summary>
        /// Null input yields null rather than a marshaler. CreateMarshaler2 performs no such check,
        /// so callers passing null should use this method or FromManaged instead.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.MacroRecordEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.MacroRecordEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IMacroRecordEventArgsMethods.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.MacroRecordEventArgs obj) => global::WinRT.MarshalInspectable<global::WinUIEditor.MacroRecordEventArgs>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IMacroRecordEventArgsMethods.IID);
        public static unsafe nint GetAbi(global::WinRT.IObjectReference value) => value is null ? default : global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MacroRecordEventArgs>.GetAbi(value);
        /// <summary>
        /// Forwards to the projected class's FromAbi, so one conversion serves both entry points.
        /// </summary>
        public static unsafe global::WinUIEditor.MacroRecordEventArgs FromAbi(nint thisPtr) => global::WinUIEditor.MacroRecordEventArgs.FromAbi(thisPtr);
        public static unsafe nint FromManaged(global::WinUIEditor.MacroRecordEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;
        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MacroRecordEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.MacroRecordEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MacroRecordEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static unsafe (int, nint) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MacroRecordEventArgs>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.MacroRecordEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MacroRecordEventArgs>.FromAbiArray(box, FromAbi);
        public static unsafe void CopyAbiArray(global::WinUIEditor.MacroRecordEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MacroRecordEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Converts every element with FromManaged, so a null element becomes a zero pointer and
        /// each non-null element contributes its own detached reference.
        /// </summary>
        public static unsafe (int, nint) FromManagedArray(global::WinUIEditor.MacroRecordEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MacroRecordEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        public static unsafe void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<global::WinUIEditor.MacroRecordEventArgs>.DisposeMarshaler(value);
        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MacroRecordEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MacroRecordEventArgs>.DisposeMarshalerArray(array);
        /// <summary>
        /// Releases a pointer that FromManaged produced, which ends the reference that Detach
        /// handed to the caller.
        /// </summary>
        public static unsafe void DisposeAbi(global::System.IntPtr abi) => global::WinRT.MarshalInspectable<global::WinUIEditor.MacroRecordEventArgs>.DisposeAbi(abi);
        public static unsafe void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }
}
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class MacroRecordEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Wraps the inspectable's existing object reference rather than querying for a new one, so
        /// the projected object and the inspectable refer to the same native instance.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.MacroRecordEventArgs(inspectable.ObjRef);
    }
}
