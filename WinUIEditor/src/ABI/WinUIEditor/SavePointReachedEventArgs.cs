/*
 * Converts SavePointReachedEventArgs between projected objects and native interface pointers,
 * keyed on the ISavePointReachedEventArgsMethods IID. The struct has no fields and only groups
 * static helpers. Outgoing conversion goes through CreateMarshaler, CreateMarshaler2 or
 * FromManaged, each of which maps null to null or IntPtr.Zero except CreateMarshaler2. Incoming
 * pointers are handed to the projected type's own FromAbi. Array helpers apply these per element,
 * and SavePointReachedEventArgsRcwFactoryAttribute creates the projected object from an
 * IInspectable's object reference.
 */
#pragma warning disable 
namespace ABI.WinUIEditor {
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct SavePointReachedEventArgs
    {
        /// <summary>
        /// Null input yields null without creating a marshaler.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.SavePointReachedEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.SavePointReachedEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, ISavePointReachedEventArgsMethods.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.SavePointReachedEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, ISavePointReachedEventArgsMethods.IID);
        /// <summary>
        /// IntPtr.Zero for a null reference.
        /// </summary>
        public static global::System.IntPtr GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : global::System.IntPtr.Zero;
        /// <summary>
        /// Delegates to the projected type's own FromAbi.
        /// </summary>
        public static global::WinUIEditor.SavePointReachedEventArgs FromAbi(global::System.IntPtr thisPtr) => global::WinUIEditor.SavePointReachedEventArgs.FromAbi(thisPtr);
        /// <summary>
        /// Null gives IntPtr.Zero. Otherwise the detached reference is handed over and the caller
        /// must release it, for example with DisposeAbi.
        /// </summary>
        public static global::System.IntPtr FromManaged(global::WinUIEditor.SavePointReachedEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : global::System.IntPtr.Zero;
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.SavePointReachedEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, global::System.IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedEventArgs>.GetAbiArray(box);
        /// <summary>
        /// Each native element is converted with FromAbi.
        /// </summary>
        public static global::WinUIEditor.SavePointReachedEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedEventArgs>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.SavePointReachedEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Each element goes through FromManaged, so null elements become IntPtr.Zero.
        /// </summary>
        public static (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.SavePointReachedEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedEventArgs>.DisposeMarshalerArray(array);
        /// <summary>
        /// Releases a pointer of the kind FromManaged returns, via the general inspectable helper.
        /// </summary>
        public static void DisposeAbi(global::System.IntPtr abi) { global::WinRT.MarshalInspectable<object>.DisposeAbi(abi) ; }
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class SavePointReachedEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Builds the projected SavePointReachedEventArgs around the object reference inside
        /// inspectable.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            return new global::WinUIEditor.SavePointReachedEventArgs(inspectable.ObjRef);
        }
    }
}
#pragma warning restore 
