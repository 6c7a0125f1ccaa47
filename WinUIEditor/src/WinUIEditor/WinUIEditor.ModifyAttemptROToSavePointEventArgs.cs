/*
 * Wraps five Windows Runtime event-argument objects from the WinUIEditor component as sealed .NET
 * classes, each holding one native object reference narrowed to the class's own interface IID. A
 * native pointer reaches .NET through FromAbi, or an existing reference is narrowed by the
 * internal constructor. Equality, hashing and interface lookups all work on the native pointer
 * kept in _inner. Each class creates, on first use, two per-instance dictionaries that the WinRT
 * runtime reads for interface references and extra type data. Only NeedShownEventArgs exposes
 * data, reading Length and Position from the native object on every access.
 */
namespace WinUIEditor
{
    /// <summary>
    /// These attributes tie the class to its Windows Runtime name, its ABI helper type and its
    /// default interface. They also name the factory the runtime uses to build a wrapper when a
    /// native pointer of this class arrives.
    /// </summary>
    [WinRT.WindowsRuntimeType("WinUIEditor")]
    [WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.ModifyAttemptROEventArgs))]
    [WinRT.ProjectedRuntimeClass(typeof(global::WinUIEditor.IModifyAttemptROEventArgs))]
    [global::ABI.WinUIEditor.ModifyAttemptROEventArgsRcwFactory]
    public sealed class ModifyAttemptROEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<ModifyAttemptROEventArgs>
    {
        /// <summary>
        /// This is the only native reference, already narrowed to the class's interface by the
        /// constructor. It is readonly, so the pointer that equality and hashing rely on cannot
        /// change after construction.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        /// <summary>
        /// Supplies the native interface pointer that serves as this wrapper's identity for ==,
        /// Equals and GetHashCode.
        /// </summary>
        private nint ThisPtr => _inner is null ? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        /// <summary>
        /// Same object as _inner, under a name formed from the default interface.
        /// </summary>
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IModifyAttemptROEventArgs => _inner;

        /// <summary>
        /// A zero pointer maps to null instead of a wrapper, so an absent native argument arrives
        /// as null. Any other pointer goes to MarshalInspectable, which yields a wrapper for that
        /// native object.
        /// </summary>
        public static global::WinUIEditor.ModifyAttemptROEventArgs FromAbi(nint thisPtr) => thisPtr == (nint)0 ? null : global::WinRT.MarshalInspectable<global::WinUIEditor.ModifyAttemptROEventArgs>.FromAbi(thisPtr);

        internal ModifyAttemptROEventArgs(global::WinRT.IObjectReference objRef)
        {
            // Requests this class's interface by IID from objRef and stores the result, so _inner
            // refers to that interface rather than to whatever interface objRef held.
            _inner = objRef.As(global::ABI.WinUIEditor.IModifyAttemptROEventArgsMethods.IID);
        }

        /// <summary>
        /// Compares native pointers, with null treated as pointer zero. Two distinct wrappers over
        /// the same interface pointer are equal, and two nulls are equal. Null against a wrapper is
        /// unequal whenever that wrapper's pointer is non-zero.
        /// </summary>
        public static bool operator ==(ModifyAttemptROEventArgs x, ModifyAttemptROEventArgs y) => (x is null ? default : x.ThisPtr) == (y is null ? default : y.ThisPtr);
        /// <summary>
        /// Defined as the negation of ==, so the two operators cannot disagree.
        /// </summary>
        public static bool operator !=(ModifyAttemptROEventArgs x, ModifyAttemptROEventArgs y) => !(x == y);
        /// <summary>
        /// Routes through ==, so IEquatable and operator comparison give the same answer.
        /// </summary>
        public bool Equals(ModifyAttemptROEventArgs other) => this == other;
        /// <summary>
        /// Any object that is not a ModifyAttemptROEventArgs, null included, is unequal before any
        /// pointer is read.
        /// </summary>
        public override bool Equals(object obj) => obj is ModifyAttemptROEventArgs that && this == that;
        /// <summary>
        /// The hash comes from the same pointer that equality compares, so equal wrappers hash
        /// alike, as dictionaries and sets require.
        /// </summary>
        public override int GetHashCode() => ThisPtr.GetHashCode();

        /// <summary>
        /// Tells the WinRT runtime that the native object behind this wrapper may be taken out and
        /// handed back to native code directly.
        /// </summary>
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        /// <summary>
        /// The runtime and GetInterface reach the native object through this property, which
        /// returns _inner.
        /// </summary>
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        /// <summary>
        /// Left null until first use. It is volatile so that a reading thread sees a dictionary
        /// another thread has already stored.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        /// <summary>
        /// Stores a new dictionary only while the field is still null. CompareExchange returns the
        /// prior value. If this call won, that value is null, so ?? reads back the dictionary just
        /// stored. If another thread won first, that thread's dictionary comes back and the new one
        /// is dropped. Either way, every caller ends up with one shared dictionary.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache() => global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null) ?? _queryInterfaceCache;
        /// <summary>
        /// When the cache exists it is returned without allocating; only a null field leads into
        /// MakeQueryInterfaceCache.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        /// <summary>
        /// A per-instance store keyed by type handle for data the runtime attaches to this wrapper.
        /// It is created on first use in the same way as _queryInterfaceCache.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        /// <summary>
        /// Same CompareExchange pattern as MakeQueryInterfaceCache: the first stored dictionary
        /// wins and later racers receive it.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData() => global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null) ?? _additionalTypeData;
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

        /// <summary>
        /// Returns false for every IID, so the first test in GetInterface reduces to the
        /// IInspectable check.
        /// </summary>
        private bool IsOverridableInterface(global::System.Guid iid) => false;
        /// <summary>
        /// Answers interface requests for this wrapper by asking the native object, so the wrapper
        /// reports whatever interfaces that object supports.
        /// </summary>
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            // Starts ppv at zero because it is an out parameter. Every path that finds no
            // interface then leaves a null pointer.
            ppv = default;
            // IInspectable is returned as NotHandled, which leaves it to the runtime's default
            // handling instead of forwarding it to the native object.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }

            // TryAs returns an HRESULT, where zero or above means success. On success ppv already
            // holds the native pointer for the requested interface.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }

            // A failing HRESULT also ends in NotHandled, so the runtime's default lookup decides
            // the request.
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }

    [WinRT.WindowsRuntimeType("WinUIEditor")]
    [WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.NeedShownEventArgs))]
    [WinRT.ProjectedRuntimeClass(typeof(global::WinUIEditor.INeedShownEventArgs))]
    [global::ABI.WinUIEditor.NeedShownEventArgsRcwFactory]
    public sealed class NeedShownEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<NeedShownEventArgs>
    {
        /// <summary>
        /// Native reference narrowed to the INeedShownEventArgs interface. The Length and Position
        /// getters read it on every call.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        /// <summary>
        /// Native pointer used as identity by equality and hashing, as in ModifyAttemptROEventArgs.
        /// </summary>
        private nint ThisPtr => _inner is null ? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        /// <summary>
        /// Passed to the ABI getters for Length and Position; it is the same object as _inner.
        /// </summary>
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_INeedShownEventArgs => _inner;

        /// <summary>
        /// Zero maps to null, and any other pointer is wrapped through MarshalInspectable.
        /// </summary>
        public static global::WinUIEditor.NeedShownEventArgs FromAbi(nint thisPtr) => thisPtr == (nint)0 ? null : global::WinRT.MarshalInspectable<global::WinUIEditor.NeedShownEventArgs>.FromAbi(thisPtr);

        internal NeedShownEventArgs(global::WinRT.IObjectReference objRef)
        {
            // Narrows objRef to INeedShownEventArgs by IID. The property getters depend on _inner
            // being that interface.
            _inner = objRef.As(global::ABI.WinUIEditor.INeedShownEventArgsMethods.IID);
        }

        /// <summary>
        /// Pointer comparison with null as zero: wrappers over one interface pointer are equal even
        /// when they are distinct .NET objects.
        /// </summary>
        public static bool operator ==(NeedShownEventArgs x, NeedShownEventArgs y) => (x is null ? default : x.ThisPtr) == (y is null ? default : y.ThisPtr);
        public static bool operator !=(NeedShownEventArgs x, NeedShownEventArgs y) => !(x == y);
        public bool Equals(NeedShownEventArgs other) => this == other;
        public override bool Equals(object obj) => obj is NeedShownEventArgs that && this == that;
        /// <summary>
        /// Hash from the same pointer as equality, keeping equal wrappers in the same bucket.
        /// </summary>
        public override int GetHashCode() => ThisPtr.GetHashCode();

        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        /// <summary>
        /// Interface cache, created lazily and published through a volatile field.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        /// <summary>
        /// The first thread to swap in a dictionary wins, and any later racer receives that
        /// winner's dictionary from CompareExchange.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache() => global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null) ?? _queryInterfaceCache;
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        /// <summary>
        /// Same first-wins creation for the additional type data store.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData() => global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null) ?? _additionalTypeData;
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

        /// <summary>
        /// Each read calls the native getter, and nothing is stored on the .NET side. Two reads
        /// therefore report whatever the native object holds at each moment.
        /// </summary>
        public int Length => ABI.WinUIEditor.INeedShownEventArgsMethods.get_Length(_objRef_global__WinUIEditor_INeedShownEventArgs);
        /// <summary>
        /// Read from the native object on each access, like Length, through the same interface
        /// reference.
        /// </summary>
        public int Position => ABI.WinUIEditor.INeedShownEventArgsMethods.get_Position(_objRef_global__WinUIEditor_INeedShownEventArgs);

        /// <summary>
        /// Matches no IID at all, leaving IInspectable as the only interface refused before the
        /// native query.
        /// </summary>
        private bool IsOverridableInterface(global::System.Guid iid) => false;
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            // IInspectable is refused here and left to the runtime's default handling.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }

            // A non-negative HRESULT from TryAs means the native object supports the IID and ppv
            // holds its pointer.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }

            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }

    [WinRT.WindowsRuntimeType("WinUIEditor")]
    [WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.PaintedEventArgs))]
    [WinRT.ProjectedRuntimeClass(typeof(global::WinUIEditor.IPaintedEventArgs))]
    [global::ABI.WinUIEditor.PaintedEventArgsRcwFactory]
    public sealed class PaintedEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<PaintedEventArgs>
    {
        /// <summary>
        /// Native reference narrowed to IPaintedEventArgs; this class exposes no properties that
        /// read it.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        private nint ThisPtr => _inner is null ? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IPaintedEventArgs => _inner;

        /// <summary>
        /// Null for a zero pointer, otherwise a wrapper from MarshalInspectable.
        /// </summary>
        public static global::WinUIEditor.PaintedEventArgs FromAbi(nint thisPtr) => thisPtr == (nint)0 ? null : global::WinRT.MarshalInspectable<global::WinUIEditor.PaintedEventArgs>.FromAbi(thisPtr);

        internal PaintedEventArgs(global::WinRT.IObjectReference objRef)
        {
            // Stores objRef narrowed to IPaintedEventArgs by its IID.
            _inner = objRef.As(global::ABI.WinUIEditor.IPaintedEventArgsMethods.IID);
        }

        /// <summary>
        /// Equal when both sides hold the same interface pointer or both are null.
        /// </summary>
        public static bool operator ==(PaintedEventArgs x, PaintedEventArgs y) => (x is null ? default : x.ThisPtr) == (y is null ? default : y.ThisPtr);
        public static bool operator !=(PaintedEventArgs x, PaintedEventArgs y) => !(x == y);
        public bool Equals(PaintedEventArgs other) => this == other;
        public override bool Equals(object obj) => obj is PaintedEventArgs that && this == that;
        /// <summary>
        /// Hashes the native pointer so the result matches equality.
        /// </summary>
        public override int GetHashCode() => ThisPtr.GetHashCode();

        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        /// <summary>
        /// Lazily created interface cache. CompareExchange keeps the first dictionary stored and
        /// returns it to any thread that lost the race.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache() => global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null) ?? _queryInterfaceCache;
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        /// <summary>
        /// Additional type data store created the same first-wins way.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData() => global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null) ?? _additionalTypeData;
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

        private bool IsOverridableInterface(global::System.Guid iid) => false;
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            // IInspectable goes to the runtime's default handling; every other IID is forwarded to
            // the native object.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }

            // Success from TryAs is any HRESULT of zero or above, with ppv filled in.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }

            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }

    [WinRT.WindowsRuntimeType("WinUIEditor")]
    [WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.SavePointLeftEventArgs))]
    [WinRT.ProjectedRuntimeClass(typeof(global::WinUIEditor.ISavePointLeftEventArgs))]
    [global::ABI.WinUIEditor.SavePointLeftEventArgsRcwFactory]
    public sealed class SavePointLeftEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<SavePointLeftEventArgs>
    {
        /// <summary>
        /// Native reference narrowed to ISavePointLeftEventArgs; it also serves as this wrapper's
        /// identity.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        private nint ThisPtr => _inner is null ? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_ISavePointLeftEventArgs => _inner;

        /// <summary>
        /// Turns a zero pointer into null, and any other pointer into a wrapper through
        /// MarshalInspectable.
        /// </summary>
        public static global::WinUIEditor.SavePointLeftEventArgs FromAbi(nint thisPtr) => thisPtr == (nint)0 ? null : global::WinRT.MarshalInspectable<global::WinUIEditor.SavePointLeftEventArgs>.FromAbi(thisPtr);

        internal SavePointLeftEventArgs(global::WinRT.IObjectReference objRef)
        {
            // Narrows objRef to ISavePointLeftEventArgs by IID before storing it.
            _inner = objRef.As(global::ABI.WinUIEditor.ISavePointLeftEventArgsMethods.IID);
        }

        /// <summary>
        /// Pointer equality with null treated as zero, matching the other event-argument classes
        /// here.
        /// </summary>
        public static bool operator ==(SavePointLeftEventArgs x, SavePointLeftEventArgs y) => (x is null ? default : x.ThisPtr) == (y is null ? default : y.ThisPtr);
        public static bool operator !=(SavePointLeftEventArgs x, SavePointLeftEventArgs y) => !(x == y);
        public bool Equals(SavePointLeftEventArgs other) => this == other;
        public override bool Equals(object obj) => obj is SavePointLeftEventArgs that && this == that;
        /// <summary>
        /// Equal wrappers share a pointer and therefore a hash.
        /// </summary>
        public override int GetHashCode() => ThisPtr.GetHashCode();

        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        /// <summary>
        /// Only the first dictionary stored wins; a later caller receives it back from
        /// CompareExchange.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache() => global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null) ?? _queryInterfaceCache;
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        /// <summary>
        /// Same first-use creation for additional type data.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData() => global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null) ?? _additionalTypeData;
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

        private bool IsOverridableInterface(global::System.Guid iid) => false;
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            // Refuses IInspectable so the runtime handles it itself; IsOverridableInterface never
            // matches.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }

            // Forwards any other IID to the native object and treats a non-negative HRESULT as
            // found.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }

            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }

    [WinRT.WindowsRuntimeType("WinUIEditor")]
    [WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.SavePointReachedEventArgs))]
    [WinRT.ProjectedRuntimeClass(typeof(global::WinUIEditor.ISavePointReachedEventArgs))]
    [global::ABI.WinUIEditor.SavePointReachedEventArgsRcwFactory]
    public sealed class SavePointReachedEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<SavePointReachedEventArgs>
    {
        /// <summary>
        /// Native reference narrowed to ISavePointReachedEventArgs, used for identity and interface
        /// queries.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;
        private nint ThisPtr => _inner is null ? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_ISavePointReachedEventArgs => _inner;

        /// <summary>
        /// A zero pointer gives null; any other pointer is wrapped through MarshalInspectable.
        /// </summary>
        public static global::WinUIEditor.SavePointReachedEventArgs FromAbi(nint thisPtr) => thisPtr == (nint)0 ? null : global::WinRT.MarshalInspectable<global::WinUIEditor.SavePointReachedEventArgs>.FromAbi(thisPtr);

        internal SavePointReachedEventArgs(global::WinRT.IObjectReference objRef)
        {
            // Narrows objRef to ISavePointReachedEventArgs by IID.
            _inner = objRef.As(global::ABI.WinUIEditor.ISavePointReachedEventArgsMethods.IID);
        }

        /// <summary>
        /// Two wrappers are equal exactly when their native pointers match, with null counting as
        /// zero.
        /// </summary>
        public static bool operator ==(SavePointReachedEventArgs x, SavePointReachedEventArgs y) => (x is null ? default : x.ThisPtr) == (y is null ? default : y.ThisPtr);
        public static bool operator !=(SavePointReachedEventArgs x, SavePointReachedEventArgs y) => !(x == y);
        public bool Equals(SavePointReachedEventArgs other) => this == other;
        public override bool Equals(object obj) => obj is SavePointReachedEventArgs that && this == that;
        /// <summary>
        /// Derived from the native pointer, in step with ==.
        /// </summary>
        public override int GetHashCode() => ThisPtr.GetHashCode();

        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        /// <summary>
        /// Lazy cache creation in which the first CompareExchange to succeed fixes the dictionary
        /// for this instance.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache() => global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null) ?? _queryInterfaceCache;
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        /// <summary>
        /// Same lazy, first-wins creation for additional type data.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData() => global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null) ?? _additionalTypeData;
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

        private bool IsOverridableInterface(global::System.Guid iid) => false;
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            // IInspectable is left to the runtime's default handling rather than forwarded.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }

            // A non-negative HRESULT from the native query counts as Handled, with ppv set.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }

            // An unsupported IID falls through to NotHandled with ppv still zero.
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
