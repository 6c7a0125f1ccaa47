/*
 * Static helpers that convert the projected PaintedEventArgs class to and from raw interface
 * pointers for Windows Runtime calls, with the array methods reusing the single-value conversions
 * per element. An RCW factory attribute wraps an existing inspectable in a new projected
 * PaintedEventArgs.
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
    public struct PaintedEventArgs
    {
        /// <summary>
        /// Null yields a null reference; otherwise the object is marshaled against the
        /// IPaintedEventArgsMethods IID.
        /// </summary>
        public static IObjectReference CreateMarshaler(global::WinUIEditor.PaintedEventArgs obj) => obj is not null ? MarshalInspectable<global::WinUIEditor.PaintedEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IPaintedEventArgsMethods.IID) : null;
        /// <summary>
        /// No null check is made here, unlike CreateMarshaler; the value goes on to
        /// MarshalInspectable as given.
        /// </summary>
        public static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.PaintedEventArgs obj) => MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IPaintedEventArgsMethods.IID);
        /// <summary>
        /// A null reference gives a zero pointer instead of calling the helper.
        /// </summary>
        public static IntPtr GetAbi(IObjectReference value) => value is not null ? MarshalInterfaceHelper<object>.GetAbi(value) : (nint)0;
        /// <summary>
        /// Leaves the conversion to the projected class's own FromAbi.
        /// </summary>
        public static global::WinUIEditor.PaintedEventArgs FromAbi(IntPtr thisPtr) => global::WinUIEditor.PaintedEventArgs.FromAbi(thisPtr);
        /// <summary>
        /// Null gives a zero pointer; otherwise the detached pointer is owned by the receiver and
        /// released through DisposeAbi.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.PaintedEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : (nint)0;
        public static MarshalInterfaceHelper<global::WinUIEditor.PaintedEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.PaintedEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.PaintedEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.PaintedEventArgs>.GetAbiArray(box);
        public static global::WinUIEditor.PaintedEventArgs[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.PaintedEventArgs>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.PaintedEventArgs[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.PaintedEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Each element is converted with FromManaged, so null elements become zero pointers.
        /// </summary>
        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.PaintedEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.PaintedEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshaler(IObjectReference value) => MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.PaintedEventArgs>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.PaintedEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(IntPtr abi) => MarshalInspectable<object>.DisposeAbi(abi);
        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);
    }
}
namespace ABI.WinUIEditor
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class PaintedEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Builds the projected PaintedEventArgs around the inspectable's existing object
        /// reference, so both refer to the same native object.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.PaintedEventArgs(inspectable.ObjRef);
    }
}
