/*
 * Wraps a native WinRT event-argument object that carries dropped text, exposing it both as a
 * string and as an IBuffer. The internal constructor queries the given object reference for the
 * event-args interface and keeps the result in _inner. Both text properties, equality, hashing and
 * interface queries all go through that one reference. FromAbi builds a wrapper from a raw
 * pointer, and the two lazily created dictionaries back the runtime's interface-cast support.
 */
namespace WinUIEditor
{
#pragma warning disable CA1060 // Move pinvokes to native methods class
    [global::WinRT.WindowsRuntimeTypeAttribute("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperTypeAttribute(typeof(global::ABI.WinUIEditor.URIDroppedEventArgs))]
    [global::ABI.WinUIEditor.URIDroppedEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClassAttribute(typeof(global::WinUIEditor.IURIDroppedEventArgs))]
    public sealed class URIDroppedEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<URIDroppedEventArgs>
    {
        /// <summary>
        /// Holds the queried event-args interface; every property getter and the equality members
        /// depend on it, and it is never replaced after construction.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;

        /// <summary>
        /// Left null until first requested through the IWinRTObject properties; volatile so a
        /// dictionary stored by one thread is visible to others.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        private global::System.IntPtr ThisPtr
        {
            get
            {
                return _inner != null ? _inner.ThisPtr : ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
            }
        }
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IURIDroppedEventArgs => _inner;

        /// <summary>Creates a <see cref="global::WinUIEditor.URIDroppedEventArgs"/> from a pointer.</summary>
        public static global::WinUIEditor.URIDroppedEventArgs FromAbi(global::System.IntPtr thisPtr)
        {
            // A zero pointer returns null; any other pointer is passed to the WinRT marshaler,
            // which supplies the typed wrapper cast here.
            if (thisPtr == global::System.IntPtr.Zero) return null;
            return (global::WinUIEditor.URIDroppedEventArgs)global::WinRT.MarshalInspectable<global::WinUIEditor.URIDroppedEventArgs>.FromAbi(thisPtr);
        }

        internal URIDroppedEventArgs(global::WinRT.IObjectReference objRef)
        {
            // Querying for the event-args interface here is what lets both text getters pass
            // _inner to the native accessors unchanged.
            _inner = objRef.As(global::ABI.WinUIEditor.IURIDroppedEventArgsMethods.IID);
        }

        public static bool operator ==(global::WinUIEditor.URIDroppedEventArgs x, global::WinUIEditor.URIDroppedEventArgs y)
        {
            // Compares interface pointers, not managed references: two wrappers over the same
            // pointer are equal, two nulls are equal, and a null against a live wrapper is
            // unequal.
            return (x is not null ? x.ThisPtr : global::System.IntPtr.Zero) == (y is not null ? y.ThisPtr : global::System.IntPtr.Zero);
        }

        public static bool operator !=(global::WinUIEditor.URIDroppedEventArgs x, global::WinUIEditor.URIDroppedEventArgs y)
        {
            return !(x == y);
        }

        /// <inheritdoc cref="global::System.IEquatable{T}.Equals(T)" />
        public bool Equals(global::WinUIEditor.URIDroppedEventArgs other)
        {
            return this == other;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Any object that is not this wrapper type, including null, gives false before the
            // pointer comparison runs.
            return obj is global::WinUIEditor.URIDroppedEventArgs that && this == that;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Uses the pointer that equality compares, keeping GetHashCode consistent with == and
            // Equals.
            return ThisPtr.GetHashCode();
        }
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // CompareExchange publishes a dictionary only when the field is still null, so
            // concurrent first calls all end up returning the same stored instance.
            _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
            return _queryInterfaceCache;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            _ = global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
            return _additionalTypeData;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

        public string Text
        {
            get
            {
                // Each access crosses to the native object; reading Text and then TextAsBuffer
                // makes two separate native calls and nothing is cached between them.
                return global::ABI.WinUIEditor.IURIDroppedEventArgsMethods.get_Text(_objRef_global__WinUIEditor_IURIDroppedEventArgs);
            }
        }

        public global::Windows.Storage.Streams.IBuffer TextAsBuffer
        {
            get
            {
                return global::ABI.WinUIEditor.IURIDroppedEventArgsMethods.get_TextAsBuffer(_objRef_global__WinUIEditor_IURIDroppedEventArgs);
            }
        }

        private bool IsOverridableInterface(global::System.Guid iid)
        {
            return false;
        }
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out global::System.IntPtr ppv)
        {
            ppv = global::System.IntPtr.Zero;
            // IInspectable is returned NotHandled so the runtime applies its default handling;
            // since IsOverridableInterface is false for every IID, only IInspectable takes this
            // early exit.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }

            // For any other IID, a non-negative HRESULT from TryAs marks success and ppv holds the
            // interface pointer; otherwise the query is reported NotHandled.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
#pragma warning restore CA1060 // Move pinvokes to native methods class
}
