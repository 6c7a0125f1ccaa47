/*
 * Marshals the projected NeedShownEventArgs class to and from raw interface pointers for Windows
 * Runtime calls. The single-value methods set the rules for null and ownership, and the array
 * methods reuse them for each element. An RCW factory attribute builds a projected
 * NeedShownEventArgs around an existing inspectable.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Windows.Foundation;
using Windows.UI.Xaml.Interop;
using WinRT;
using WinRT.Interop;
namespace ABI.WinUIEditor
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct NeedShownEventArgs
    {
        /// <summary>
        /// Null gives a null reference; otherwise the object is marshaled against the
        /// INeedShownEventArgsMethods IID.
        /// </summary>
        public static IObjectReference CreateMarshaler(global::WinUIEditor.NeedShownEventArgs obj) => obj is not null ? MarshalInspectable<global::WinUIEditor.NeedShownEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.INeedShownEventArgsMethods.IID) : null;
        /// <summary>
        /// Unlike CreateMarshaler, null is not checked here and goes on to MarshalInspectable.
        /// </summary>
        public static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.NeedShownEventArgs obj) => MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.INeedShownEventArgsMethods.IID);
        /// <summary>
        /// A null reference maps to a zero pointer and never reaches the helper.
        /// </summary>
        public static IntPtr GetAbi(IObjectReference value) => value is not null ? MarshalInterfaceHelper<object>.GetAbi(value) : (nint)0;
        /// <summary>
        /// The conversion itself lives in the projected class's own FromAbi.
        /// </summary>
        public static global::WinUIEditor.NeedShownEventArgs FromAbi(IntPtr thisPtr) => global::WinUIEditor.NeedShownEventArgs.FromAbi(thisPtr);
        /// <summary>
        /// Null becomes a zero pointer; otherwise the detached pointer belongs to the receiver,
        /// which frees it through DisposeAbi.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.NeedShownEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : (nint)0;
        public static MarshalInterfaceHelper<global::WinUIEditor.NeedShownEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.NeedShownEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.NeedShownEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.NeedShownEventArgs>.GetAbiArray(box);
        public static global::WinUIEditor.NeedShownEventArgs[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.NeedShownEventArgs>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.NeedShownEventArgs[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.NeedShownEventArgs>.CopyAbiArray(array, box, FromAbi);
        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.NeedShownEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.NeedShownEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshaler(IObjectReference value) => MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.NeedShownEventArgs>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.NeedShownEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(IntPtr abi) => MarshalInspectable<object>.DisposeAbi(abi);
        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);
    }
}
namespace ABI.WinUIEditor
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class NeedShownEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Wraps the inspectable's existing object reference, so the projected instance shares the
        /// same native object instead of creating another.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.NeedShownEventArgs(inspectable.ObjRef);
    }
}
