/*
 * Converts SavePointLeftEventArgs between projected objects and native interface pointers. The
 * struct has no instance state and serves only as a holder for static helpers. Single values go
 * out through CreateMarshaler, CreateMarshaler2 or FromManaged against the
 * ISavePointLeftEventArgsMethods IID, and they come back through the projected type's own FromAbi.
 * The array helpers repeat those conversions for each element.
 * SavePointLeftEventArgsRcwFactoryAttribute builds the projected object when the runtime holds
 * only an IInspectable.
 */
#pragma warning disable 
namespace ABI.WinUIEditor {
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct SavePointLeftEventArgs
    {
        /// <summary>
        /// A null argument returns null without calling the marshaler.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.SavePointLeftEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.SavePointLeftEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, ISavePointLeftEventArgsMethods.IID) : null;
        /// <summary>
        /// Has no null check of its own, so a null argument is passed straight to
        /// MarshalInspectable.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.SavePointLeftEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, ISavePointLeftEventArgsMethods.IID);
        /// <summary>
        /// A null reference maps to IntPtr.Zero instead of being passed to the helper.
        /// </summary>
        public static global::System.IntPtr GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : global::System.IntPtr.Zero;
        /// <summary>
        /// Forwards to the projected type's own FromAbi.
        /// </summary>
        public static global::WinUIEditor.SavePointLeftEventArgs FromAbi(global::System.IntPtr thisPtr) => global::WinUIEditor.SavePointLeftEventArgs.FromAbi(thisPtr);
        /// <summary>
        /// Null becomes IntPtr.Zero. Otherwise the marshaler's reference is detached and the caller
        /// owns it, to be released with DisposeAbi.
        /// </summary>
        public static global::System.IntPtr FromManaged(global::WinUIEditor.SavePointLeftEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : global::System.IntPtr.Zero;
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.SavePointLeftEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, global::System.IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftEventArgs>.GetAbiArray(box);
        /// <summary>
        /// Each native element is converted back with FromAbi.
        /// </summary>
        public static global::WinUIEditor.SavePointLeftEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftEventArgs>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.SavePointLeftEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftEventArgs>.CopyAbiArray(array, box, FromAbi);
        public static (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.SavePointLeftEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftEventArgs>.DisposeMarshalerArray(array);
        /// <summary>
        /// Releases a pointer of the kind FromManaged returns, through the general inspectable
        /// helper.
        /// </summary>
        public static void DisposeAbi(global::System.IntPtr abi) { global::WinRT.MarshalInspectable<object>.DisposeAbi(abi) ; }
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class SavePointLeftEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Wraps the object reference carried by inspectable in a new projected
        /// SavePointLeftEventArgs.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            return new global::WinUIEditor.SavePointLeftEventArgs(inspectable.ObjRef);
        }
    }
}
#pragma warning restore 
