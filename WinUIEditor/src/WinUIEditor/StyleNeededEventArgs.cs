/*
 * Wraps a native WinRT event-argument object so managed code can read its one integer value,
 * Position. The internal constructor queries the incoming object reference for the event-args
 * interface and keeps the result in _inner, and every later member works through that single
 * reference. Position is fetched from the native object on each read. Equality and hashing both
 * use the interface pointer. The two lazily built dictionaries serve the runtime's interface-cast
 * support, and FromAbi turns a raw pointer into a wrapper.
 */
namespace WinUIEditor
{
#pragma warning disable CA1060 // Move pinvokes to native methods class
    [global::WinRT.WindowsRuntimeTypeAttribute("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperTypeAttribute(typeof(global::ABI.WinUIEditor.StyleNeededEventArgs))]
    [global::ABI.WinUIEditor.StyleNeededEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClassAttribute(typeof(global::WinUIEditor.IStyleNeededEventArgs))]
    public sealed class StyleNeededEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<StyleNeededEventArgs>
    {
        /// <summary>
        /// The one native reference every member reads through; it is set once in the constructor
        /// and never reassigned.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;

        /// <summary>
        /// Both dictionaries start null and are created on first use by the Make methods below;
        /// volatile lets a thread see a dictionary another thread has already published.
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
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IStyleNeededEventArgs => _inner;

        /// <summary>Creates a <see cref="global::WinUIEditor.StyleNeededEventArgs"/> from a pointer.</summary>
        public static global::WinUIEditor.StyleNeededEventArgs FromAbi(global::System.IntPtr thisPtr)
        {
            // A zero pointer yields null rather than a wrapper, so callers of FromAbi must be
            // ready for a null result.
            if (thisPtr == global::System.IntPtr.Zero) return null;
            return (global::WinUIEditor.StyleNeededEventArgs)global::WinRT.MarshalInspectable<global::WinUIEditor.StyleNeededEventArgs>.FromAbi(thisPtr);
        }

        internal StyleNeededEventArgs(global::WinRT.IObjectReference objRef)
        {
            // The interface query happens once here, so the Position getter can hand _inner
            // straight to the native accessor without querying again.
            _inner = objRef.As(global::ABI.WinUIEditor.IStyleNeededEventArgsMethods.IID);
        }

        public static bool operator ==(global::WinUIEditor.StyleNeededEventArgs x, global::WinUIEditor.StyleNeededEventArgs y)
        {
            // A null operand counts as a zero pointer, so two nulls compare equal and a null never
            // equals a live wrapper; two separate wrapper instances holding the same interface
            // pointer also compare equal.
            return (x is not null ? x.ThisPtr : global::System.IntPtr.Zero) == (y is not null ? y.ThisPtr : global::System.IntPtr.Zero);
        }

        public static bool operator !=(global::WinUIEditor.StyleNeededEventArgs x, global::WinUIEditor.StyleNeededEventArgs y)
        {
            return !(x == y);
        }

        /// <inheritdoc cref="global::System.IEquatable{T}.Equals(T)" />
        public bool Equals(global::WinUIEditor.StyleNeededEventArgs other)
        {
            return this == other;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is global::WinUIEditor.StyleNeededEventArgs that && this == that;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashes the same pointer that == compares, so wrappers that compare equal always
            // produce the same hash code.
            return ThisPtr.GetHashCode();
        }
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // Stores a new dictionary only if the field is still null; when two threads race, the
            // loser's dictionary is dropped and both return the one left in the field.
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

        public int Position
        {
            get
            {
                // Each read makes a fresh native call; the value is not cached on the managed
                // side.
                return global::ABI.WinUIEditor.IStyleNeededEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IStyleNeededEventArgs);
            }
        }
        private bool IsOverridableInterface(global::System.Guid iid)
        {
            return false;
        }
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out global::System.IntPtr ppv)
        {
            // Zeroed before any check so the early IInspectable return hands back no pointer.
            ppv = global::System.IntPtr.Zero;
            // IInspectable is answered NotHandled so the runtime handles it by its default path;
            // IsOverridableInterface returns false for every IID, so nothing else is excluded
            // here.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }

            // A non-negative HRESULT from TryAs means the native object supports the requested
            // IID, and ppv then carries that interface pointer back to the caller.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
#pragma warning restore CA1060 // Move pinvokes to native methods class
}
