/*
 * Wraps a native WinRT event-argument object describing a selection from a user list, with six
 * read-only values: Ch, ListCompletionMethod, ListType, Position, and the text as a string and as
 * an IBuffer. The internal constructor queries the supplied object reference for the event-args
 * interface and keeps it in _inner. Each property forwards to the matching native accessor through
 * that reference. Equality and hashing compare the interface pointer, FromAbi wraps a raw pointer,
 * and two lazily built dictionaries back the runtime's interface-cast support.
 */
namespace WinUIEditor
{
#pragma warning disable CA1060 // Move pinvokes to native methods class
    [global::WinRT.WindowsRuntimeTypeAttribute("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperTypeAttribute(typeof(global::ABI.WinUIEditor.UserListSelectionEventArgs))]
    [global::ABI.WinUIEditor.UserListSelectionEventArgsRcwFactory]
    [global::WinRT.ProjectedRuntimeClassAttribute(typeof(global::WinUIEditor.IUserListSelectionEventArgs))]
    public sealed class UserListSelectionEventArgs : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<UserListSelectionEventArgs>
    {
        /// <summary>
        /// Shared by all six property getters and by the equality members; set once in the
        /// constructor and not changed afterwards.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;

        /// <summary>
        /// Both caches stay null until the runtime first asks for them through the IWinRTObject
        /// properties; volatile keeps a published dictionary visible across threads.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        private global::System.IntPtr ThisPtr
        {
            get
            {
                return _inner != null ? _inner.ThisPtr : ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
            }
        }
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IUserListSelectionEventArgs => _inner;

        /// <summary>Creates a <see cref="global::WinUIEditor.UserListSelectionEventArgs"/> from a pointer.</summary>
        public static global::WinUIEditor.UserListSelectionEventArgs FromAbi(global::System.IntPtr thisPtr)
        {
            // Returns null for a zero pointer; otherwise the WinRT marshaler provides the wrapper,
            // which is cast to this type.
            if (thisPtr == global::System.IntPtr.Zero) return null;
            return (global::WinUIEditor.UserListSelectionEventArgs)global::WinRT.MarshalInspectable<global::WinUIEditor.UserListSelectionEventArgs>.FromAbi(thisPtr);
        }

        internal UserListSelectionEventArgs(global::WinRT.IObjectReference objRef)
        {
            // One interface query here serves every getter below, each of which passes _inner
            // directly to its native accessor.
            _inner = objRef.As(global::ABI.WinUIEditor.IUserListSelectionEventArgsMethods.IID);
        }

        public static bool operator ==(global::WinUIEditor.UserListSelectionEventArgs x, global::WinUIEditor.UserListSelectionEventArgs y)
        {
            // Null is treated as a zero pointer, so null equals null, null never equals a live
            // wrapper, and two wrapper instances over the same interface pointer are equal.
            return (x is not null ? x.ThisPtr : global::System.IntPtr.Zero) == (y is not null ? y.ThisPtr : global::System.IntPtr.Zero);
        }

        public static bool operator !=(global::WinUIEditor.UserListSelectionEventArgs x, global::WinUIEditor.UserListSelectionEventArgs y)
        {
            return !(x == y);
        }

        /// <inheritdoc cref="global::System.IEquatable{T}.Equals(T)" />
        public bool Equals(global::WinUIEditor.UserListSelectionEventArgs other)
        {
            return this == other;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Returns false for null or any other type before comparing pointers.
            return obj is global::WinUIEditor.UserListSelectionEventArgs that && this == that;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashes the same pointer used by ==, so equal wrappers hash alike.
            return ThisPtr.GetHashCode();
        }
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // CompareExchange installs the new dictionary only while the field is null; a thread
            // that loses the race returns the dictionary the winner stored.
            _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
            return _queryInterfaceCache;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            // Same pattern as the query-interface cache: a dictionary is published once, and every
            // caller then returns that single instance.
            _ = global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
            return _additionalTypeData;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

        public int Ch
        {
            get
            {
                // Each getter makes its own native call, so reading all six values costs six calls
                // and none of the results is cached here.
                return global::ABI.WinUIEditor.IUserListSelectionEventArgsMethods.get_Ch(_objRef_global__WinUIEditor_IUserListSelectionEventArgs);
            }
        }

        public global::WinUIEditor.CompletionMethods ListCompletionMethod
        {
            get
            {
                // The native accessor returns the value already typed as CompletionMethods.
                return global::ABI.WinUIEditor.IUserListSelectionEventArgsMethods.get_ListCompletionMethod(_objRef_global__WinUIEditor_IUserListSelectionEventArgs);
            }
        }

        public int ListType
        {
            get
            {
                return global::ABI.WinUIEditor.IUserListSelectionEventArgsMethods.get_ListType(_objRef_global__WinUIEditor_IUserListSelectionEventArgs);
            }
        }

        public int Position
        {
            get
            {
                return global::ABI.WinUIEditor.IUserListSelectionEventArgsMethods.get_Position(_objRef_global__WinUIEditor_IUserListSelectionEventArgs);
            }
        }

        public string Text
        {
            get
            {
                // Text and TextAsBuffer are separate native reads; reading both crosses to the
                // native object twice.
                return global::ABI.WinUIEditor.IUserListSelectionEventArgsMethods.get_Text(_objRef_global__WinUIEditor_IUserListSelectionEventArgs);
            }
        }

        public global::Windows.Storage.Streams.IBuffer TextAsBuffer
        {
            get
            {
                return global::ABI.WinUIEditor.IUserListSelectionEventArgsMethods.get_TextAsBuffer(_objRef_global__WinUIEditor_IUserListSelectionEventArgs);
            }
        }

        private bool IsOverridableInterface(global::System.Guid iid)
        {
            return false;
        }
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out global::System.IntPtr ppv)
        {
            ppv = global::System.IntPtr.Zero;
            // IInspectable is passed back NotHandled for the runtime's default handling;
            // IsOverridableInterface is false for every IID, so only IInspectable exits here.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }

            // A non-negative HRESULT from TryAs means success and ppv holds the interface pointer;
            // any failure code ends in NotHandled.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
#pragma warning restore CA1060 // Move pinvokes to native methods class
}
