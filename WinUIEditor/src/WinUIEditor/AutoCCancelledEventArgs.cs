/*
 * Wraps a native Windows Runtime object so C# code can hold, compare and cast it, and carries no
 * data of its own. The internal constructor narrows a supplied object reference to the class's
 * interface and stores it in _inner, which every later member reads. FromAbi turns a raw pointer
 * into a wrapper. Equality and hashing compare native pointers. Two lazily created dictionaries
 * back the IWinRTObject caches, and interface queries from the runtime pass through GetInterface
 * to the native object.
 */
#pragma warning disable 0169 // The field 'xxx' is never used
#pragma warning disable 0414 // The field 'xxx' is assigned but its value is never used
#nullable enable
namespace WinUIEditor
{
    /// <summary>
    /// The attributes tie this class to its ABI helper type, its RCW factory and its projected
    /// interface, which the WinRT marshalling layer looks up for this type.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.AutoCCancelledEventArgs))]
    [global::ABI.WinUIEditor.AutoCCancelledEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(IAutoCCancelledEventArgs))]
    sealed public class AutoCCancelledEventArgs :
        global::System.Runtime.InteropServices.ICustomQueryInterface
        , global::WinRT.IWinRTObject
        , global::System.Runtime.InteropServices.IDynamicInterfaceCastable
        , global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        , global::System.IEquatable<AutoCCancelledEventArgs>
    {
        /// <summary>
        /// The native reference already narrowed to the class's interface. It is set once in the
        /// constructor and is the object every member talks to.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        /// <summary>
        /// Null until MakeQueryInterfaceCache creates it. Being volatile, a thread that reads a
        /// non-null value sees the fully published dictionary.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>? _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>? _additionalTypeData;
        /// <summary>
        /// The native interface pointer used by equality and hashing. The fallback goes through
        /// NativeObject, which returns _inner as well.
        /// </summary>
        private global::System.IntPtr ThisPtr => _inner != null ? _inner.ThisPtr : ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;

        /// <summary>
        /// Returns _inner unchanged, so any call made through this name uses the same narrowed
        /// reference.
        /// </summary>
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IAutoCCancelledEventArgs
        {
            get
            {
                return _inner;
            }
        }
        /// <summary>
        /// A zero pointer yields null without touching the marshaller. Any other pointer goes to
        /// MarshalInspectable, which produces the managed object for it.
        /// </summary>
        public static AutoCCancelledEventArgs FromAbi(global::System.IntPtr thisPtr)
        {
            if (thisPtr == global::System.IntPtr.Zero)
            {
                return null;
            }

            return global::WinRT.MarshalInspectable<AutoCCancelledEventArgs>.FromAbi(thisPtr);
        }

        internal AutoCCancelledEventArgs(global::WinRT.IObjectReference objRef)
        {
            // As requests the interface identified by IID from objRef, so _inner refers to this
            // class's interface rather than whichever interface objRef held.
            _inner = objRef.As(global::ABI.WinUIEditor.IAutoCCancelledEventArgsMethods.IID);
        }

        /// <summary>Gets whether the two wrappers are equal.</summary>
        /// <param name="x">The first wrapper.</param>
        /// <param name="y">The second wrapper.</param>
        /// <returns>Whether the two wrappers are equal</returns>
        public static bool operator ==(AutoCCancelledEventArgs? x, AutoCCancelledEventArgs? y) => (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);

        /// <summary>Gets whether the two wrappers are equal.</summary>
        /// <param name="x">The first wrapper.</param>
        /// <param name="y">The second wrapper.</param>
        /// <returns>Whether the two wrappers are equal</returns>
        public static bool operator !=(AutoCCancelledEventArgs? x, AutoCCancelledEventArgs? y) => !(x == y);

        /// <summary>Gets whether this instance is equal to the given wrapper.</summary>
        /// <param name="other">The wrapper to check for equality.</param>
        /// <returns>Whether this instance is equal to the given wrapper.</returns>
        public bool Equals(AutoCCancelledEventArgs? other) => this == other;

        /// <inheritdoc />
        public override bool Equals(object? obj) => obj is AutoCCancelledEventArgs other && this == other;

        /// <inheritdoc />
        public override int GetHashCode() => ThisPtr.GetHashCode();

        /// <summary>
        /// True lets the runtime unwrap this wrapper to its native object when it is passed back
        /// across the boundary.
        /// </summary>
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // CompareExchange stores the new dictionary only while the field is still null. If two
            // threads race, one dictionary wins, both return it, and the other is dropped.
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
            return _queryInterfaceCache;
        }

        /// <summary>
        /// Reading the field first avoids allocating again once the cache exists.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            // Same lazy, race-tolerant creation as the query cache, for per-type data the interop
            // layer attaches to this object.
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
            return _additionalTypeData;
        }

        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();



        /// <summary>
        /// Returns false for every IID, so the first test in GetInterface reduces to the
        /// IInspectable check.
        /// </summary>
        private bool IsOverridableInterface(in global::System.Guid iid)
        {
            return false;
        }

        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            // IInspectable is answered NotHandled, so the runtime applies its default handling
            // instead of forwarding it to the native object.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            // TryAs returns an HRESULT. Any value of zero or more is success, and ppv then holds
            // the requested interface pointer from the native object.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            // A failing HRESULT also gives NotHandled, leaving the request to the runtime's normal
            // lookup.
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
