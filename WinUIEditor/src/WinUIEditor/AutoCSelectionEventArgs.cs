/*
 * Wraps a native Windows Runtime object in a managed class exposing five read-only properties. The
 * internal constructor stores, in _inner, the incoming reference narrowed to this class's
 * interface. Every getter forwards _inner to the corresponding ABI method, so values are fetched
 * from native code on each read. FromAbi creates wrappers from raw pointers, equality and hashing
 * go by native pointer, lazily made dictionaries hold the IWinRTObject caches, and GetInterface
 * routes runtime interface queries to the native object.
 */
#pragma warning disable 0169 // The field 'xxx' is never used
#pragma warning disable 0414 // The field 'xxx' is assigned but its value is never used
#nullable enable
namespace WinUIEditor
{
    /// <summary>
    /// The attributes connect this class to its ABI helper type, RCW factory and projected
    /// interface so the WinRT marshalling layer can find them.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.AutoCSelectionEventArgs))]
    [global::ABI.WinUIEditor.AutoCSelectionEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(IAutoCSelectionEventArgs))]
    sealed public class AutoCSelectionEventArgs :
        global::System.Runtime.InteropServices.ICustomQueryInterface
        , global::WinRT.IWinRTObject
        , global::System.Runtime.InteropServices.IDynamicInterfaceCastable
        , global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        , global::System.IEquatable<AutoCSelectionEventArgs>
    {
        /// <summary>
        /// Holds the narrowed native reference, assigned once in the constructor. Getters and
        /// interface queries all use it.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        /// <summary>
        /// Filled in on demand by MakeQueryInterfaceCache. Volatile makes the published dictionary
        /// visible in full to every thread.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>? _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>? _additionalTypeData;
        /// <summary>
        /// Source of the pointer for equality and hashing. The fallback through NativeObject also
        /// returns _inner.
        /// </summary>
        private global::System.IntPtr ThisPtr => _inner != null ? _inner.ThisPtr : ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;

        /// <summary>
        /// Returns _inner itself, so each getter's ABI call runs against the one narrowed
        /// interface.
        /// </summary>
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IAutoCSelectionEventArgs
        {
            get
            {
                return _inner;
            }
        }
        /// <summary>
        /// A zero pointer gives null straight away. Otherwise MarshalInspectable yields the managed
        /// object for that pointer.
        /// </summary>
        public static AutoCSelectionEventArgs FromAbi(global::System.IntPtr thisPtr)
        {
            if (thisPtr == global::System.IntPtr.Zero)
            {
                return null;
            }

            return global::WinRT.MarshalInspectable<AutoCSelectionEventArgs>.FromAbi(thisPtr);
        }

        internal AutoCSelectionEventArgs(global::WinRT.IObjectReference objRef)
        {
            // As fetches the interface with this IID from objRef. The getters call that
            // interface's methods through _inner, so they depend on this narrowing.
            _inner = objRef.As(global::ABI.WinUIEditor.IAutoCSelectionEventArgsMethods.IID);
        }

        /// <summary>Gets whether the two wrappers are equal.</summary>
        /// <param name="x">The first wrapper.</param>
        /// <param name="y">The second wrapper.</param>
        /// <returns>Whether the two wrappers are equal</returns>
        public static bool operator ==(AutoCSelectionEventArgs? x, AutoCSelectionEventArgs? y) => (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);

        /// <summary>Gets whether the two wrappers are equal.</summary>
        /// <param name="x">The first wrapper.</param>
        /// <param name="y">The second wrapper.</param>
        /// <returns>Whether the two wrappers are equal</returns>
        public static bool operator !=(AutoCSelectionEventArgs? x, AutoCSelectionEventArgs? y) => !(x == y);

        /// <summary>Gets whether this instance is equal to the given wrapper.</summary>
        /// <param name="other">The wrapper to check for equality.</param>
        /// <returns>Whether this instance is equal to the given wrapper.</returns>
        public bool Equals(AutoCSelectionEventArgs? other) => this == other;

        /// <inheritdoc />
        public override bool Equals(object? obj) => obj is AutoCSelectionEventArgs other && this == other;

        /// <inheritdoc />
        public override int GetHashCode() => ThisPtr.GetHashCode();

        /// <summary>
        /// True means the runtime may swap this wrapper for its native object when marshalling it
        /// back.
        /// </summary>
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // CompareExchange writes only over null. When threads race, the first store wins and
            // every caller returns that same dictionary.
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
            return _queryInterfaceCache;
        }

        /// <summary>
        /// Once the field is set, the null check returns it without a call to
        /// MakeQueryInterfaceCache.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            // Builds the additional type data dictionary lazily, with the same single-winner race
            // behaviour as the query cache.
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
            return _additionalTypeData;
        }

        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();


        /// <summary>
        /// Each getter below makes a fresh native call per access with no caching, so copy a value
        /// to a local when it is needed more than once.
        /// </summary>
        public int Ch
        {
            get => global::ABI.WinUIEditor.IAutoCSelectionEventArgsMethods.get_Ch(_objRef_global__WinUIEditor_IAutoCSelectionEventArgs);
        }
        public global::WinUIEditor.CompletionMethods ListCompletionMethod
        {
            get => global::ABI.WinUIEditor.IAutoCSelectionEventArgsMethods.get_ListCompletionMethod(_objRef_global__WinUIEditor_IAutoCSelectionEventArgs);
        }
        public int Position
        {
            get => global::ABI.WinUIEditor.IAutoCSelectionEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IAutoCSelectionEventArgs);
        }
        public string Text
        {
            // get_Text returns the value as a managed string.
            get => global::ABI.WinUIEditor.IAutoCSelectionEventArgsMethods.get_Text(_objRef_global__WinUIEditor_IAutoCSelectionEventArgs);
        }

        public global::Windows.Storage.Streams.IBuffer TextAsBuffer
        {
            // Fetched by its own ABI method, get_TextAsBuffer, and returned as an IBuffer rather
            // than a string.
            get => global::ABI.WinUIEditor.IAutoCSelectionEventArgsMethods.get_TextAsBuffer(_objRef_global__WinUIEditor_IAutoCSelectionEventArgs);
        }

        /// <summary>
        /// Returns false for any IID, leaving the IInspectable comparison as the only early exit in
        /// GetInterface.
        /// </summary>
        private bool IsOverridableInterface(in global::System.Guid iid)
        {
            return false;
        }

        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            // IInspectable goes back to the runtime as NotHandled for its default handling.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            // Any HRESULT of zero or above from TryAs counts as success, and ppv then carries the
            // native interface pointer.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            // When TryAs fails, NotHandled hands the query back to the runtime's normal
            // resolution.
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
