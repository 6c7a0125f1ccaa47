/*
 * Marshals margin right-click event-argument objects between managed projections and native WinRT
 * pointers. Outgoing calls build references under the IMarginRightClickEventArgsMethods IID and
 * can detach them as raw pointers. Incoming pointers are turned into projected objects by the
 * projected class's FromAbi. The array methods repeat those single-object conversions element by
 * element. The attribute class creates the projected object from an inspectable supplied by the
 * runtime.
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
    public unsafe struct MarginRightClickEventArgs
    {
        /// <summary>
        /// Null input gives a null reference; non-null objects are marshaled for the
        /// IMarginRightClickEventArgsMethods IID.
        /// </summary>
        public static IObjectReference CreateMarshaler(global::WinUIEditor.MarginRightClickEventArgs obj) => obj is not null ? MarshalInspectable<global::WinUIEditor.MarginRightClickEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>((global::WinUIEditor.MarginRightClickEventArgs)obj, global::ABI.WinUIEditor.IMarginRightClickEventArgsMethods.IID) : null;
        public static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.MarginRightClickEventArgs obj) => MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IMarginRightClickEventArgsMethods.IID);

        /// <summary>
        /// Returns the default zero pointer for a null reference instead of calling the helper.
        /// </summary>
        public static IntPtr GetAbi(IObjectReference value) => value is not null ? MarshalInterfaceHelper<object>.GetAbi(value) : default;

        public static global::WinUIEditor.MarginRightClickEventArgs FromAbi(IntPtr thisPtr) => global::WinUIEditor.MarginRightClickEventArgs.FromAbi(thisPtr);

        /// <summary>
        /// A null object becomes IntPtr.Zero; otherwise the detached pointer holds a reference that
        /// now belongs to the caller.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.MarginRightClickEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : IntPtr.Zero;
        public static MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.MarginRightClickEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickEventArgs>.GetAbiArray(box);
        public static global::WinUIEditor.MarginRightClickEventArgs[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickEventArgs>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.MarginRightClickEventArgs[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Elements are converted one at a time through FromManaged, so a null element becomes a
        /// zero pointer as in the single case.
        /// </summary>
        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.MarginRightClickEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshaler(IObjectReference value) => MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickEventArgs>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickEventArgs>.DisposeMarshalerArray(array);
        /// <summary>
        /// Releases a raw pointer through the inspectable helper for object, the counterpart of the
        /// reference produced by CreateMarshaler2.
        /// </summary>
        public static void DisposeAbi(IntPtr abi) => MarshalInspectable<object>.DisposeAbi(abi);

        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    internal sealed class MarginRightClickEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Builds the projected MarginRightClickEventArgs around the inspectable's object
        /// reference.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.MarginRightClickEventArgs(inspectable.ObjRef);
    }
}
