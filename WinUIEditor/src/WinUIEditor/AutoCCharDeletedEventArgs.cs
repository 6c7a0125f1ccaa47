/*
 * Wraps a native Windows Runtime object for managed callers and exposes no properties, so its
 * members deal only with identity, casting and interface queries. The internal constructor narrows
 * an object reference to the class's own interface and keeps it in _inner, which the rest of the
 * class relies on. FromAbi maps a raw pointer to a wrapper, equality and hashing use the native
 * pointer, and two dictionaries created on demand serve the IWinRTObject caches. GetInterface
 * forwards runtime interface queries to the native object.
 */
#pragma warning disable 0169 // The field 'xxx' is never used
#pragma warning disable 0414 // The field 'xxx' is assigned but its value is never used
#nullable enable
namespace WinUIEditor
{
    /// <summary>
    /// These attributes name the ABI helper type, the RCW factory and the projected interface that
    /// the WinRT marshalling layer associates with this class.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.AutoCCharDeletedEventArgs))]
    [global::ABI.WinUIEditor.AutoCCharDeletedEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(IAutoCCharDeletedEventArgs))]
    sealed public class AutoCCharDeletedEventArgs :
        global::System.Runtime.InteropServices.ICustomQueryInterface
        , global::WinRT.IWinRTObject
        , global::System.Runtime.InteropServices.IDynamicInterfaceCastable
        , global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        , global::System.IEquatable<AutoCCharDeletedEventArgs>
    {
        /// <summary>
        /// Narrowed native reference, assigned once by the constructor. Every member reaches the
        /// native object through it.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        /// <summary>
        /// Stays null until first requested. The volatile modifier makes the dictionary published
        /// by MakeQueryInterfaceCache visible to other threads.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>? _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>? _additionalTypeData;
        /// <summary>
        /// Pointer compared by the equality operators and hashed by GetHashCode. The NativeObject
        /// fallback returns _inner too, so both branches read the same reference.
        /// </summary>
        private global::System.IntPtr ThisPtr => _inner != null ? _inner.ThisPtr : ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;

        /// <summary>
        /// Another name for _inner, so calls through it share the one narrowed reference.
        /// </summary>
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IAutoCCharDeletedEventArgs
        {
            get
            {
                return _inner;
            }
        }
        /// <summary>
        /// A zero pointer short-circuits to null. A non-zero pointer is handed to
        /// MarshalInspectable to obtain the managed object.
        /// </summary>
        public static AutoCCharDeletedEventArgs FromAbi(global::System.IntPtr thisPtr)
        {
            if (thisPtr == global::System.IntPtr.Zero)
            {
                return null;
            }

            return global::WinRT.MarshalInspectable<AutoCCharDeletedEventArgs>.FromAbi(thisPtr);
        }

        internal AutoCCharDeletedEventArgs(global::WinRT.IObjectReference objRef)
        {
            // As asks objRef for the interface with this IID, so the stored reference is typed to
            // this class's interface whatever objRef pointed at before.
            _inner = objRef.As(global::ABI.WinUIEditor.IAutoCCharDeletedEventArgsMethods.IID);
        }

        /// <summary>Gets whether the two wrappers are equal.</summary>
        /// <param name="x">The first wrapper.</param>
        /// <param name="y">The second wrapper.</param>
        /// <returns>Whether the two wrappers are equal</returns>
        public static bool operator ==(AutoCCharDeletedEventArgs? x, AutoCCharDeletedEventArgs? y) => (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);

        /// <summary>Gets whether the two wrappers are equal.</summary>
        /// <param name="x">The first wrapper.</param>
        /// <param name="y">The second wrapper.</param>
        /// <returns>Whether the two wrappers are equal</returns>
        public static bool operator !=(AutoCCharDeletedEventArgs? x, AutoCCharDeletedEventArgs? y) => !(x == y);

        /// <summary>Gets whether this instance is equal to the given wrapper.</summary>
        /// <param name="other">The wrapper to check for equality.</param>
        /// <returns>Whether this instance is equal to the given wrapper.</returns>
        public bool Equals(AutoCCharDeletedEventArgs? other) => this == other;

        /// <inheritdoc />
        public override bool Equals(object? obj) => obj is AutoCCharDeletedEventArgs other && this == other;

        /// <inheritdoc />
        public override int GetHashCode() => ThisPtr.GetHashCode();

        /// <summary>
        /// True tells the runtime this wrapper can be replaced by its native object when it crosses
        /// back to native code.
        /// </summary>
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // CompareExchange sets the field only if it is still null. Concurrent first callers
            // therefore all return the same dictionary, and any extra one is discarded.
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
            return _queryInterfaceCache;
        }

        /// <summary>
        /// The null check skips the allocation on every call after the first.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            // Lazily creates the per-type data store in the same race-tolerant way as the query
            // cache.
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
            return _additionalTypeData;
        }

        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();



        /// <summary>
        /// Every IID gives false here, so only the IInspectable comparison can short-circuit
        /// GetInterface.
        /// </summary>
        private bool IsOverridableInterface(in global::System.Guid iid)
        {
            return false;
        }

        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            // An IInspectable request is returned NotHandled so the runtime deals with it itself.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            // A non-negative HRESULT from TryAs means the native object supports the IID, and ppv
            // carries the pointer back to the caller.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            // On a failing HRESULT the query is passed back to the runtime as NotHandled.
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
