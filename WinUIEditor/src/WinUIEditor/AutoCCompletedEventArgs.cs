/*
 * Exposes a native Windows Runtime object as a managed class with five read-only properties. The
 * internal constructor narrows an object reference to the class's interface and stores it in
 * _inner. Each property getter passes that reference to the matching ABI method, so every read is
 * a native call. FromAbi maps raw pointers to wrappers, equality and hashing use the native
 * pointer, lazily built dictionaries back the IWinRTObject caches, and GetInterface forwards
 * interface queries to the native object.
 */
#pragma warning disable 0169 // The field 'xxx' is never used
#pragma warning disable 0414 // The field 'xxx' is assigned but its value is never used
#nullable enable
namespace WinUIEditor
{
    /// <summary>
    /// The attributes link this class to its ABI helper type, its RCW factory and its projected
    /// interface for the WinRT marshalling layer.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.AutoCCompletedEventArgs))]
    [global::ABI.WinUIEditor.AutoCCompletedEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(IAutoCCompletedEventArgs))]
    sealed public class AutoCCompletedEventArgs :
        global::System.Runtime.InteropServices.ICustomQueryInterface
        , global::WinRT.IWinRTObject
        , global::System.Runtime.InteropServices.IDynamicInterfaceCastable
        , global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        , global::System.IEquatable<AutoCCompletedEventArgs>
    {
        /// <summary>
        /// Set once in the constructor to the reference narrowed to this class's interface. All
        /// property getters read through it.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        /// <summary>
        /// Created on first use by MakeQueryInterfaceCache. Volatile so a dictionary stored by one
        /// thread is seen complete by others.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>? _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>? _additionalTypeData;
        /// <summary>
        /// Used for pointer-based equality and hashing. Both branches end at _inner, since
        /// NativeObject returns it.
        /// </summary>
        private global::System.IntPtr ThisPtr => _inner != null ? _inner.ThisPtr : ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;

        /// <summary>
        /// Returns _inner. The property getters below pass this reference to the ABI methods, so
        /// all of them act on the same narrowed interface.
        /// </summary>
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IAutoCCompletedEventArgs
        {
            get
            {
                return _inner;
            }
        }
        /// <summary>
        /// Returns null for a zero pointer. Otherwise MarshalInspectable produces the managed
        /// object for the pointer.
        /// </summary>
        public static AutoCCompletedEventArgs FromAbi(global::System.IntPtr thisPtr)
        {
            if (thisPtr == global::System.IntPtr.Zero)
            {
                return null;
            }

            return global::WinRT.MarshalInspectable<AutoCCompletedEventArgs>.FromAbi(thisPtr);
        }

        internal AutoCCompletedEventArgs(global::WinRT.IObjectReference objRef)
        {
            // As queries objRef for the interface with this IID. The getters depend on _inner
            // being that interface, since they call its methods directly.
            _inner = objRef.As(global::ABI.WinUIEditor.IAutoCCompletedEventArgsMethods.IID);
        }

        /// <summary>Gets whether the two wrappers are equal.</summary>
        /// <param name="x">The first wrapper.</param>
        /// <param name="y">The second wrapper.</param>
        /// <returns>Whether the two wrappers are equal</returns>
        public static bool operator ==(AutoCCompletedEventArgs? x, AutoCCompletedEventArgs? y) => (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);

        /// <summary>Gets whether the two wrappers are equal.</summary>
        /// <param name="x">The first wrapper.</param>
        /// <param name="y">The second wrapper.</param>
        /// <returns>Whether the two wrappers are equal</returns>
        public static bool operator !=(AutoCCompletedEventArgs? x, AutoCCompletedEventArgs? y) => !(x == y);

        /// <summary>Gets whether this instance is equal to the given wrapper.</summary>
        /// <param name="other">The wrapper to check for equality.</param>
        /// <returns>Whether this instance is equal to the given wrapper.</returns>
        public bool Equals(AutoCCompletedEventArgs? other) => this == other;

        /// <inheritdoc />
        public override bool Equals(object? obj) => obj is AutoCCompletedEventArgs other && this == other;

        /// <inheritdoc />
        public override int GetHashCode() => ThisPtr.GetHashCode();

        /// <summary>
        /// True lets the runtime pass the native object instead of this wrapper when marshalling it
        /// back out.
        /// </summary>
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // Only the first successful CompareExchange stores a dictionary. A thread that loses
            // the race returns the winner's instance, so callers never see two caches.
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
            return _queryInterfaceCache;
        }

        /// <summary>
        /// Existing caches are returned without allocation; only a null field leads to
        /// MakeQueryInterfaceCache.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            // Same lazy creation as the query cache, for data keyed by runtime type.
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
            return _additionalTypeData;
        }

        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();


        /// <summary>
        /// Each getter here calls the ABI method on every access and keeps nothing, so repeated
        /// reads cross into native code each time. Read once into a local if the value is used
        /// often.
        /// </summary>
        public int Ch
        {
            get => global::ABI.WinUIEditor.IAutoCCompletedEventArgsMethods.get_Ch(_objRef_global__WinUIEditor_IAutoCCompletedEventArgs);
        }
        public global::WinUIEditor.CompletionMethods ListCompletionMethod
        {
            get => global::ABI.WinUIEditor.IAutoCCompletedEventArgsMethods.get_ListCompletionMethod(_objRef_global__WinUIEditor_IAutoCCompletedEventArgs);
        }
        public int Position
        {
            get => global::ABI.WinUIEditor.IAutoCCompletedEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IAutoCCompletedEventArgs);
        }
        public string Text
        {
            // Returned as a managed string by get_Text.
            get => global::ABI.WinUIEditor.IAutoCCompletedEventArgsMethods.get_Text(_objRef_global__WinUIEditor_IAutoCCompletedEventArgs);
        }

        public global::Windows.Storage.Streams.IBuffer TextAsBuffer
        {
            // Reads through its own ABI method, get_TextAsBuffer, and returns an IBuffer rather
            // than a string.
            get => global::ABI.WinUIEditor.IAutoCCompletedEventArgsMethods.get_TextAsBuffer(_objRef_global__WinUIEditor_IAutoCCompletedEventArgs);
        }

        /// <summary>
        /// Always false, so GetInterface only checks for IInspectable before forwarding.
        /// </summary>
        private bool IsOverridableInterface(in global::System.Guid iid)
        {
            return false;
        }

        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            // IInspectable is left to the runtime's default handling by returning NotHandled.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            // An HRESULT of zero or above from TryAs means success, and ppv holds the native
            // interface pointer.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            // Failure also returns NotHandled, so the runtime falls back to its usual lookup.
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
