/*
 * Exposes a native event-arguments object as a managed sealed class with three read-only Int32
 * values: Line, Modifiers and Position. None of them is stored; each read is a call through the
 * one interface reference fixed in the constructor. That reference also supplies the native
 * pointer used for equality and hashing, and it answers interface queries that COM interop
 * forwards to this object. The two interop dictionaries are created lazily on first access, using
 * a compare-and-swap so that racing threads share one instance.
 */
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.DoubleClickEventArgs))]
    [global::ABI.WinUIEditor.DoubleClickEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(IDoubleClickEventArgs))]
    public sealed class DoubleClickEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.IEquatable<DoubleClickEventArgs>
    {
        /// <summary>
        /// Assigned once in the constructor; the three properties, ThisPtr and GetInterface all
        /// depend on it.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        /// <summary>
        /// Volatile, so a cache published by one thread is visible to others; it remains null until
        /// first requested.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        /// <summary>
        /// Second lazily created dictionary, read by the interop layer through AdditionalTypeData.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;

        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IDoubleClickEventArgs => _inner;

        /// <summary>
        /// Returns the underlying <see cref="global::System.IntPtr"/> instance pointer.
        /// </summary>
        /// <returns>The underlying <see cref="global::System.IntPtr"/> instance pointer.</returns>
        private global::System.IntPtr ThisPtr => _inner?.ThisPtr ?? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
        /// <summary>
        /// Creates a <see cref="global::WinUIEditor.DoubleClickEventArgs"/> from the specified pointer.
        /// </summary>
        /// <param name="thisPtr">The <see cref="global::System.IntPtr"/> pointer to create the <see cref="global::WinUIEditor.DoubleClickEventArgs"/> from.</param>
        /// <returns>A <see cref="global::WinUIEditor.DoubleClickEventArgs"/> from a pointer to an instance. This will return <c>null</c> if the pointer is <c>null</c>.</returns>
        public static global::WinUIEditor.DoubleClickEventArgs FromAbi(global::System.IntPtr thisPtr) =>
            thisPtr == global::System.IntPtr.Zero ? null : global::WinRT.MarshalInspectable<global::WinUIEditor.DoubleClickEventArgs>.FromAbi(thisPtr);

        internal DoubleClickEventArgs(global::WinRT.IObjectReference objRef)
        {
            // As queries the given reference for this type's interface, and the result is the only
            // native reference this wrapper holds.
            _inner = objRef.As(global::ABI.WinUIEditor.IDoubleClickEventArgsMethods.IID);
        }

        /// <summary>
        /// The comparison uses native pointers, with null read as IntPtr.Zero. For example, two
        /// wrappers over one native interface are equal, null == null is true, and null against a
        /// live instance is false.
        /// </summary>
        public static bool operator ==(DoubleClickEventArgs x, DoubleClickEventArgs y) =>
            (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);

        public static bool operator !=(DoubleClickEventArgs x, DoubleClickEventArgs y) => !(x == y);

        /// <inheritdoc/>
        public bool Equals(DoubleClickEventArgs other) => this == other;

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is DoubleClickEventArgs other && this == other;

        /// <inheritdoc/>
        public override int GetHashCode() => ThisPtr.GetHashCode();

        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // CompareExchange stores the new dictionary only when the field is still null. A
            // thread that loses the race discards its own dictionary and returns the stored one on
            // the next line.
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }

        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            // Uses the same publish-once step, so every caller of AdditionalTypeData gets the same
            // dictionary.
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }

        /// <summary>
        /// Once the dictionary exists, this returns it directly without entering
        /// MakeAdditionalTypeData.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

        public global::System.Int32 Line
        {
            // Read live from native code on each access.
            get => global::ABI.WinUIEditor.IDoubleClickEventArgsMethods.get_Line(_objRef_global__WinUIEditor_IDoubleClickEventArgs);
        }

        public global::System.Int32 Modifiers
        {
            // Returned as the raw Int32 from native code; this wrapper applies no conversion or
            // mask.
            get => global::ABI.WinUIEditor.IDoubleClickEventArgsMethods.get_Modifiers(_objRef_global__WinUIEditor_IDoubleClickEventArgs);
        }

        public global::System.Int32 Position
        {
            // Another independent native call, so reading all three properties makes three
            // separate calls.
            get => global::ABI.WinUIEditor.IDoubleClickEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IDoubleClickEventArgs);
        }

        private bool IsOverridableInterface(global::System.Guid iid) => false;
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out global::System.IntPtr ppv)
        {
            ppv = global::System.IntPtr.Zero;
            // IsOverridableInterface is false for every IID, so this branch is taken only for
            // IInspectable, which is left to default handling.
            if (IsOverridableInterface(iid) ||
                global::WinRT.Interop.IID.IID_IInspectable == iid)
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;

            // The native object decides the remaining queries; a non-negative HRESULT means ppv
            // holds the requested interface and the query is Handled.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
