/*
 * Converts the projected ZoomChangedEventArgs class to and from native pointers under the
 * IZoomChangedEventArgs interface identity. ZoomChangedHandler's Do_Abi_Invoke uses FromAbi here
 * to turn its args pointer into a managed object. The array helpers apply the single-object
 * converters per element. ZoomChangedEventArgsRcwFactoryAttribute wraps an incoming inspectable in
 * the projected class.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using WinRT;
using static WinRT.ExceptionHelpers;

#pragma warning disable 
#nullable enable
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct ZoomChangedEventArgs
    {
        /// <summary>
        /// Null gives a null reference. Otherwise the object is marshaled as an inspectable that
        /// exposes the IZoomChangedEventArgs IID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.ZoomChangedEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.ZoomChangedEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IZoomChangedEventArgsMethods.IID, true) : null;
        /// <summary>
        /// Uses the same IID as CreateMarshaler but returns a value that FromManaged can detach.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.ZoomChangedEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IZoomChangedEventArgsMethods.IID, true);

        /// <summary>
        /// A null reference yields a zero pointer.
        /// </summary>
        public static IntPtr GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : default(nint);

        /// <summary>
        /// Forwards to the projected class's FromAbi, which builds the managed event args.
        /// </summary>
        public static global::WinUIEditor.ZoomChangedEventArgs FromAbi(IntPtr thisPtr) => global::WinUIEditor.ZoomChangedEventArgs.FromAbi(thisPtr);

        /// <summary>
        /// Null gives a zero pointer. Otherwise the detached pointer carries a reference that the
        /// caller owns and releases with DisposeAbi.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.ZoomChangedEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default(nint);

        /// <summary>
        /// Each element is marshaled with CreateMarshaler2, and the result is released with
        /// DisposeMarshalerArray.
        /// </summary>
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.ZoomChangedEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedEventArgs>.GetAbiArray(box);
        public static global::WinUIEditor.ZoomChangedEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedEventArgs>.FromAbiArray(box, FromAbi);


        public static void CopyAbiArray(global::WinUIEditor.ZoomChangedEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedEventArgs>.CopyAbiArray(array, box, FromAbi);

        /// <summary>
        /// Each element goes through FromManaged, so the buffer holds owned references that
        /// DisposeAbiArray frees.
        /// </summary>
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.ZoomChangedEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedEventArgs>.FromManagedArray(array, (o) => FromManaged(o));


        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);

        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedEventArgs>.DisposeMarshalerArray(array);

        public static void DisposeAbi(IntPtr abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);

        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class ZoomChangedEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            // Builds a new projected ZoomChangedEventArgs over the inspectable's object reference.
            return new global::WinUIEditor.ZoomChangedEventArgs(inspectable.ObjRef);
        }
    }
}
