#pragma warning disable 0169
#pragma warning disable 0649
#pragma warning disable 8305
#pragma warning disable 8525
#pragma warning disable 8600
#pragma warning disable 8601
#pragma warning disable 8602
#pragma warning disable 8604
#pragma warning disable 8618
using System;

namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.HotSpotClickEventArgs))]
    [global::ABI.WinUIEditor.HotSpotClickEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(global::WinUIEditor.IHotSpotClickEventArgs))]
    public sealed class HotSpotClickEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<HotSpotClickEventArgs>
    {
        private readonly global::WinRT.IObjectReference _inner;
        
        /// <summary>
        /// Falls back to the IWinRTObject view of the native object when _inner is unset. Equality
        /// and hashing both read this pointer, so it must keep identifying the same native object
        /// for the wrapper's whole life.
        /// </summary>
        private IntPtr ThisPtr => _inner is null ? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IHotSpotClickEventArgs => _inner;
        /// <summary>Creates a RCW using the specified native value object.</summary>
        /// <param name="thisPtr"></param>
        /// <returns></returns>
        public static global::WinUIEditor.HotSpotClickEventArgs FromAbi(IntPtr thisPtr)
        {
            // A zero pointer means there is no native object, so callers get null rather than a
            // wrapper around nothing.
            if(thisPtr == IntPtr.Zero)
            {
                return null;
            }
            
            // A nonzero pointer is handed to the WinRT marshaller, which decides whether to reuse
            // an existing wrapper or create a new one.
            return global::WinRT.MarshalInspectable<global::WinUIEditor.HotSpotClickEventArgs>.FromAbi(thisPtr);
        }
        /// <summary>Creates a RCW using the specified object reference wrapper.</summary>
        /// <param name="objRef"></param>
        internal HotSpotClickEventArgs(WinRT.IObjectReference objRef)
        {
            // Holds the native object through its IHotSpotClickEventArgs interface. If the object
            // does not expose that interface, construction fails instead of producing a wrapper
            // whose Modifiers and Position calls would break.
            _inner = objRef.As(ABI.WinUIEditor.IHotSpotClickEventArgsMethods.IID);
        }
        
        
        /// <summary>
        /// Determines whether the specified instances of <see href="HotSpotClickEventArgs"/> are equal to each other.
        /// </summary>
        /// <param name="x">The first instance to compare.</param>
        /// <param name="y">The second instance to compare.</param>
        /// <returns><c>true</c> if the instances are the same; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// Both null, or instances of the same RCW/Native object, will be considered the same.
        /// </remarks>
        public static bool operator ==(HotSpotClickEventArgs x, HotSpotClickEventArgs y) => (x?.ThisPtr ?? default) == (y?.ThisPtr ?? default);
        
        
        /// <summary>
        /// Determines whether the specified instances are not equal to each other.
        /// </summary>
        /// <param name="x">The first instance to compare.</param>
        /// <param name="y">The second instance to compare.</param>
        /// <returns>
        /// <c>true</c> if the instances are not the same; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator !=(HotSpotClickEventArgs x, HotSpotClickEventArgs y) => !(x == y);
        
        
        /// <summary>
        /// Determines whether the specified RCW is equal to this instance.
        /// </summary>
        /// <param name="other">The RCW to compare.</param>
        /// <returns>
        /// <c>true</c> if the instances are the same; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>
        /// The check whether the wrapped native IInspectable instance is the same as this one.
        /// </remarks>
        public bool Equals(HotSpotClickEventArgs other) => this == other;
        
        
        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The obj to compare.</param>
        /// <returns>
        /// <c>true</c> if <paramref name="obj"/> is <see href="HotSpotClickEventArgs"/> and the instances
        /// are the same; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj) => (obj as HotSpotClickEventArgs) is {} that && this == that;
        
        
        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current native object in the runtime class.
        /// </returns>
        public override int GetHashCode() => ThisPtr.GetHashCode();
        
        
        /// <summary>
        /// Tells the interop layer it may unwrap this instance to reach the native object behind
        /// it.
        /// </summary>
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        
        /// <summary>
        /// Creates the interface cache on first use. CompareExchange installs the new dictionary
        /// only if the field is still null. A thread that loses the race discards its own
        /// dictionary and returns the winner's, so every caller shares one cache.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            // Reads the field again instead of returning the local instance, so a losing thread
            // still returns the dictionary that was actually stored.
            return _queryInterfaceCache;
        }
        /// <summary>
        /// Declared volatile so that a dictionary published by one thread is seen by others without
        /// a lock.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        /// <summary>
        /// The null check skips the CompareExchange cost once the cache exists.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
        private global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            // Follows the same race rule as the interface cache: the first dictionary stored wins
            // and later ones are dropped.
            System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> _additionalTypeData;
        global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        
        /// <summary>
        /// Every read makes a native call, and the value is not cached here. Read it once into a
        /// local if it is needed several times.
        /// </summary>
        public global::System.Int32 Modifiers => ABI.WinUIEditor.IHotSpotClickEventArgsMethods.get_Modifiers(_objRef_global__WinUIEditor_IHotSpotClickEventArgs);
        
        /// <summary>
        /// Also read from native code on each access. The text position comes back as a 32-bit
        /// integer.
        /// </summary>
        public global::System.Int32 Position => ABI.WinUIEditor.IHotSpotClickEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IHotSpotClickEventArgs);
        /// <summary>
        /// Always returns false. This leaves the IInspectable check and TryAs as the only
        /// conditions that decide the result of GetInterface.
        /// </summary>
        private bool IsOverridableInterface(Guid iid)
        {
            return false;
        }

        /// <summary>
        /// Answers QueryInterface requests on the wrapper by forwarding them to the wrapped native
        /// object.
        /// </summary>
        unsafe global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref Guid iid, out IntPtr ppv)
        {
            // ppv must be assigned on every path, because the out parameter is required even when
            // the method returns NotHandled.
            ppv = default;

            // IInspectable is left to the runtime's default handling. A negative HRESULT from
            // TryAs means the native object refused the interface, and that is also reported as
            // NotHandled.
            if ((IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid) ||
                0 > ((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv))
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            // Reached only when TryAs succeeded, so ppv holds the interface pointer returned by
            // the native object.
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
        }
    }
}
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.HotSpotDoubleClickEventArgs))]
    [global::ABI.WinUIEditor.HotSpotDoubleClickEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(global::WinUIEditor.IHotSpotDoubleClickEventArgs))]
    public sealed class HotSpotDoubleClickEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<HotSpotDoubleClickEventArgs>
    {
        private readonly global::WinRT.IObjectReference _inner;
        
        /// <summary>
        /// Same pointer rule as the other wrappers: this pointer defines both identity and hashing
        /// for the instance.
        /// </summary>
        private IntPtr ThisPtr => _inner is null ? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IHotSpotDoubleClickEventArgs => _inner;
        /// <summary>Creates a RCW using the specified native value object.</summary>
        /// <param name="thisPtr"></param>
        /// <returns></returns>
        public static global::WinUIEditor.HotSpotDoubleClickEventArgs FromAbi(IntPtr thisPtr)
        {
            // A null native pointer maps to a null wrapper.
            if(thisPtr == IntPtr.Zero)
            {
                return null;
            }
            
            return global::WinRT.MarshalInspectable<global::WinUIEditor.HotSpotDoubleClickEventArgs>.FromAbi(thisPtr);
        }
        /// <summary>Creates a RCW using the specified object reference wrapper.</summary>
        /// <param name="objRef"></param>
        internal HotSpotDoubleClickEventArgs(WinRT.IObjectReference objRef)
        {
            // Requests the IHotSpotDoubleClickEventArgs interface up front, so an object that does
            // not expose it fails here instead of on a later property read.
            _inner = objRef.As(ABI.WinUIEditor.IHotSpotDoubleClickEventArgsMethods.IID);
        }
        
        
        /// <summary>
        /// Determines whether the specified instances of <see href="HotSpotDoubleClickEventArgs"/> are equal to each other.
        /// </summary>
        /// <param name="x">The first instance to compare.</param>
        /// <param name="y">The second instance to compare.</param>
        /// <returns><c>true</c> if the instances are the same; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// Both null, or instances of the same RCW/Native object, will be considered the same.
        /// </remarks>
        public static bool operator ==(HotSpotDoubleClickEventArgs x, HotSpotDoubleClickEventArgs y) => (x?.ThisPtr ?? default) == (y?.ThisPtr ?? default);
        
        
        /// <summary>
        /// Determines whether the specified instances are not equal to each other.
        /// </summary>
        /// <param name="x">The first instance to compare.</param>
        /// <param name="y">The second instance to compare.</param>
        /// <returns>
        /// <c>true</c> if the instances are not the same; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator !=(HotSpotDoubleClickEventArgs x, HotSpotDoubleClickEventArgs y) => !(x == y);
        
        
        /// <summary>
        /// Determines whether the specified RCW is equal to this instance.
        /// </summary>
        /// <param name="other">The RCW to compare.</param>
        /// <returns>
        /// <c>true</c> if the instances are the same; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>
        /// The check whether the wrapped native IInspectable instance is the same as this one.
        /// </remarks>
        public bool Equals(HotSpotDoubleClickEventArgs other) => this == other;
        
        
        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The obj to compare.</param>
        /// <returns>
        /// <c>true</c> if <paramref name="obj"/> is <see href="HotSpotDoubleClickEventArgs"/> and the instances
        /// are the same; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj) => (obj as HotSpotDoubleClickEventArgs) is {} that && this == that;
        
        
        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current native object in the runtime class.
        /// </returns>
        public override int GetHashCode() => ThisPtr.GetHashCode();
        
        
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        
        /// <summary>
        /// Lazy creation is race-tolerant. Only the first dictionary published through
        /// CompareExchange survives.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            // Returns the stored field, which may belong to another thread that won the race.
            return _queryInterfaceCache;
        }
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
        private global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> _additionalTypeData;
        global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        
        /// <summary>
        /// Makes a native call on each access, with nothing cached.
        /// </summary>
        public global::System.Int32 Modifiers => ABI.WinUIEditor.IHotSpotDoubleClickEventArgsMethods.get_Modifiers(_objRef_global__WinUIEditor_IHotSpotDoubleClickEventArgs);
        
        /// <summary>
        /// The position is fetched fresh from the native object on every read.
        /// </summary>
        public global::System.Int32 Position => ABI.WinUIEditor.IHotSpotDoubleClickEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IHotSpotDoubleClickEventArgs);
        /// <summary>
        /// Constant false, so no interface is ever overridden by the managed side.
        /// </summary>
        private bool IsOverridableInterface(Guid iid)
        {
            return false;
        }

        unsafe global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref Guid iid, out IntPtr ppv)
        {
            ppv = default;

            // IInspectable and any interface that TryAs rejects fall back to default handling.
            // Only a successful query returns Handled.
            if ((IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid) ||
                0 > ((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv))
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
        }
    }
}
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.HotSpotReleaseClickEventArgs))]
    [global::ABI.WinUIEditor.HotSpotReleaseClickEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(global::WinUIEditor.IHotSpotReleaseClickEventArgs))]
    public sealed class HotSpotReleaseClickEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<HotSpotReleaseClickEventArgs>
    {
        private readonly global::WinRT.IObjectReference _inner;
        
        /// <summary>
        /// Identity pointer used by ==, != and GetHashCode.
        /// </summary>
        private IntPtr ThisPtr => _inner is null ? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IHotSpotReleaseClickEventArgs => _inner;
        /// <summary>Creates a RCW using the specified native value object.</summary>
        /// <param name="thisPtr"></param>
        /// <returns></returns>
        public static global::WinUIEditor.HotSpotReleaseClickEventArgs FromAbi(IntPtr thisPtr)
        {
            // Zero maps to null, so an absent native argument produces no wrapper.
            if(thisPtr == IntPtr.Zero)
            {
                return null;
            }
            
            return global::WinRT.MarshalInspectable<global::WinUIEditor.HotSpotReleaseClickEventArgs>.FromAbi(thisPtr);
        }
        /// <summary>Creates a RCW using the specified object reference wrapper.</summary>
        /// <param name="objRef"></param>
        internal HotSpotReleaseClickEventArgs(WinRT.IObjectReference objRef)
        {
            // Casts the native object to IHotSpotReleaseClickEventArgs. This fails if the object
            // lacks that interface.
            _inner = objRef.As(ABI.WinUIEditor.IHotSpotReleaseClickEventArgsMethods.IID);
        }
        
        
        /// <summary>
        /// Determines whether the specified instances of <see href="HotSpotReleaseClickEventArgs"/> are equal to each other.
        /// </summary>
        /// <param name="x">The first instance to compare.</param>
        /// <param name="y">The second instance to compare.</param>
        /// <returns><c>true</c> if the instances are the same; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// Both null, or instances of the same RCW/Native object, will be considered the same.
        /// </remarks>
        public static bool operator ==(HotSpotReleaseClickEventArgs x, HotSpotReleaseClickEventArgs y) => (x?.ThisPtr ?? default) == (y?.ThisPtr ?? default);
        
        
        /// <summary>
        /// Determines whether the specified instances are not equal to each other.
        /// </summary>
        /// <param name="x">The first instance to compare.</param>
        /// <param name="y">The second instance to compare.</param>
        /// <returns>
        /// <c>true</c> if the instances are not the same; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator !=(HotSpotReleaseClickEventArgs x, HotSpotReleaseClickEventArgs y) => !(x == y);
        
        
        /// <summary>
        /// Determines whether the specified RCW is equal to this instance.
        /// </summary>
        /// <param name="other">The RCW to compare.</param>
        /// <returns>
        /// <c>true</c> if the instances are the same; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>
        /// The check whether the wrapped native IInspectable instance is the same as this one.
        /// </remarks>
        public bool Equals(HotSpotReleaseClickEventArgs other) => this == other;
        
        
        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The obj to compare.</param>
        /// <returns>
        /// <c>true</c> if <paramref name="obj"/> is <see href="HotSpotReleaseClickEventArgs"/> and the instances
        /// are the same; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj) => (obj as HotSpotReleaseClickEventArgs) is {} that && this == that;
        
        
        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current native object in the runtime class.
        /// </returns>
        public override int GetHashCode() => ThisPtr.GetHashCode();
        
        
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        
        /// <summary>
        /// Publishes at most one cache dictionary. Losing threads drop theirs.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
        private global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> _additionalTypeData;
        global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        
        /// <summary>
        /// Not cached: each read goes to native code.
        /// </summary>
        public global::System.Int32 Modifiers => ABI.WinUIEditor.IHotSpotReleaseClickEventArgsMethods.get_Modifiers(_objRef_global__WinUIEditor_IHotSpotReleaseClickEventArgs);
        
        /// <summary>
        /// Not cached: each read returns the native object's current position.
        /// </summary>
        public global::System.Int32 Position => ABI.WinUIEditor.IHotSpotReleaseClickEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IHotSpotReleaseClickEventArgs);
        private bool IsOverridableInterface(Guid iid)
        {
            return false;
        }

        unsafe global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref Guid iid, out IntPtr ppv)
        {
            ppv = default;

            // IInspectable is always NotHandled. Other interfaces are Handled only when the native
            // query succeeds.
            if ((IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid) ||
                0 > ((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv))
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
        }
    }
}
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.IndicatorClickEventArgs))]
    [global::ABI.WinUIEditor.IndicatorClickEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(global::WinUIEditor.IIndicatorClickEventArgs))]
    public sealed class IndicatorClickEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<IndicatorClickEventArgs>
    {
        private readonly global::WinRT.IObjectReference _inner;
        
        /// <summary>
        /// The native pointer that identifies this instance for comparison and hashing.
        /// </summary>
        private IntPtr ThisPtr => _inner is null ? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IIndicatorClickEventArgs => _inner;
        /// <summary>Creates a RCW using the specified native value object.</summary>
        /// <param name="thisPtr"></param>
        /// <returns></returns>
        public static global::WinUIEditor.IndicatorClickEventArgs FromAbi(IntPtr thisPtr)
        {
            // An empty native pointer yields null.
            if(thisPtr == IntPtr.Zero)
            {
                return null;
            }
            
            return global::WinRT.MarshalInspectable<global::WinUIEditor.IndicatorClickEventArgs>.FromAbi(thisPtr);
        }
        /// <summary>Creates a RCW using the specified object reference wrapper.</summary>
        /// <param name="objRef"></param>
        internal IndicatorClickEventArgs(WinRT.IObjectReference objRef)
        {
            // Binds to IIndicatorClickEventArgs. Construction fails if the native object does not
            // provide it.
            _inner = objRef.As(ABI.WinUIEditor.IIndicatorClickEventArgsMethods.IID);
        }
        
        
        /// <summary>
        /// Determines whether the specified instances of <see href="IndicatorClickEventArgs"/> are equal to each other.
        /// </summary>
        /// <param name="x">The first instance to compare.</param>
        /// <param name="y">The second instance to compare.</param>
        /// <returns><c>true</c> if the instances are the same; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// Both null, or instances of the same RCW/Native object, will be considered the same.
        /// </remarks>
        public static bool operator ==(IndicatorClickEventArgs x, IndicatorClickEventArgs y) => (x?.ThisPtr ?? default) == (y?.ThisPtr ?? default);
        
        
        /// <summary>
        /// Determines whether the specified instances are not equal to each other.
        /// </summary>
        /// <param name="x">The first instance to compare.</param>
        /// <param name="y">The second instance to compare.</param>
        /// <returns>
        /// <c>true</c> if the instances are not the same; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator !=(IndicatorClickEventArgs x, IndicatorClickEventArgs y) => !(x == y);
        
        
        /// <summary>
        /// Determines whether the specified RCW is equal to this instance.
        /// </summary>
        /// <param name="other">The RCW to compare.</param>
        /// <returns>
        /// <c>true</c> if the instances are the same; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>
        /// The check whether the wrapped native IInspectable instance is the same as this one.
        /// </remarks>
        public bool Equals(IndicatorClickEventArgs other) => this == other;
        
        
        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The obj to compare.</param>
        /// <returns>
        /// <c>true</c> if <paramref name="obj"/> is <see href="IndicatorClickEventArgs"/> and the instances
        /// are the same; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj) => (obj as IndicatorClickEventArgs) is {} that && this == that;
        
        
        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current native object in the runtime class.
        /// </returns>
        public override int GetHashCode() => ThisPtr.GetHashCode();
        
        
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        
        /// <summary>
        /// Only the first dictionary published by CompareExchange is kept, so concurrent callers
        /// share one cache.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
        private global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> _additionalTypeData;
        global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        
        /// <summary>
        /// Each access crosses into native code.
        /// </summary>
        public global::System.Int32 Modifiers => ABI.WinUIEditor.IIndicatorClickEventArgsMethods.get_Modifiers(_objRef_global__WinUIEditor_IIndicatorClickEventArgs);
        
        /// <summary>
        /// Each access re-reads the position from the native object.
        /// </summary>
        public global::System.Int32 Position => ABI.WinUIEditor.IIndicatorClickEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IIndicatorClickEventArgs);
        private bool IsOverridableInterface(Guid iid)
        {
            return false;
        }

        unsafe global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref Guid iid, out IntPtr ppv)
        {
            ppv = default;

            // Requests for IInspectable, or any interface the native object refuses, are left to
            // the runtime.
            if ((IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid) ||
                0 > ((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv))
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
        }
    }
}
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.IndicatorReleaseEventArgs))]
    [global::ABI.WinUIEditor.IndicatorReleaseEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(global::WinUIEditor.IIndicatorReleaseEventArgs))]
    public sealed class IndicatorReleaseEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<IndicatorReleaseEventArgs>
    {
        private readonly global::WinRT.IObjectReference _inner;
        
        /// <summary>
        /// The native pointer that gives this wrapper its identity.
        /// </summary>
        private IntPtr ThisPtr => _inner is null ? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IIndicatorReleaseEventArgs => _inner;
        /// <summary>Creates a RCW using the specified native value object.</summary>
        /// <param name="thisPtr"></param>
        /// <returns></returns>
        public static global::WinUIEditor.IndicatorReleaseEventArgs FromAbi(IntPtr thisPtr)
        {
            // A zero pointer produces null rather than a wrapper.
            if(thisPtr == IntPtr.Zero)
            {
                return null;
            }
            
            return global::WinRT.MarshalInspectable<global::WinUIEditor.IndicatorReleaseEventArgs>.FromAbi(thisPtr);
        }
        /// <summary>Creates a RCW using the specified object reference wrapper.</summary>
        /// <param name="objRef"></param>
        internal IndicatorReleaseEventArgs(WinRT.IObjectReference objRef)
        {
            // Binds to IIndicatorReleaseEventArgs, and fails if the native object cannot supply
            // that interface.
            _inner = objRef.As(ABI.WinUIEditor.IIndicatorReleaseEventArgsMethods.IID);
        }
        
        
        /// <summary>
        /// Determines whether the specified instances of <see href="IndicatorReleaseEventArgs"/> are equal to each other.
        /// </summary>
        /// <param name="x">The first instance to compare.</param>
        /// <param name="y">The second instance to compare.</param>
        /// <returns><c>true</c> if the instances are the same; otherwise, <c>false</c>.</returns>
        /// <remarks>
        /// Both null, or instances of the same RCW/Native object, will be considered the same.
        /// </remarks>
        public static bool operator ==(IndicatorReleaseEventArgs x, IndicatorReleaseEventArgs y) => (x?.ThisPtr ?? default) == (y?.ThisPtr ?? default);
        
        
        /// <summary>
        /// Determines whether the specified instances are not equal to each other.
        /// </summary>
        /// <param name="x">The first instance to compare.</param>
        /// <param name="y">The second instance to compare.</param>
        /// <returns>
        /// <c>true</c> if the instances are not the same; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator !=(IndicatorReleaseEventArgs x, IndicatorReleaseEventArgs y) => !(x == y);
        
        
        /// <summary>
        /// Determines whether the specified RCW is equal to this instance.
        /// </summary>
        /// <param name="other">The RCW to compare.</param>
        /// <returns>
        /// <c>true</c> if the instances are the same; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>
        /// The check whether the wrapped native IInspectable instance is the same as this one.
        /// </remarks>
        public bool Equals(IndicatorReleaseEventArgs other) => this == other;
        
        
        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The obj to compare.</param>
        /// <returns>
        /// <c>true</c> if <paramref name="obj"/> is <see href="IndicatorReleaseEventArgs"/> and the instances
        /// are the same; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj) => (obj as IndicatorReleaseEventArgs) is {} that && this == that;
        
        
        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current native object in the runtime class.
        /// </returns>
        public override int GetHashCode() => ThisPtr.GetHashCode();
        
        
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        
        /// <summary>
        /// Concurrent first calls may each build a dictionary, but only the first one stored is
        /// ever returned.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            return _queryInterfaceCache;
        }
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
        private global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object>(), null);
            return _additionalTypeData;
        }
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> _additionalTypeData;
        global::System.Collections.Concurrent.ConcurrentDictionary<System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        
        /// <summary>
        /// The value is read from native code every time, not stored in the wrapper.
        /// </summary>
        public global::System.Int32 Modifiers => ABI.WinUIEditor.IIndicatorReleaseEventArgsMethods.get_Modifiers(_objRef_global__WinUIEditor_IIndicatorReleaseEventArgs);
        
        /// <summary>
        /// The value is read from native code every time, not stored in the wrapper.
        /// </summary>
        public global::System.Int32 Position => ABI.WinUIEditor.IIndicatorReleaseEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IIndicatorReleaseEventArgs);
        private bool IsOverridableInterface(Guid iid)
        {
            return false;
        }

        unsafe global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref Guid iid, out IntPtr ppv)
        {
            ppv = default;

            // A negative HRESULT from TryAs means the interface is unavailable, so the request is
            // passed on as NotHandled.
            if ((IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid) ||
                0 > ((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv))
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
        }
    }
}
