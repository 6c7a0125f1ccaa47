/*
 * Marshals the editor's URI-dropped event arguments between the projected URIDroppedEventArgs
 * class and native pointers, presenting them under the interface IURIDroppedEventArgsMethods.IID.
 * The struct has no fields. CreateMarshaler, GetAbi and FromManaged turn null into a null
 * reference or a zero pointer. Array methods apply the single-object conversions to each element,
 * FromAbi defers to the projected class's own FromAbi, and disposal uses
 * MarshalInspectable<object>.
 */
#pragma warning disable 0169 // The field 'xxx' is never used
#pragma warning disable 0414 // The field 'xxx' is assigned but its value is never used
#pragma warning disable 8305 // Type is for evaluation purposes only and is subject to change or removal in future updates.

namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct URIDroppedEventArgs
    {
        /// <summary>
        /// A null object yields a null marshaler; otherwise it is marshaled as the
        /// IURIDroppedEventArgsMethods.IID interface.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.URIDroppedEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.URIDroppedEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IURIDroppedEventArgsMethods.IID, true) : null;
        /// <summary>
        /// No null check of its own; FromManaged filters null before calling it.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.URIDroppedEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IURIDroppedEventArgsMethods.IID, true);
        /// <summary>
        /// Null gives a zero pointer without calling the helper.
        /// </summary>
        public static nint GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : default;
        public static global::WinUIEditor.URIDroppedEventArgs FromAbi(nint thisPtr) => global::WinUIEditor.URIDroppedEventArgs.FromAbi(thisPtr);
        /// <summary>
        /// Null maps to a zero pointer; otherwise the detached pointer is owned by the caller and
        /// freed with DisposeAbi.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.URIDroppedEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;

        /// <summary>
        /// Marshals each element with CreateMarshaler2; release it with DisposeMarshalerArray.
        /// </summary>
        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.URIDroppedEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static unsafe (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedEventArgs>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.URIDroppedEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedEventArgs>.FromAbiArray(box, FromAbi);
        public static unsafe void CopyAbiArray(global::WinUIEditor.URIDroppedEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Each element goes through FromManaged, so null elements end up as zero pointers in the
        /// buffer.
        /// </summary>
        public static unsafe (int length, nint data) FromManagedArray(global::WinUIEditor.URIDroppedEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedEventArgs>.FromManagedArray(array, (o) => FromManaged(o));

        public static unsafe void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);
        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);
        public static unsafe void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }
}
