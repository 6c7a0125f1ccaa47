/*
 * Static helpers that marshal the projected ModifyAttemptROEventArgs runtime class to and from
 * native pointers, both singly and in arrays. They use the WinRT MarshalInspectable and
 * MarshalInterfaceHelper helpers under the IModifyAttemptROEventArgsMethods IID.
 * ModifyAttemptROEventArgsRcwFactoryAttribute creates the projected object when the runtime wraps
 * a native instance.
 */
#pragma warning disable 0169 // The field 'xyz' is never used
#pragma warning disable 0649 // Field 'abc' is never assigned to, and will always have its default value 'null'

#nullable enable

using System;

#pragma warning disable CS0618
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct ModifyAttemptROEventArgs
    {
        /// <summary>
        /// A null object gives a null reference; any other object is marshaled for
        /// IModifyAttemptROEventArgsMethods.IID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.ModifyAttemptROEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.ModifyAttemptROEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, ABI.WinUIEditor.IModifyAttemptROEventArgsMethods.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.ModifyAttemptROEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, ABI.WinUIEditor.IModifyAttemptROEventArgsMethods.IID);
        /// <summary>
        /// A null reference yields a zero pointer instead of calling the helper.
        /// </summary>
        public static unsafe IntPtr GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : default;
        /// <summary>
        /// Forwards to the projected class's own FromAbi.
        /// </summary>
        public static global::WinUIEditor.ModifyAttemptROEventArgs FromAbi(IntPtr thisPtr) => global::WinUIEditor.ModifyAttemptROEventArgs.FromAbi(thisPtr);
        /// <summary>
        /// A null object gives a zero pointer; otherwise Detach hands the new reference to the
        /// caller, who releases it with DisposeAbi.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.ModifyAttemptROEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;
        /// <summary>
        /// Each element is marshaled with CreateMarshaler2; free the result with
        /// DisposeMarshalerArray.
        /// </summary>
        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.ModifyAttemptROEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROEventArgs>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.ModifyAttemptROEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROEventArgs>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.ModifyAttemptROEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Elements pass through FromManaged, so null entries become zero pointers and the others
        /// are detached references.
        /// </summary>
        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.ModifyAttemptROEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        /// <summary>
        /// Disposal uses the untyped inspectable helper, matching the one CreateMarshaler2 builds
        /// marshalers with.
        /// </summary>
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);
        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(IntPtr abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);
        public static unsafe void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class ModifyAttemptROEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Wraps the inspectable's object reference directly in a new projected
        /// ModifyAttemptROEventArgs.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.ModifyAttemptROEventArgs(inspectable.ObjRef);
    }
}
#pragma warning restore CS0618
