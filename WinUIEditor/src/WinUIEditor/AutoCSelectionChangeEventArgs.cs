/*
 * Gives managed code a wrapper around a native Windows Runtime object with four read-only
 * properties. The internal constructor narrows the incoming object reference to the class's
 * interface and keeps it in _inner. Each getter hands that reference to the matching ABI method
 * and returns the result, with no caching. FromAbi builds wrappers from raw pointers, equality and
 * hashing compare native pointers, dictionaries for the IWinRTObject caches are created on demand,
 * and GetInterface answers interface queries from the native object.
 */
#pragma warning disable 0169 // The field 'xxx' is never used
#pragma warning disable 0414 // The field 'xxx' is assigned but its value is never used
#nullable enable
namespace WinUIEditor
{
    /// <summary>
    /// These attributes associate the class with its ABI helper type, RCW factory and projected
    /// interface used by the WinRT marshalling layer.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.AutoCSelectionChangeEventArgs))]
    [global::ABI.WinUIEditor.AutoCSelectionChangeEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(IAutoCSelectionChangeEventArgs))]
    sealed public class AutoCSelectionChangeEventArgs :
        global::System.Runtime.InteropServices.ICustomQueryInterface
        , global::WinRT.IWinRTObject
        , global::System.Runtime.InteropServices.IDynamicInterfaceCastable
        , global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        , global::System.IEquatable<AutoCSelectionChangeEventArgs>
    {
        /// <summary>
        /// Narrowed native reference written only by the constructor. The property getters and
        /// interface queries both go through it.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        /// <summary>
        /// Remains null until MakeQueryInterfaceCache runs. Volatile ensures other threads see the
        /// stored dictionary fully built.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>? _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>? _additionalTypeData;
        /// <summary>
        /// Pointer behind equality and GetHashCode. The NativeObject fallback yields _inner again,
        /// so both paths agree.
        /// </summary>
        private global::System.IntPtr ThisPtr => _inner != null ? _inner.ThisPtr : ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;

        /// <summary>
        /// Hands back _inner. The getters pass it to the ABI methods, so all of them query the same
        /// narrowed interface.
        /// </summary>
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IAutoCSelectionChangeEventArgs
        {
            get
            {
                return _inner;
            }
        }
        /// <summary>
        /// Maps a zero pointer to null. Any other pointer is turned into the managed object by
        /// MarshalInspectable.
        /// </summary>
        public static AutoCSelectionChangeEventArgs FromAbi(global::System.IntPtr thisPtr)
        {
            if (thisPtr == global::System.IntPtr.Zero)
            {
                return null;
            }

            return global::WinRT.MarshalInspectable<AutoCSelectionChangeEventArgs>.FromAbi(thisPtr);
        }

        internal AutoCSelectionChangeEventArgs(global::WinRT.IObjectReference objRef)
        {
            // The getters call this interface's ABI methods directly, so As narrows objRef to the
            // interface with this IID first.
            _inner = objRef.As(global::ABI.WinUIEditor.IAutoCSelectionChangeEventArgsMethods.IID);
        }

        /// <summary>Gets whether the two wrappers are equal.</summary>
        /// <param name="x">The first wrapper.</param>
        /// <param name="y">The second wrapper.</param>
        /// <returns>Whether the two wrappers are equal</returns>
        public static bool operator ==(AutoCSelectionChangeEventArgs? x, AutoCSelectionChangeEventArgs? y) => (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);

        /// <summary>Gets whether the two wrappers are equal.</summary>
        /// <param name="x">The first wrapper.</param>
        /// <param name="y">The second wrapper.</param>
        /// <returns>Whether the two wrappers are equal</returns>
        public static bool operator !=(AutoCSelectionChangeEventArgs? x, AutoCSelectionChangeEventArgs? y) => !(x == y);

        /// <summary>Gets whether this instance is equal to the given wrapper.</summary>
        /// <param name="other">The wrapper to check for equality.</param>
        /// <returns>Whether this instance is equal to the given wrapper.</returns>
        public bool Equals(AutoCSelectionChangeEventArgs? other) => this == other;

        /// <inheritdoc />
        public override bool Equals(object? obj) => obj is AutoCSelectionChangeEventArgs other && this == other;

        /// <inheritdoc />
        public override int GetHashCode() => ThisPtr.GetHashCode();

        /// <summary>
        /// True allows the runtime to unwrap to the native object when this wrapper goes back to
        /// native code.
        /// </summary>
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // If the field is still null, CompareExchange stores a fresh dictionary. Otherwise the
            // new one is dropped and the existing one is returned, so racing threads share one
            // cache.
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
            return _queryInterfaceCache;
        }

        /// <summary>
        /// Only a null field triggers creation. Later calls read the stored dictionary directly.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            // Creates the per-type data store lazily with the same race handling as the query
            // cache.
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
            return _additionalTypeData;
        }

        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();


        /// <summary>
        /// Every getter below is a native call on each access, and this class stores none of the
        /// results.
        /// </summary>
        public int ListType
        {
            get => global::ABI.WinUIEditor.IAutoCSelectionChangeEventArgsMethods.get_ListType(_objRef_global__WinUIEditor_IAutoCSelectionChangeEventArgs);
        }
        public int Position
        {
            get => global::ABI.WinUIEditor.IAutoCSelectionChangeEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IAutoCSelectionChangeEventArgs);
        }
        public string Text
        {
            // Text comes back as a managed string from get_Text.
            get => global::ABI.WinUIEditor.IAutoCSelectionChangeEventArgsMethods.get_Text(_objRef_global__WinUIEditor_IAutoCSelectionChangeEventArgs);
        }

        public global::Windows.Storage.Streams.IBuffer TextAsBuffer
        {
            // Uses a separate ABI method, get_TextAsBuffer, and yields an IBuffer instead of a
            // string.
            get => global::ABI.WinUIEditor.IAutoCSelectionChangeEventArgsMethods.get_TextAsBuffer(_objRef_global__WinUIEditor_IAutoCSelectionChangeEventArgs);
        }

        /// <summary>
        /// No IID is treated as overridable, so GetInterface's first branch depends only on the
        /// IInspectable test.
        /// </summary>
        private bool IsOverridableInterface(in global::System.Guid iid)
        {
            return false;
        }

        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            // Requests for IInspectable get NotHandled and are left to the runtime.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            // TryAs succeeds when its HRESULT is zero or more. In that case ppv is the pointer
            // returned to the runtime.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            // A failing HRESULT results in NotHandled, and the runtime continues its own lookup.
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
