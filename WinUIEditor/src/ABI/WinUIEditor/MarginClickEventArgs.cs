/*
 * Converts margin-click event-argument objects between their managed projection and native WinRT
 * pointers. The struct's static methods create marshalers or raw pointers under the
 * IMarginClickEventArgsMethods IID. They read pointers back through the projected class's own
 * FromAbi and apply the single-object conversions to each element of an array. The attribute class
 * builds a projected object when the runtime supplies a native inspectable.
 */
namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.Collections.Concurrent;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;
    using global::System.Runtime.InteropServices.Marshalling;
    using global::System.Threading;
    using global::WinRT;
    using global::WinRT.Interop;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public unsafe struct MarginClickEventArgs
    {
        /// <summary>
        /// A null argument yields a null reference rather than a marshaler; otherwise the object is
        /// marshaled for the IMarginClickEventArgsMethods IID.
        /// </summary>
        public static IObjectReference CreateMarshaler(global::WinUIEditor.MarginClickEventArgs obj) => obj is not null ? MarshalInspectable<global::WinUIEditor.MarginClickEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>((global::WinUIEditor.MarginClickEventArgs)obj, global::ABI.WinUIEditor.IMarginClickEventArgsMethods.IID) : null;
        public static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.MarginClickEventArgs obj) => MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IMarginClickEventArgsMethods.IID);

        /// <summary>
        /// A null reference returns the default zero pointer without reaching the helper.
        /// </summary>
        public static IntPtr GetAbi(IObjectReference value) => value is not null ? MarshalInterfaceHelper<object>.GetAbi(value) : default;

        public static global::WinUIEditor.MarginClickEventArgs FromAbi(IntPtr thisPtr) => global::WinUIEditor.MarginClickEventArgs.FromAbi(thisPtr);

        /// <summary>
        /// Null maps to IntPtr.Zero; otherwise Detach hands the new reference to the caller, who
        /// then owns it.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.MarginClickEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : IntPtr.Zero;
        /// <summary>
        /// Each element goes through CreateMarshaler2, so array elements are marshaled exactly as
        /// single objects are.
        /// </summary>
        public static MarshalInterfaceHelper<global::WinUIEditor.MarginClickEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.MarginClickEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickEventArgs>.GetAbiArray(box);
        public static global::WinUIEditor.MarginClickEventArgs[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickEventArgs>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.MarginClickEventArgs[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickEventArgs>.CopyAbiArray(array, box, FromAbi);
        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.MarginClickEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        /// <summary>
        /// Cleanup runs through the inspectable helper for object, the same helper CreateMarshaler2
        /// uses to build the reference.
        /// </summary>
        public static void DisposeMarshaler(IObjectReference value) => MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.MarginClickEventArgs>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(IntPtr abi) => MarshalInspectable<object>.DisposeAbi(abi);

        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    internal sealed class MarginClickEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Wraps the inspectable's object reference in a new projected MarginClickEventArgs.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.MarginClickEventArgs(inspectable.ObjRef);
    }
}
