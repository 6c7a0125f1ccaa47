/*
 * Exposes a native event-arguments object as a managed sealed class with one read-only Int32
 * value, Position. The value is fetched from native code on every read and is never stored here.
 * All work goes through the one interface reference fixed in the constructor: property reads, the
 * pointer used for equality and hashing, and the interface queries that COM interop forwards in.
 * The two interop dictionaries start null and are created on first use, with a compare-and-swap so
 * that threads racing on first use end up sharing one instance.
 */
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.CallTipClickEventArgs))]
    [global::ABI.WinUIEditor.CallTipClickEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(ICallTipClickEventArgs))]
    public sealed class CallTipClickEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.IEquatable<CallTipClickEventArgs>
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so every member of this instance talks
        /// to the same native interface pointer.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        /// <summary>
        /// Volatile so that a dictionary published by one thread is seen by other threads without a
        /// lock; it stays null until the interop layer first asks for it.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;

        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_ICallTipClickEventArgs => _inner;

        /// <summary>
        /// Returns the underlying <see cref="global::System.IntPtr"/> instance pointer.
        /// </summary>
        /// <returns>The underlying <see cref="global::System.IntPtr"/> instance pointer.</returns>
        private global::System.IntPtr ThisPtr => _inner?.ThisPtr ?? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
        /// <summary>
        /// Creates a <see cref="global::WinUIEditor.CallTipClickEventArgs"/> from the specified pointer.
        /// </summary>
        /// <param name="thisPtr">The <see cref="global::System.IntPtr"/> pointer to create the <see cref="global::WinUIEditor.CallTipClickEventArgs"/> from.</param>
        /// <returns>A <see cref="global::WinUIEditor.CallTipClickEventArgs"/> from a pointer to an instance. This will return <c>null</c> if the pointer is <c>null</c>.</returns>
        public static global::WinUIEditor.CallTipClickEventArgs FromAbi(global::System.IntPtr thisPtr) =>
            thisPtr == global::System.IntPtr.Zero ? null : global::WinRT.MarshalInspectable<global::WinUIEditor.CallTipClickEventArgs>.FromAbi(thisPtr);

        internal CallTipClickEventArgs(global::WinRT.IObjectReference objRef)
        {
            // As asks the incoming reference for this type's own interface, so _inner already
            // points at that interface and Position can call through it directly.
            _inner = objRef.As(global::ABI.WinUIEditor.ICallTipClickEventArgsMethods.IID);
        }

        /// <summary>
        /// Identity is the native pointer, not the managed wrapper. Two wrappers over the same
        /// native interface compare equal, two nulls compare equal because both map to IntPtr.Zero,
        /// and null against a live instance is false.
        /// </summary>
        public static bool operator ==(CallTipClickEventArgs x, CallTipClickEventArgs y) =>
            (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);

        public static bool operator !=(CallTipClickEventArgs x, CallTipClickEventArgs y) => !(x == y);

        /// <inheritdoc/>
        public bool Equals(CallTipClickEventArgs other) => this == other;

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is CallTipClickEventArgs other && this == other;

        /// <inheritdoc/>
        public override int GetHashCode() => ThisPtr.GetHashCode();

        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // Stores the new dictionary only if the field is still null. If two threads race, the
            // losing thread's dictionary is dropped and the re-read below returns the winner's, so
            // both callers share one cache.
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }

        /// <summary>
        /// Once the field is set, this skips creation entirely; only calls made before that reach
        /// MakeQueryInterfaceCache.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }

        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

        public global::System.Int32 Position
        {
            // Not cached: each read is a fresh call through the native interface.
            get => global::ABI.WinUIEditor.ICallTipClickEventArgsMethods.get_Position(_objRef_global__WinUIEditor_ICallTipClickEventArgs);
        }

        private bool IsOverridableInterface(global::System.Guid iid) => false;
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out global::System.IntPtr ppv)
        {
            ppv = global::System.IntPtr.Zero;
            // IInspectable is left to default interop handling by returning NotHandled.
            // IsOverridableInterface is false for every IID here, so only that one IID takes this
            // branch.
            if (IsOverridableInterface(iid) ||
                global::WinRT.Interop.IID.IID_IInspectable == iid)
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;

            // Any other IID is requested from the native object. A non-negative HRESULT counts as
            // success, and ppv then carries the returned interface pointer; otherwise NotHandled
            // is returned.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
