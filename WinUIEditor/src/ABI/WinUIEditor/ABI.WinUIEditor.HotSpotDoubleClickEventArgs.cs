/*
 * Marshals HotSpotDoubleClickEventArgs between the managed projection and WinRT interface
 * pointers, using the IHotSpotDoubleClickEventArgsMethods interface ID. The struct has no instance
 * state. Its static members create marshalers, detach owned pointers, rebuild managed objects from
 * pointers, release what they produced, and do the same for arrays element by element. The
 * attribute class gives the runtime a way to wrap an inspectable object reference in a managed
 * HotSpotDoubleClickEventArgs.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices.Marshalling;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Microsoft.UI;
using Microsoft.UI.Composition;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Automation.Provider;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Interop;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using WinRT;
using WinRT.Interop;

namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct HotSpotDoubleClickEventArgs
    {
        /// <summary>
        /// Returns null for a null object; otherwise it wraps the object for the
        /// IHotSpotDoubleClickEventArgsMethods interface ID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.HotSpotDoubleClickEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.HotSpotDoubleClickEventArgs>.CreateMarshaler<IUnknownVftbl>(obj, global::ABI.WinUIEditor.IHotSpotDoubleClickEventArgsMethods.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.HotSpotDoubleClickEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IHotSpotDoubleClickEventArgsMethods.IID);
        /// <summary>
        /// A null reference becomes IntPtr.Zero, so absence travels across the ABI as a null
        /// pointer.
        /// </summary>
        public static nint GetAbi(global::WinRT.IObjectReference value) => value is null ? IntPtr.Zero : global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value);
        /// <summary>
        /// Delegates to the managed HotSpotDoubleClickEventArgs.FromAbi, which builds or finds the
        /// managed object for the pointer.
        /// </summary>
        public static global::WinUIEditor.HotSpotDoubleClickEventArgs FromAbi(IntPtr thisPtr)
        {
            return global::WinUIEditor.HotSpotDoubleClickEventArgs.FromAbi(thisPtr);
        }
        /// <summary>
        /// Null gives IntPtr.Zero. Any other result is a detached reference the caller owns and
        /// must release, for example with DisposeAbi.
        /// </summary>
        public static unsafe nint FromManaged(global::WinUIEditor.HotSpotDoubleClickEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : IntPtr.Zero;
    
        /// <summary>
        /// Each element is marshaled with CreateMarshaler2, so null elements are handled as that
        /// method handles them.
        /// </summary>
        public static unsafe MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.HotSpotDoubleClickEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickEventArgs>.GetAbiArray(box);
        /// <summary>
        /// Managed arrays are rebuilt from ABI data by running FromAbi on every pointer, and
        /// CopyAbiArray fills a given array in the same way.
        /// </summary>
        public static unsafe global::WinUIEditor.HotSpotDoubleClickEventArgs[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickEventArgs>.FromAbiArray(box, FromAbi);
        public static unsafe void CopyAbiArray(global::WinUIEditor.HotSpotDoubleClickEventArgs[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickEventArgs>.CopyAbiArray(array, box, FromAbi);
        public static unsafe (int length, nint data) FromManagedArray(global::WinUIEditor.HotSpotDoubleClickEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        /// <summary>
        /// Releases through MarshalInspectable&lt;object&gt;, matching the helper that
        /// CreateMarshaler2 used to create the reference.
        /// </summary>
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickEventArgs>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    sealed class HotSpotDoubleClickEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Hands the inspectable's ObjRef directly to the HotSpotDoubleClickEventArgs constructor,
        /// so the managed object wraps that existing reference.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.HotSpotDoubleClickEventArgs(inspectable.ObjRef);
    }
}
