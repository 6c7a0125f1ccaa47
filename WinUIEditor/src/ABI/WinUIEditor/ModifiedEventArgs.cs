/*
 * Static helpers that marshal the projected ModifiedEventArgs runtime class to and from native
 * pointers, as single values and as arrays. They route through the WinRT MarshalInspectable and
 * MarshalInterfaceHelper helpers under the IModifiedEventArgsMethods IID.
 * ModifiedEventArgsRcwFactoryAttribute builds the projected object when the runtime wraps a native
 * instance.
 */
#pragma warning disable 0169 // The field 'xyz' is never used
#pragma warning disable 0649 // Field 'abc' is never assigned to, and will always have its default value 'null'

#nullable enable

using System;

#pragma warning disable CS0618
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct ModifiedEventArgs
    {
        /// <summary>
        /// A null object gives a null reference; otherwise the object is marshaled for
        /// IModifiedEventArgsMethods.IID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.ModifiedEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.ModifiedEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, ABI.WinUIEditor.IModifiedEventArgsMethods.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.ModifiedEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, ABI.WinUIEditor.IModifiedEventArgsMethods.IID);
        /// <summary>
        /// A null reference gives a zero pointer.
        /// </summary>
        public static unsafe IntPtr GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : default;
        /// <summary>
        /// Forwards to the projected class's own FromAbi, which Do_Abi_Invoke in ModifiedHandler
        /// uses for its args.
        /// </summary>
        public static global::WinUIEditor.ModifiedEventArgs FromAbi(IntPtr thisPtr) => global::WinUIEditor.ModifiedEventArgs.FromAbi(thisPtr);
        /// <summary>
        /// A null object gives a zero pointer; otherwise Detach passes the new reference to the
        /// caller, who releases it with DisposeAbi.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.ModifiedEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;
        /// <summary>
        /// Each element is marshaled with CreateMarshaler2; release the result with
        /// DisposeMarshalerArray.
        /// </summary>
        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.ModifiedEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedEventArgs>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.ModifiedEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedEventArgs>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.ModifiedEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Elements go through FromManaged, so null entries become zero pointers.
        /// </summary>
        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.ModifiedEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        /// <summary>
        /// Disposal uses the untyped inspectable helper, the same one CreateMarshaler2 uses to
        /// build marshalers.
        /// </summary>
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);
        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(IntPtr abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);
        public static unsafe void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class ModifiedEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Wraps the inspectable's object reference directly in a new projected ModifiedEventArgs.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.ModifiedEventArgs(inspectable.ObjRef);
    }
}
#pragma warning restore CS0618
