/*
 * Exposes a native event-arguments object as a managed sealed class with two read-only Int32
 * values, Ch and CharacterSource. Each read calls into native code; nothing is copied into the
 * wrapper. The single interface reference taken in the constructor drives the property reads, the
 * pointer-based equality and hash, and the answers to COM interface queries. The interop layer's
 * two dictionaries are created lazily and published with a compare-and-swap, so each instance ends
 * up with at most one of each.
 */
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.CharAddedEventArgs))]
    [global::ABI.WinUIEditor.CharAddedEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(ICharAddedEventArgs))]
    public sealed class CharAddedEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.IEquatable<CharAddedEventArgs>
    {
        /// <summary>
        /// Fixed at construction; both properties and ThisPtr read through it, so it must already
        /// point at this type's interface.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        /// <summary>
        /// Volatile lazily created cache; stays null until the interop layer first reads
        /// QueryInterfaceCache.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        /// <summary>
        /// Second lazily created dictionary, filled by the interop layer; created the same way as
        /// the cache above.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;

        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_ICharAddedEventArgs => _inner;

        /// <summary>
        /// Returns the underlying <see cref="global::System.IntPtr"/> instance pointer.
        /// </summary>
        /// <returns>The underlying <see cref="global::System.IntPtr"/> instance pointer.</returns>
        private global::System.IntPtr ThisPtr => _inner?.ThisPtr ?? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
        /// <summary>
        /// Creates a <see cref="global::WinUIEditor.CharAddedEventArgs"/> from the specified pointer.
        /// </summary>
        /// <param name="thisPtr">The <see cref="global::System.IntPtr"/> pointer to create the <see cref="global::WinUIEditor.CharAddedEventArgs"/> from.</param>
        /// <returns>A <see cref="global::WinUIEditor.CharAddedEventArgs"/> from a pointer to an instance. This will return <c>null</c> if the pointer is <c>null</c>.</returns>
        public static global::WinUIEditor.CharAddedEventArgs FromAbi(global::System.IntPtr thisPtr) =>
            thisPtr == global::System.IntPtr.Zero ? null : global::WinRT.MarshalInspectable<global::WinUIEditor.CharAddedEventArgs>.FromAbi(thisPtr);

        internal CharAddedEventArgs(global::WinRT.IObjectReference objRef)
        {
            // Queries the incoming reference for this type's interface. The result replaces
            // nothing later, so the wrapper's native identity is settled here.
            _inner = objRef.As(global::ABI.WinUIEditor.ICharAddedEventArgsMethods.IID);
        }

        /// <summary>
        /// Equality compares native pointers, with null mapped to IntPtr.Zero. For example, two
        /// wrappers around the same native interface are equal, two null variables are equal, and
        /// null against a live instance is not.
        /// </summary>
        public static bool operator ==(CharAddedEventArgs x, CharAddedEventArgs y) =>
            (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);

        public static bool operator !=(CharAddedEventArgs x, CharAddedEventArgs y) => !(x == y);

        /// <inheritdoc/>
        public bool Equals(CharAddedEventArgs other) => this == other;

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is CharAddedEventArgs other && this == other;

        /// <inheritdoc/>
        public override int GetHashCode() => ThisPtr.GetHashCode();

        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // If another thread already stored a dictionary, the comparand null no longer matches
            // and this thread's new one is discarded. Reading the field afterwards returns
            // whichever dictionary won.
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }

        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            // Uses the same publish-once pattern for the second dictionary, so concurrent first
            // readers share one instance.
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }

        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

        public global::System.Int32 Ch
        {
            // Each access makes a new call into the native interface, and the value is returned as
            // received.
            get => global::ABI.WinUIEditor.ICharAddedEventArgsMethods.get_Ch(_objRef_global__WinUIEditor_ICharAddedEventArgs);
        }

        public global::System.Int32 CharacterSource
        {
            // Also read live from native code, so two reads can differ only if the native object's
            // value changes.
            get => global::ABI.WinUIEditor.ICharAddedEventArgsMethods.get_CharacterSource(_objRef_global__WinUIEditor_ICharAddedEventArgs);
        }

        private bool IsOverridableInterface(global::System.Guid iid) => false;
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out global::System.IntPtr ppv)
        {
            ppv = global::System.IntPtr.Zero;
            // This type has no overridable interfaces, so only IInspectable is declined here and
            // left to the default handling.
            if (IsOverridableInterface(iid) ||
                global::WinRT.Interop.IID.IID_IInspectable == iid)
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;

            // Forwards the query to the wrapped native object and treats any non-negative HRESULT
            // as found.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
