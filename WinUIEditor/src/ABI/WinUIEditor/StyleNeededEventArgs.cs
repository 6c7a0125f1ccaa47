/*
 * Marshals the editor's style-needed event arguments between the projected StyleNeededEventArgs
 * class and native pointers, presenting them under the interface IStyleNeededEventArgsMethods.IID.
 * The struct holds no state. CreateMarshaler, GetAbi and FromManaged turn null into a null
 * reference or a zero pointer, and the array methods map each element through the single-object
 * methods. FromAbi hands the pointer to the projected class's own FromAbi, and disposal goes
 * through MarshalInspectable<object>.
 */
#pragma warning disable 0169 // The field 'xxx' is never used
#pragma warning disable 0414 // The field 'xxx' is assigned but its value is never used
#pragma warning disable 8305 // Type is for evaluation purposes only and is subject to change or removal in future updates.

namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct StyleNeededEventArgs
    {
        /// <summary>
        /// Null gives a null marshaler; otherwise the object is marshaled as the interface
        /// identified by IStyleNeededEventArgsMethods.IID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.StyleNeededEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.StyleNeededEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IStyleNeededEventArgsMethods.IID, true) : null;
        /// <summary>
        /// There is no null check here; FromManaged checks for null before calling it.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.StyleNeededEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IStyleNeededEventArgsMethods.IID, true);
        /// <summary>
        /// A null reference gives a zero pointer without calling the helper.
        /// </summary>
        public static nint GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : default;
        public static global::WinUIEditor.StyleNeededEventArgs FromAbi(nint thisPtr) => global::WinUIEditor.StyleNeededEventArgs.FromAbi(thisPtr);
        /// <summary>
        /// Null becomes a zero pointer; otherwise Detach hands the caller a pointer that it owns
        /// and releases with DisposeAbi.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.StyleNeededEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;

        /// <summary>
        /// Each element goes through CreateMarshaler2; the result is released with
        /// DisposeMarshalerArray.
        /// </summary>
        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.StyleNeededEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static unsafe (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededEventArgs>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.StyleNeededEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededEventArgs>.FromAbiArray(box, FromAbi);
        public static unsafe void CopyAbiArray(global::WinUIEditor.StyleNeededEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Each element goes through FromManaged, so a null element becomes a zero pointer in the
        /// returned buffer.
        /// </summary>
        public static unsafe (int length, nint data) FromManagedArray(global::WinUIEditor.StyleNeededEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededEventArgs>.FromManagedArray(array, (o) => FromManaged(o));

        public static unsafe void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);
        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);
        public static unsafe void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }
}
