/*
 * Converts WinUIEditor.KeyEventArgs objects to and from their native Windows Runtime pointers,
 * marshaling outbound objects under the IKeyEventArgsMethods IID. The single-object helpers handle
 * null explicitly, and the array helpers apply them element by element.
 * KeyEventArgsRcwFactoryAttribute builds a projected KeyEventArgs around a native object when the
 * runtime needs a managed wrapper for it.
 */
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public unsafe struct KeyEventArgs
    {
        /// <summary>
        /// Null maps to a null reference here. GetAbi and FromManaged likewise map null to a zero
        /// pointer, so no caller has to test for null before marshaling.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.KeyEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.KeyEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IKeyEventArgsMethods.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.KeyEventArgs obj) => global::WinRT.MarshalInspectable<global::WinUIEditor.KeyEventArgs>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IKeyEventArgsMethods.IID);
        public static unsafe nint GetAbi(global::WinRT.IObjectReference value) => value is null ? default : global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyEventArgs>.GetAbi(value);
        /// <summary>
        /// Defers to the projected class's own FromAbi, so both conversion paths share one
        /// implementation.
        /// </summary>
        public static unsafe global::WinUIEditor.KeyEventArgs FromAbi(nint thisPtr) => global::WinUIEditor.KeyEventArgs.FromAbi(thisPtr);
        public static unsafe nint FromManaged(global::WinUIEditor.KeyEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;
        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.KeyEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static unsafe (int, nint) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyEventArgs>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.KeyEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyEventArgs>.FromAbiArray(box, FromAbi);
        public static unsafe void CopyAbiArray(global::WinUIEditor.KeyEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Each element is detached through FromManaged. A null element becomes a zero pointer, and
        /// every other element adds a reference that the result owns.
        /// </summary>
        public static unsafe (int, nint) FromManagedArray(global::WinUIEditor.KeyEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        public static unsafe void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<global::WinUIEditor.KeyEventArgs>.DisposeMarshaler(value);
        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyEventArgs>.DisposeMarshalerArray(array);
        public static unsafe void DisposeAbi(global::System.IntPtr abi) => global::WinRT.MarshalInspectable<global::WinUIEditor.KeyEventArgs>.DisposeAbi(abi);
        public static unsafe void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }
}
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class KeyEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Reuses the inspectable's existing object reference, so the new KeyEventArgs wraps the
        /// same native object rather than acquiring a separate one.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.KeyEventArgs(inspectable.ObjRef);
    }
}
