/*
 * Wraps native Windows Runtime objects that carry dwell-end and dwell-start event data as two
 * sealed .NET classes of the same shape. Each instance holds one object reference, which the
 * constructor narrows to its event-args interface. Position, X and Y each make a fresh call
 * through the ABI method helpers on that reference, so no values are held in managed memory.
 * Identity, equality and hashing all rest on the native interface pointer. Two lazily created
 * concurrent dictionaries back the IWinRTObject caches, and ICustomQueryInterface passes interface
 * requests on to the native object.
 */
#pragma warning disable 0169 // The field 'xxx' is never used
#pragma warning disable 0414 // The field 'xxx' is assigned but its value is never used
#pragma warning disable 8019 // Unnecessary using directive
#pragma warning disable 8305 // Type is for evaluation purposes only and is subject to change or removal in future updates.
#pragma warning disable 8981 // The type name 'win/winrt' only contains lower-cased ascii characters.

namespace WinUIEditor
{
    [WinRT.WindowsRuntimeType("WinUIEditor")]
    [WinRT.WindowsRuntimeHelperType(typeof(ABI.WinUIEditor.DwellEndEventArgs))]
    [ABI.WinUIEditor.DwellEndEventArgsRcwFactory]
    [WinRT.ProjectedRuntimeClass(typeof(global::WinUIEditor.IDwellEndEventArgs))]
    public sealed class DwellEndEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<global::WinUIEditor.DwellEndEventArgs>
    {
        /// <summary>
        /// The only link to the native object: every property read, comparison and interface query
        /// goes through this reference.
        /// </summary>
        private readonly WinRT.IObjectReference _inner;
        /// <summary>
        /// Created on first use by MakeQueryInterfaceCache. It is volatile so that a thread reading
        /// it after another thread stored it sees the finished dictionary.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference> _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;

        /// <summary>
        /// Native interface pointer that the equality operators and GetHashCode compare.
        /// </summary>
        private nint ThisPtr => _inner is not null ? _inner.ThisPtr : ((WinRT.IWinRTObject)this).NativeObject.ThisPtr;

        private WinRT.IObjectReference _objRef_global__WinUIEditor_IDwellEndEventArgs => _inner;

        /// <summary>
        /// Turns a raw ABI pointer into a managed wrapper. A zero pointer maps to null rather than
        /// to a wrapper; any other pointer is handed to MarshalInspectable.
        /// </summary>
        public static global::WinUIEditor.DwellEndEventArgs FromAbi(nint thisPtr)
        {
            if (thisPtr == global::System.IntPtr.Zero)
            {
                return null;
            }

            return WinRT.MarshalInspectable<global::WinUIEditor.DwellEndEventArgs>.FromAbi(thisPtr);
        }

        /// <summary>
        /// Narrows the incoming reference to the IDwellEndEventArgs interface by its IID, so the
        /// property getters below can call that interface's methods on _inner directly.
        /// </summary>
        internal DwellEndEventArgs(WinRT.IObjectReference objRef) => _inner = objRef.As(ABI.WinUIEditor.IDwellEndEventArgsMethods.IID);

        /// <summary>
        /// Two wrappers are equal when they hold the same native pointer, even if they are distinct
        /// managed objects. Null counts as pointer zero, so null == null is true and a null
        /// compared with a live wrapper is false.
        /// </summary>
        public static bool operator ==(DwellEndEventArgs x, DwellEndEventArgs y) => (x is null ? global::System.IntPtr.Zero : x.ThisPtr) == (y is null ? global::System.IntPtr.Zero : y.ThisPtr);
        public static bool operator !=(DwellEndEventArgs x, DwellEndEventArgs y) => !(x == y);
        public bool Equals(DwellEndEventArgs other) => this == other;
        public override bool Equals(object obj) => obj is DwellEndEventArgs that && this == that;
        /// <summary>
        /// Hashes the same pointer that == compares, which keeps Equals and GetHashCode consistent
        /// when wrappers are used as dictionary keys.
        /// </summary>
        public override int GetHashCode() => ThisPtr.GetHashCode();
        bool WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        WinRT.IObjectReference WinRT.IWinRTObject.NativeObject => _inner;
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // CompareExchange stores the new dictionary only if the field is still null. When two
            // threads race, the losing thread's dictionary is dropped, and both return the single
            // instance left in the field.
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }
        /// <summary>
        /// The null check skips the allocation in MakeQueryInterfaceCache once the cache exists.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference> WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            // Same publish-once pattern as the query-interface cache, applied to the per-type data
            // dictionary.
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        /// <summary>
        /// Each read crosses into native code through the ABI helper, so reading the same property
        /// twice makes two native calls.
        /// </summary>
        public int Position => ABI.WinUIEditor.IDwellEndEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IDwellEndEventArgs);
        public int X => ABI.WinUIEditor.IDwellEndEventArgsMethods.get_X(_objRef_global__WinUIEditor_IDwellEndEventArgs);
        public int Y => ABI.WinUIEditor.IDwellEndEventArgsMethods.get_Y(_objRef_global__WinUIEditor_IDwellEndEventArgs);

        private bool IsOverridableInterface(in global::System.Guid iid) => false;

        /// <summary>
        /// Returning NotHandled for IInspectable leaves that interface to the runtime's default
        /// handling. IsOverridableInterface returns false for every IID, so it never changes the
        /// outcome.
        /// </summary>
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = global::System.IntPtr.Zero;
            if (IsOverridableInterface(iid)
                || WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }

            // A non-negative HRESULT from TryAs means the native object supports iid, and ppv then
            // holds its pointer. Otherwise NotHandled lets the runtime continue its own lookup.
            if (((WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }

            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
namespace WinUIEditor
{
    /// <summary>
    /// Follows the same design as DwellEndEventArgs but is bound to the IDwellStartEventArgs
    /// interface, so the two classes can be changed side by side.
    /// </summary>
    [WinRT.WindowsRuntimeType("WinUIEditor")]
    [WinRT.WindowsRuntimeHelperType(typeof(ABI.WinUIEditor.DwellStartEventArgs))]
    [ABI.WinUIEditor.DwellStartEventArgsRcwFactory]
    [WinRT.ProjectedRuntimeClass(typeof(global::WinUIEditor.IDwellStartEventArgs))]
    public sealed class DwellStartEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<global::WinUIEditor.DwellStartEventArgs>
    {
        private readonly WinRT.IObjectReference _inner;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference> _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;

        private nint ThisPtr => _inner is not null ? _inner.ThisPtr : ((WinRT.IWinRTObject)this).NativeObject.ThisPtr;

        private WinRT.IObjectReference _objRef_global__WinUIEditor_IDwellStartEventArgs => _inner;

        /// <summary>
        /// A zero pointer yields null; any other pointer goes to MarshalInspectable to obtain the
        /// managed wrapper.
        /// </summary>
        public static global::WinUIEditor.DwellStartEventArgs FromAbi(nint thisPtr)
        {
            if (thisPtr == global::System.IntPtr.Zero)
            {
                return null;
            }

            return WinRT.MarshalInspectable<global::WinUIEditor.DwellStartEventArgs>.FromAbi(thisPtr);
        }

        /// <summary>
        /// Narrows the reference to the IDwellStartEventArgs IID so that the getters below call
        /// that interface on _inner.
        /// </summary>
        internal DwellStartEventArgs(WinRT.IObjectReference objRef) => _inner = objRef.As(ABI.WinUIEditor.IDwellStartEventArgsMethods.IID);

        /// <summary>
        /// Equality is by native pointer, with null treated as zero. Two separate wrappers around
        /// the same native object therefore compare equal.
        /// </summary>
        public static bool operator ==(DwellStartEventArgs x, DwellStartEventArgs y) => (x is null ? global::System.IntPtr.Zero : x.ThisPtr) == (y is null ? global::System.IntPtr.Zero : y.ThisPtr);
        public static bool operator !=(DwellStartEventArgs x, DwellStartEventArgs y) => !(x == y);
        public bool Equals(DwellStartEventArgs other) => this == other;
        public override bool Equals(object obj) => obj is DwellStartEventArgs that && this == that;
        /// <summary>
        /// Matches the pointer used by ==, so equal wrappers always hash alike.
        /// </summary>
        public override int GetHashCode() => ThisPtr.GetHashCode();
        bool WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        WinRT.IObjectReference WinRT.IWinRTObject.NativeObject => _inner;
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // Only the first thread's dictionary is stored; any later or racing caller gets that
            // same instance back from the field.
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, WinRT.IObjectReference> WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            // Same once-only publication for the additional type data dictionary.
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        /// <summary>
        /// Each getter calls into native code on every access, and nothing is cached.
        /// </summary>
        public int Position => ABI.WinUIEditor.IDwellStartEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IDwellStartEventArgs);
        public int X => ABI.WinUIEditor.IDwellStartEventArgsMethods.get_X(_objRef_global__WinUIEditor_IDwellStartEventArgs);
        public int Y => ABI.WinUIEditor.IDwellStartEventArgsMethods.get_Y(_objRef_global__WinUIEditor_IDwellStartEventArgs);

        private bool IsOverridableInterface(in global::System.Guid iid) => false;

        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = global::System.IntPtr.Zero;
            // IInspectable is left to default handling. The overridable check is always false
            // here.
            if (IsOverridableInterface(iid)
                || WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }

            // Forwards the request to the native object. Success returns Handled with ppv set, and
            // failure falls through to NotHandled.
            if (((WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }

            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
