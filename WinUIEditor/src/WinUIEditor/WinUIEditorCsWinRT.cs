/*
 * Wraps native Windows Runtime event-argument objects for the editor as read-only .NET classes,
 * one per event kind, each holding a single interface reference to the native object. A wrapper
 * comes either from a raw ABI pointer through FromAbi or from an existing object reference through
 * the internal constructor, which narrows that reference to the class's own interface. Every
 * property getter forwards to the matching ABI method on that reference, so no value is stored
 * here. Equality and hashing compare native pointers, and two lazily created per-instance
 * dictionaries serve the interop runtime's interface and type-data lookups.
 */
namespace WinUIEditor
{
    /// <summary>
    /// Read-only view of a key event exposing Ch and Modifiers as raw integers; the attributes link
    /// the class to its runtime name and its ABI helper and factory types, so the interop layer can
    /// map between native pointers and instances.
    /// </summary>
    [global::WinRT.WindowsRuntimeTypeAttribute("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperTypeAttribute(typeof(global::ABI.WinUIEditor.KeyEventArgs))]
    [global::ABI.WinUIEditor.KeyEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClassAttribute(typeof(global::WinUIEditor.IKeyEventArgs))]
    public sealed class KeyEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<KeyEventArgs>
    {
        /// <summary>
        /// Sole reference to the native object, already narrowed to the IKeyEventArgs interface by
        /// the constructor; every property, equality check and interface query goes through it, and
        /// it is never reassigned after construction.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        /// <summary>
        /// Stays null until first requested, then filled by MakeQueryInterfaceCache; volatile so a
        /// dictionary published by one thread is seen by others without a lock.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        /// <summary>
        /// Keyed by type handle to hold arbitrary per-type data for the interop runtime, created on
        /// first use by MakeAdditionalTypeData with the same race-tolerant scheme.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        /// <summary>
        /// Native interface pointer that serves as this wrapper's identity for ==, Equals and
        /// GetHashCode.
        /// </summary>
        private global::System.IntPtr ThisPtr => _inner?.ThisPtr ?? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
        /// <summary>
        /// Alias of _inner that every property getter passes to the ABI methods.
        /// </summary>
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IKeyEventArgs => _inner;
        /// <summary>
        /// A zero pointer yields null without calling the marshaler; any other pointer is handed to
        /// MarshalInspectable, which returns the managed wrapper for that native object.
        /// </summary>
        public static global::WinUIEditor.KeyEventArgs FromAbi(global::System.IntPtr thisPtr) => thisPtr == global::System.IntPtr.Zero ? default : global::WinRT.MarshalInspectable<global::WinUIEditor.KeyEventArgs>.FromAbi(thisPtr);
        /// <summary>
        /// As queries the given reference for the interface identified by IKeyEventArgsMethods.IID
        /// and keeps the result, so later getters call through that interface rather than whatever
        /// the caller passed.
        /// </summary>
        internal KeyEventArgs(global::WinRT.IObjectReference objRef) => _inner= objRef.As(global::ABI.WinUIEditor.IKeyEventArgsMethods.IID);
        /// <summary>
        /// Compares native pointers: a null operand counts as IntPtr.Zero, so two nulls are equal
        /// and null never equals a live wrapper, while two distinct managed wrappers over the same
        /// pointer are equal.
        /// </summary>
        public static bool operator ==(global::WinUIEditor.KeyEventArgs x, global::WinUIEditor.KeyEventArgs y) => (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);
        public static bool operator !=(global::WinUIEditor.KeyEventArgs x, global::WinUIEditor.KeyEventArgs y) => !(x == y);
        /// <summary>
        /// Defers to the pointer-based operator, so property values are never compared.
        /// </summary>
        public bool Equals(global::WinUIEditor.KeyEventArgs other) => this == other;
        /// <summary>
        /// Anything that is not a KeyEventArgs, including null, is unequal.
        /// </summary>
        public override bool Equals(object obj) =>  obj is global::WinUIEditor.KeyEventArgs that && this == that ;
        /// <summary>
        /// Hashes the same pointer that equality compares, so equal wrappers always produce equal
        /// hash codes.
        /// </summary>
        public override int GetHashCode() => ThisPtr.GetHashCode();
        /// <summary>
        /// Tells the interop runtime that the native object can be unwrapped from this wrapper.
        /// </summary>
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        /// <summary>
        /// Exposes _inner as the native object, which GetInterface queries for other interfaces.
        /// </summary>
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        /// <summary>
        /// Installs a fresh dictionary only while the field is still null and then returns the
        /// field; if two threads race, both build a dictionary, the first exchange wins, the second
        /// instance is discarded, and both callers get the winner.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }
        /// <summary>
        /// Fast path reads the volatile field; only while it is null does a call pay for
        /// MakeQueryInterfaceCache.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
        /// <summary>
        /// Same publish-once scheme as MakeQueryInterfaceCache, applied to the type-data
        /// dictionary.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        /// <summary>
        /// Character of the key event as a raw integer, fetched from the native object on each
        /// read.
        /// </summary>
        public int Ch
        {
            get => ABI.WinUIEditor.IKeyEventArgsMethods.get_Ch(_objRef_global__WinUIEditor_IKeyEventArgs);
        }
        /// <summary>
        /// Modifier state passed through unchanged as an integer; this class does not interpret its
        /// bits.
        /// </summary>
        public int Modifiers
        {
            get => ABI.WinUIEditor.IKeyEventArgsMethods.get_Modifiers(_objRef_global__WinUIEditor_IKeyEventArgs);
        }
        /// <summary>
        /// Returns false for every IID, so in GetInterface only the IInspectable check can route a
        /// request away from the native object.
        /// </summary>
        private global::System.Boolean IsOverridableInterface(in global::System.Guid iid)
        {
            return false;
        }
        /// <summary>
        /// Answers COM QueryInterface calls made on this managed object by delegating them to the
        /// wrapped native object.
        /// </summary>
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            // ppv must be assigned on every path, so it starts at zero and stays zero whenever
            // NotHandled is returned.
            ppv = default;
            // IInspectable is left NotHandled so the runtime's default handling supplies it
            // instead of the native object.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid) {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            // TryAs yields an HRESULT; any non-negative value is success and returns the native
            // interface pointer in ppv, while a negative one becomes NotHandled rather than an
            // exception.
            return ((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0 ? global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled : global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
namespace WinUIEditor
{
    /// <summary>
    /// Read-only view of a recorded macro step exposing Message, WParam and LParam as raw integers,
    /// built on the same single-reference wrapper pattern as KeyEventArgs.
    /// </summary>
    [global::WinRT.WindowsRuntimeTypeAttribute("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperTypeAttribute(typeof(global::ABI.WinUIEditor.MacroRecordEventArgs))]
    [global::ABI.WinUIEditor.MacroRecordEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClassAttribute(typeof(global::WinUIEditor.IMacroRecordEventArgs))]
    public sealed class MacroRecordEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<MacroRecordEventArgs>
    {
        /// <summary>
        /// Native reference narrowed to IMacroRecordEventArgs at construction and shared by all
        /// getters, equality and GetInterface.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        /// <summary>
        /// Lazily filled by MakeQueryInterfaceCache; volatile for lock-free publication across
        /// threads.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        /// <summary>
        /// Pointer identity for equality and hashing, read from _inner.
        /// </summary>
        private global::System.IntPtr ThisPtr => _inner?.ThisPtr ?? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IMacroRecordEventArgs => _inner;
        /// <summary>
        /// Zero maps to null; any other pointer goes through MarshalInspectable to obtain the
        /// managed wrapper.
        /// </summary>
        public static global::WinUIEditor.MacroRecordEventArgs FromAbi(global::System.IntPtr thisPtr) => thisPtr == global::System.IntPtr.Zero ? default : global::WinRT.MarshalInspectable<global::WinUIEditor.MacroRecordEventArgs>.FromAbi(thisPtr);
        /// <summary>
        /// Narrows the incoming reference to the interface named by
        /// IMacroRecordEventArgsMethods.IID before storing it.
        /// </summary>
        internal MacroRecordEventArgs(global::WinRT.IObjectReference objRef) => _inner= objRef.As(global::ABI.WinUIEditor.IMacroRecordEventArgsMethods.IID);
        /// <summary>
        /// Pointer comparison with null treated as zero, so two wrappers of one native object are
        /// equal and a wrapper never equals null.
        /// </summary>
        public static bool operator ==(global::WinUIEditor.MacroRecordEventArgs x, global::WinUIEditor.MacroRecordEventArgs y) => (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);
        public static bool operator !=(global::WinUIEditor.MacroRecordEventArgs x, global::WinUIEditor.MacroRecordEventArgs y) => !(x == y);
        public bool Equals(global::WinUIEditor.MacroRecordEventArgs other) => this == other;
        public override bool Equals(object obj) =>  obj is global::WinUIEditor.MacroRecordEventArgs that && this == that ;
        /// <summary>
        /// Uses the compared pointer, keeping hashing consistent with ==.
        /// </summary>
        public override int GetHashCode() => ThisPtr.GetHashCode();
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        /// <summary>
        /// CompareExchange keeps only the first dictionary stored; a thread that loses the race
        /// drops its own and returns the shared one.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        /// <summary>
        /// LParam of the recorded message as a raw integer, fetched on each read.
        /// </summary>
        public int LParam
        {
            get => ABI.WinUIEditor.IMacroRecordEventArgsMethods.get_LParam(_objRef_global__WinUIEditor_IMacroRecordEventArgs);
        }
        /// <summary>
        /// Message value as a raw integer, read from the native object each time.
        /// </summary>
        public int Message
        {
            get => ABI.WinUIEditor.IMacroRecordEventArgsMethods.get_Message(_objRef_global__WinUIEditor_IMacroRecordEventArgs);
        }
        /// <summary>
        /// WParam of the recorded message, returned as a raw integer.
        /// </summary>
        public int WParam
        {
            get => ABI.WinUIEditor.IMacroRecordEventArgsMethods.get_WParam(_objRef_global__WinUIEditor_IMacroRecordEventArgs);
        }
        /// <summary>
        /// Always false, leaving the IInspectable test as the only early NotHandled case in
        /// GetInterface.
        /// </summary>
        private global::System.Boolean IsOverridableInterface(in global::System.Guid iid)
        {
            return false;
        }
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            // IInspectable requests are declined so the runtime answers them itself.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid) {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            // Non-negative HRESULT from TryAs means success and ppv carries the native pointer;
            // otherwise NotHandled is returned with ppv still zero.
            return ((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0 ? global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled : global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
namespace WinUIEditor
{
    /// <summary>
    /// Read-only view of a margin click exposing Margin, Modifiers and Position as raw integers
    /// through the same wrapper pattern.
    /// </summary>
    [global::WinRT.WindowsRuntimeTypeAttribute("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperTypeAttribute(typeof(global::ABI.WinUIEditor.MarginClickEventArgs))]
    [global::ABI.WinUIEditor.MarginClickEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClassAttribute(typeof(global::WinUIEditor.IMarginClickEventArgs))]
    public sealed class MarginClickEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<MarginClickEventArgs>
    {
        /// <summary>
        /// Native reference narrowed to IMarginClickEventArgs at construction; the only object the
        /// getters read from.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        /// <summary>
        /// Pointer whose value decides equality and hash code for this wrapper.
        /// </summary>
        private global::System.IntPtr ThisPtr => _inner?.ThisPtr ?? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IMarginClickEventArgs => _inner;
        public static global::WinUIEditor.MarginClickEventArgs FromAbi(global::System.IntPtr thisPtr) => thisPtr == global::System.IntPtr.Zero ? default : global::WinRT.MarshalInspectable<global::WinUIEditor.MarginClickEventArgs>.FromAbi(thisPtr);
        /// <summary>
        /// Narrows the incoming reference to the interface named by
        /// IMarginClickEventArgsMethods.IID before storing it.
        /// </summary>
        internal MarginClickEventArgs(global::WinRT.IObjectReference objRef) => _inner= objRef.As(global::ABI.WinUIEditor.IMarginClickEventArgsMethods.IID);
        /// <summary>
        /// Identity by native pointer, with a null operand treated as zero.
        /// </summary>
        public static bool operator ==(global::WinUIEditor.MarginClickEventArgs x, global::WinUIEditor.MarginClickEventArgs y) => (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);
        public static bool operator !=(global::WinUIEditor.MarginClickEventArgs x, global::WinUIEditor.MarginClickEventArgs y) => !(x == y);
        public bool Equals(global::WinUIEditor.MarginClickEventArgs other) => this == other;
        public override bool Equals(object obj) =>  obj is global::WinUIEditor.MarginClickEventArgs that && this == that ;
        public override int GetHashCode() => ThisPtr.GetHashCode();
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        /// <summary>
        /// Race-tolerant one-time creation: the dictionary in the field after the exchange is the
        /// one every caller uses.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        /// <summary>
        /// Index of the clicked margin as a raw integer, read on each access.
        /// </summary>
        public int Margin
        {
            get => ABI.WinUIEditor.IMarginClickEventArgsMethods.get_Margin(_objRef_global__WinUIEditor_IMarginClickEventArgs);
        }
        /// <summary>
        /// Modifier state as an integer, passed through without interpretation.
        /// </summary>
        public int Modifiers
        {
            get => ABI.WinUIEditor.IMarginClickEventArgsMethods.get_Modifiers(_objRef_global__WinUIEditor_IMarginClickEventArgs);
        }
        /// <summary>
        /// Position reported by the native event, returned as a raw integer.
        /// </summary>
        public int Position
        {
            get => ABI.WinUIEditor.IMarginClickEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IMarginClickEventArgs);
        }
        private global::System.Boolean IsOverridableInterface(in global::System.Guid iid)
        {
            return false;
        }
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            // IInspectable is declined; every other IID is passed on to the native object.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid) {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            // Success from TryAs, meaning a non-negative HRESULT, returns Handled with the native
            // pointer in ppv.
            return ((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0 ? global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled : global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
namespace WinUIEditor
{
    /// <summary>
    /// Read-only view of a right click in a margin, with the same three integer properties and
    /// wrapper behaviour as MarginClickEventArgs but its own interface.
    /// </summary>
    [global::WinRT.WindowsRuntimeTypeAttribute("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperTypeAttribute(typeof(global::ABI.WinUIEditor.MarginRightClickEventArgs))]
    [global::ABI.WinUIEditor.MarginRightClickEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClassAttribute(typeof(global::WinUIEditor.IMarginRightClickEventArgs))]
    public sealed class MarginRightClickEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<MarginRightClickEventArgs>
    {
        /// <summary>
        /// Native reference narrowed to IMarginRightClickEventArgs, distinct from the interface
        /// MarginClickEventArgs holds.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        private global::System.IntPtr ThisPtr => _inner?.ThisPtr ?? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IMarginRightClickEventArgs => _inner;
        public static global::WinUIEditor.MarginRightClickEventArgs FromAbi(global::System.IntPtr thisPtr) => thisPtr == global::System.IntPtr.Zero ? default : global::WinRT.MarshalInspectable<global::WinUIEditor.MarginRightClickEventArgs>.FromAbi(thisPtr);
        /// <summary>
        /// Narrows the incoming reference to the interface named by
        /// IMarginRightClickEventArgsMethods.IID, so the getters below call the right-click
        /// interface.
        /// </summary>
        internal MarginRightClickEventArgs(global::WinRT.IObjectReference objRef) => _inner= objRef.As(global::ABI.WinUIEditor.IMarginRightClickEventArgsMethods.IID);
        /// <summary>
        /// Two wrappers of the same native object compare equal; null on either side is treated as
        /// a zero pointer.
        /// </summary>
        public static bool operator ==(global::WinUIEditor.MarginRightClickEventArgs x, global::WinUIEditor.MarginRightClickEventArgs y) => (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);
        public static bool operator !=(global::WinUIEditor.MarginRightClickEventArgs x, global::WinUIEditor.MarginRightClickEventArgs y) => !(x == y);
        public bool Equals(global::WinUIEditor.MarginRightClickEventArgs other) => this == other;
        public override bool Equals(object obj) =>  obj is global::WinUIEditor.MarginRightClickEventArgs that && this == that ;
        public override int GetHashCode() => ThisPtr.GetHashCode();
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        /// <summary>
        /// Only the first dictionary to reach the exchange is kept; later callers read that same
        /// instance back.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        /// <summary>
        /// Margin index read from the native object each time it is accessed.
        /// </summary>
        public int Margin
        {
            get => ABI.WinUIEditor.IMarginRightClickEventArgsMethods.get_Margin(_objRef_global__WinUIEditor_IMarginRightClickEventArgs);
        }
        /// <summary>
        /// Raw modifier integer, not decoded here.
        /// </summary>
        public int Modifiers
        {
            get => ABI.WinUIEditor.IMarginRightClickEventArgsMethods.get_Modifiers(_objRef_global__WinUIEditor_IMarginRightClickEventArgs);
        }
        /// <summary>
        /// Position from the native event as an integer.
        /// </summary>
        public int Position
        {
            get => ABI.WinUIEditor.IMarginRightClickEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IMarginRightClickEventArgs);
        }
        private global::System.Boolean IsOverridableInterface(in global::System.Guid iid)
        {
            return false;
        }
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            // IInspectable is declined; every other IID goes to the native object.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid) {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            // A failing HRESULT becomes NotHandled, leaving ppv at zero.
            return ((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0 ? global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled : global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
namespace WinUIEditor
{
    /// <summary>
    /// Read-only view of a document modification, the largest of these wrappers, with counts,
    /// positions, fold levels, a flags integer and the changed text as both a string and a buffer.
    /// </summary>
    [global::WinRT.WindowsRuntimeTypeAttribute("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperTypeAttribute(typeof(global::ABI.WinUIEditor.ModifiedEventArgs))]
    [global::ABI.WinUIEditor.ModifiedEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClassAttribute(typeof(global::WinUIEditor.IModifiedEventArgs))]
    public sealed class ModifiedEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<ModifiedEventArgs>
    {
        /// <summary>
        /// Native reference narrowed to IModifiedEventArgs; each of the eleven getters makes its
        /// own call through it.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        /// <summary>
        /// Pointer identity used by equality and hashing.
        /// </summary>
        private global::System.IntPtr ThisPtr => _inner?.ThisPtr ?? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IModifiedEventArgs => _inner;
        public static global::WinUIEditor.ModifiedEventArgs FromAbi(global::System.IntPtr thisPtr) => thisPtr == global::System.IntPtr.Zero ? default : global::WinRT.MarshalInspectable<global::WinUIEditor.ModifiedEventArgs>.FromAbi(thisPtr);
        /// <summary>
        /// Narrows the incoming reference to the interface named by IModifiedEventArgsMethods.IID
        /// before storing it.
        /// </summary>
        internal ModifiedEventArgs(global::WinRT.IObjectReference objRef) => _inner= objRef.As(global::ABI.WinUIEditor.IModifiedEventArgsMethods.IID);
        /// <summary>
        /// Equality is by native pointer only, so two wrappers with identical property values but
        /// different native objects are unequal.
        /// </summary>
        public static bool operator ==(global::WinUIEditor.ModifiedEventArgs x, global::WinUIEditor.ModifiedEventArgs y) => (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);
        public static bool operator !=(global::WinUIEditor.ModifiedEventArgs x, global::WinUIEditor.ModifiedEventArgs y) => !(x == y);
        public bool Equals(global::WinUIEditor.ModifiedEventArgs other) => this == other;
        public override bool Equals(object obj) =>  obj is global::WinUIEditor.ModifiedEventArgs that && this == that ;
        public override int GetHashCode() => ThisPtr.GetHashCode();
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        /// <summary>
        /// Lazy creation where the losing thread's dictionary is discarded and the stored one is
        /// returned.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        /// <summary>
        /// Count of annotation lines added, as reported by the native event.
        /// </summary>
        public int AnnotationLinesAdded
        {
            get => ABI.WinUIEditor.IModifiedEventArgsMethods.get_AnnotationLinesAdded(_objRef_global__WinUIEditor_IModifiedEventArgs);
        }
        /// <summary>
        /// Fold level after the change; compare with FoldLevelPrev to see how it moved.
        /// </summary>
        public int FoldLevelNow
        {
            get => ABI.WinUIEditor.IModifiedEventArgsMethods.get_FoldLevelNow(_objRef_global__WinUIEditor_IModifiedEventArgs);
        }
        public int FoldLevelPrev
        {
            get => ABI.WinUIEditor.IModifiedEventArgsMethods.get_FoldLevelPrev(_objRef_global__WinUIEditor_IModifiedEventArgs);
        }
        /// <summary>
        /// Length reported by the native event, as an integer.
        /// </summary>
        public int Length
        {
            get => ABI.WinUIEditor.IModifiedEventArgsMethods.get_Length(_objRef_global__WinUIEditor_IModifiedEventArgs);
        }
        public int Line
        {
            get => ABI.WinUIEditor.IModifiedEventArgsMethods.get_Line(_objRef_global__WinUIEditor_IModifiedEventArgs);
        }
        /// <summary>
        /// Lines added by the change, passed through as the native integer.
        /// </summary>
        public int LinesAdded
        {
            get => ABI.WinUIEditor.IModifiedEventArgsMethods.get_LinesAdded(_objRef_global__WinUIEditor_IModifiedEventArgs);
        }
        /// <summary>
        /// Modification flags as a raw integer; this class does not split them into named values.
        /// </summary>
        public int ModificationType
        {
            get => ABI.WinUIEditor.IModifiedEventArgsMethods.get_ModificationType(_objRef_global__WinUIEditor_IModifiedEventArgs);
        }
        public int Position
        {
            get => ABI.WinUIEditor.IModifiedEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IModifiedEventArgs);
        }
        /// <summary>
        /// Changed text converted to a string by the ABI getter on every read, so repeated reads
        /// repeat the native call.
        /// </summary>
        public string Text
        {
            get => ABI.WinUIEditor.IModifiedEventArgsMethods.get_Text(_objRef_global__WinUIEditor_IModifiedEventArgs);
        }
        /// <summary>
        /// Same text exposed as an IBuffer, for callers that want the bytes instead of a string.
        /// </summary>
        public global::Windows.Storage.Streams.IBuffer TextAsBuffer
        {
            get => ABI.WinUIEditor.IModifiedEventArgsMethods.get_TextAsBuffer(_objRef_global__WinUIEditor_IModifiedEventArgs);
        }
        /// <summary>
        /// Token value from the native event, returned unchanged.
        /// </summary>
        public int Token
        {
            get => ABI.WinUIEditor.IModifiedEventArgsMethods.get_Token(_objRef_global__WinUIEditor_IModifiedEventArgs);
        }
        /// <summary>
        /// Always false, so no interface is treated as overridable by this wrapper.
        /// </summary>
        private global::System.Boolean IsOverridableInterface(in global::System.Guid iid)
        {
            return false;
        }
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            // IInspectable is declined so the runtime handles it; every other IID goes to the
            // native object.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid) {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            // TryAs reports an HRESULT; non-negative means Handled with ppv set, negative means
            // NotHandled.
            return ((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0 ? global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled : global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
