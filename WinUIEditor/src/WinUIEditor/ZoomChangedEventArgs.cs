/*
 * Wraps a native WinRT object as the projected ZoomChangedEventArgs class. The constructor narrows
 * the given reference to the IZoomChangedEventArgs interface and keeps it in _inner, and FromAbi
 * turns a raw pointer into a wrapper, giving null for a zero pointer. Equality and hashing follow
 * the native pointer, so two wrappers of one object agree. IWinRTObject exposes _inner plus two
 * per-instance caches that are created lazily, and ICustomQueryInterface sends interface requests
 * other than IInspectable to the native object.
 */
using System;
using System.Runtime.InteropServices;

namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.ZoomChangedEventArgs))]
    [global::ABI.WinUIEditor.ZoomChangedEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(global::WinUIEditor.IZoomChangedEventArgs))]
    public sealed class ZoomChangedEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, System.Runtime.InteropServices.IDynamicInterfaceCastable, System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, System.IEquatable<ZoomChangedEventArgs>
    {
        /// <summary>
        /// Reference already narrowed to IZoomChangedEventArgs in the constructor; every identity
        /// check and interface query goes through it.
        /// </summary>
        private readonly WinRT.IObjectReference _inner;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference> _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;

        /// <summary>
        /// The native pointer used as this object's identity by ==, Equals and GetHashCode.
        /// </summary>
        private nint ThisPtr
        {
            get
            {
                return _inner is not null
                    ? _inner.ThisPtr
                    : ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
            }
        }

        private WinRT.IObjectReference _objRef_global__WinUIEditor_IZoomChangedEventArgs => _inner;

        /// <summary>
        /// A zero pointer gives null without calling into the marshaling layer.
        /// </summary>
        public static global::WinUIEditor.ZoomChangedEventArgs FromAbi(nint thisPtr)
        {
            return thisPtr == default ? default : global::WinRT.MarshalInspectable<global::WinUIEditor.ZoomChangedEventArgs>.FromAbi(thisPtr);
        }

        internal ZoomChangedEventArgs(WinRT.IObjectReference objRef)
        {
            // As queries the given reference for the IZoomChangedEventArgs interface ID, so _inner
            // holds that interface rather than the reference passed in.
            _inner = objRef.As(global::ABI.WinUIEditor.IZoomChangedEventArgsMethods.IID);
        }

        /// <summary>
        /// Compares native pointers, with null standing for 0: two distinct wrappers of the same
        /// native object are equal, and null == null is 0 == 0, so true.
        /// </summary>
        public static bool operator ==(ZoomChangedEventArgs x, ZoomChangedEventArgs y) => (x?.ThisPtr ?? default) == (y?.ThisPtr ?? default);

        public static bool operator !=(ZoomChangedEventArgs x, ZoomChangedEventArgs y) => !(x == y);

        public bool Equals(ZoomChangedEventArgs other) => this == other;

        public override bool Equals(object obj) => obj is ZoomChangedEventArgs that && this == that;

        /// <summary>
        /// Hashes the same pointer that == compares, so equal wrappers get equal hash codes.
        /// </summary>
        public override int GetHashCode() => ThisPtr.GetHashCode();

        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

        WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // CompareExchange installs the new dictionary only while the field is still null, so
            // racing callers all end up reading the one dictionary that won, and any loser is
            // discarded.
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
            return _queryInterfaceCache;
        }

        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
            return _additionalTypeData;
        }

        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

        private bool IsOverridableInterface(Guid iid)
        {
            // Always false, so no interface ID is held back from the native object.
            return false;
        }

        CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref Guid iid, out nint ppv)
        {
            ppv = default;

            // IInspectable is left to the default handling.
            if (IsOverridableInterface(iid) || WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return CustomQueryInterfaceResult.NotHandled;
            }
            else if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return CustomQueryInterfaceResult.Handled;
            }

            // Reached when the native object lacks the interface; ppv stays at the default set
            // above.
            return CustomQueryInterfaceResult.NotHandled;
        }
    }
}
