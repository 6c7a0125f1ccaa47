/*
 * Wraps a native focus-in event argument object; the only constructor is internal, so outside code
 * gets instances through FromAbi or from the interop layer. The class adds no data of its own and
 * carries only interop plumbing: native-pointer identity, two caches the interop layer uses,
 * created on first access, and a QueryInterface that forwards most interface requests to the
 * native object.
 */
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Microsoft.UI.Xaml;
using WinRT;
using static WinRT.Interop.IID;

namespace WinUIEditor
{
    [WindowsRuntimeType("WinUIEditor")]
    [WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.FocusInEventArgs))]
    [ABI.WinUIEditor.FocusInEventArgsRcwFactory]
    [ProjectedRuntimeClass(typeof(global::WinUIEditor.IFocusInEventArgs))]
    public sealed class FocusInEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<global::WinUIEditor.FocusInEventArgs>
    {
        /// <summary>
        /// Native reference cast to the event-args interface, set once in the constructor and
        /// exposed as NativeObject.
        /// </summary>
        private readonly WinRT.IObjectReference _inner;
        
        /// <summary>
        /// Native pointer that identifies this object for equality and hashing.
        /// </summary>
        private nint ThisPtr => _inner is null ? ((WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        private WinRT.IObjectReference _objRef_global__WinUIEditor_IFocusInEventArgs => _inner;
        
        /// <summary>
        /// Maps a native pointer to its managed wrapper; a zero pointer gives null.
        /// </summary>
        public static global::WinUIEditor.FocusInEventArgs FromAbi(nint thisPtr)
        {
            if (thisPtr == default)
            {
                return null;
            }
            return (global::WinUIEditor.FocusInEventArgs)WinRT.MarshalInspectable<global::WinUIEditor.FocusInEventArgs>.FromAbi(thisPtr);
        }
        /// <summary>
        /// As queries the event-args interface from the given reference.
        /// </summary>
        internal FocusInEventArgs(WinRT.IObjectReference objRef)
        {
            _inner = objRef.As(ABI.WinUIEditor.IFocusInEventArgsMethods.IID);
        }
        /// <summary>
        /// Equal when both native pointers match, with null read as zero, so only two nulls or two
        /// wrappers of one native object compare equal.
        /// </summary>
        public static bool operator ==(global::WinUIEditor.FocusInEventArgs x, global::WinUIEditor.FocusInEventArgs y) => (x?.ThisPtr ?? default) == (y?.ThisPtr ?? default);
        public static bool operator !=(global::WinUIEditor.FocusInEventArgs x, global::WinUIEditor.FocusInEventArgs y) => !(x == y);
        public bool Equals(global::WinUIEditor.FocusInEventArgs other) => this == other;
        public override bool Equals(object obj) => (obj is global::WinUIEditor.FocusInEventArgs that) && (this == that);
        public override int GetHashCode() => ThisPtr.GetHashCode();
        bool WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        WinRT.IObjectReference WinRT.IWinRTObject.NativeObject => _inner;

        /// <summary>
        /// Cache of interface references keyed by managed type, created on first access; volatile
        /// so a published dictionary is seen fully built.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference> _queryInterfaceCache;
        /// <summary>
        /// Stores a new dictionary only if none exists yet; a racing thread's extra dictionary is
        /// dropped and every caller returns the stored one.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }
        System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference> WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        /// <summary>
        /// Second per-object dictionary for per-type data, created on first access by the same
        /// first-store-wins pattern.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        private System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }
        System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        
        /// <summary>
        /// Always false, so no IID is kept back from the native object on that ground.
        /// </summary>
        private bool IsOverridableInterface(in Guid iid)
        {
            return false;
        }
        /// <summary>
        /// IInspectable returns NotHandled for default handling; every other IID is queried on the
        /// native object, giving Handled with ppv set when TryAs succeeds and NotHandled otherwise.
        /// </summary>
        unsafe global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            if (this.IsOverridableInterface(iid) ||
                IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            if (((WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
