/*
 * Wraps a native WinRT event-argument object whose single value, Updated, is an integer read from
 * the native side. The internal constructor queries the supplied object reference for the
 * event-args interface and stores it in _inner, which every later member uses. Equality and
 * hashing compare that interface pointer, so wrappers are equal when they point at the same native
 * interface. FromAbi converts a raw pointer into a wrapper, and two lazily made dictionaries
 * support the runtime's interface casts.
 */
namespace WinUIEditor
{
#pragma warning disable CA1060 // Move pinvokes to native methods class
    [global::WinRT.WindowsRuntimeTypeAttribute("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperTypeAttribute(typeof(global::ABI.WinUIEditor.UpdateUIEventArgs))]
    [global::ABI.WinUIEditor.UpdateUIEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClassAttribute(typeof(global::WinUIEditor.IUpdateUIEventArgs))]
    public sealed class UpdateUIEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<UpdateUIEventArgs>
    {
        /// <summary>
        /// The only link to the native object; assigned once in the constructor and read by
        /// Updated, equality, hashing and the interface query.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;

        /// <summary>
        /// Created on demand by the Make methods; volatile so each thread reads the latest
        /// published dictionary rather than a stale null.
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
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IUpdateUIEventArgs => _inner;

        /// <summary>Creates a <see cref="global::WinUIEditor.UpdateUIEventArgs"/> from a pointer.</summary>
        public static global::WinUIEditor.UpdateUIEventArgs FromAbi(global::System.IntPtr thisPtr)
        {
            // A zero pointer produces null instead of a wrapper.
            if (thisPtr == global::System.IntPtr.Zero) return null;
            return (global::WinUIEditor.UpdateUIEventArgs)global::WinRT.MarshalInspectable<global::WinUIEditor.UpdateUIEventArgs>.FromAbi(thisPtr);
        }

        internal UpdateUIEventArgs(global::WinRT.IObjectReference objRef)
        {
            // The query for the event-args interface is done once here, so the Updated getter
            // needs no further query.
            _inner = objRef.As(global::ABI.WinUIEditor.IUpdateUIEventArgsMethods.IID);
        }

        public static bool operator ==(global::WinUIEditor.UpdateUIEventArgs x, global::WinUIEditor.UpdateUIEventArgs y)
        {
            // For example, two wrappers holding the same interface pointer compare equal even as
            // different instances, while a wrapper compared with null compares its pointer against
            // zero and is unequal.
            return (x is not null ? x.ThisPtr : global::System.IntPtr.Zero) == (y is not null ? y.ThisPtr : global::System.IntPtr.Zero);
        }

        public static bool operator !=(global::WinUIEditor.UpdateUIEventArgs x, global::WinUIEditor.UpdateUIEventArgs y)
        {
            // Defined as the negation of ==, so the two operators can never disagree.
            return !(x == y);
        }

        /// <inheritdoc cref="global::System.IEquatable{T}.Equals(T)" />
        public bool Equals(global::WinUIEditor.UpdateUIEventArgs other)
        {
            return this == other;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is global::WinUIEditor.UpdateUIEventArgs that && this == that;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashes the pointer that == compares, so equal wrappers always share a hash code.
            return ThisPtr.GetHashCode();
        }
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // If two threads get here together, only the first CompareExchange stores its
            // dictionary; the other's is discarded and both return the stored one.
            _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
            return _queryInterfaceCache;
        }
        /// <summary>
        /// Reads the field first and only calls the Make method while it is still null, so later
        /// calls skip the CompareExchange.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            _ = global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
            return _additionalTypeData;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

        public int Updated
        {
            get
            {
                // Fetched from the native object on every read; no managed copy is kept.
                return global::ABI.WinUIEditor.IUpdateUIEventArgsMethods.get_Updated(_objRef_global__WinUIEditor_IUpdateUIEventArgs);
            }
        }
        private bool IsOverridableInterface(global::System.Guid iid)
        {
            return false;
        }
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out global::System.IntPtr ppv)
        {
            ppv = global::System.IntPtr.Zero;
            // IInspectable goes back NotHandled for the runtime's default handling;
            // IsOverridableInterface returns false for every IID, so no other interface leaves
            // here.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }

            // A non-negative HRESULT means the native object supplied the interface, and ppv holds
            // it for the caller.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
#pragma warning restore CA1060 // Move pinvokes to native methods class
}
