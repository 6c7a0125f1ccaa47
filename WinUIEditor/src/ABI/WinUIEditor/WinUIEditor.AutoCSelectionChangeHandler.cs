/*
 * Carries the editor's autocompletion-selection-change callback across the managed and native
 * WinRT boundary both ways. For native callers, a managed delegate is wrapped under the handler's
 * IID, and the type-details class hands ComWrappers the IID with its vtable pointer so native code
 * can call Do_Abi_Invoke. For managed callers, CreateRcw places a native delegate pointer inside
 * NativeDelegateWrapper and returns a managed delegate bound to the wrapper's Invoke.
 * Do_Abi_Invoke turns the native sender and argument pointers into the managed Editor and
 * event-argument objects, runs the delegate, and reports any exception as an HRESULT.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using WinRT;
using WinRT.Interop;

#pragma warning disable 169

#pragma warning disable 8981 // The names of types and namespaces are a single lowercase word exclusively using [a-z] characters.

namespace ABI.WinUIEditor
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Guid("EF5E1AD5-652E-5834-B5A6-2EA489330EED")]
    public static partial class AutoCSelectionChangeHandler
    {
        /// <summary>
        /// Vtable pointer paired with the IID in GetDelegateInterface so a managed delegate of this
        /// type can be presented to native code.
        /// </summary>
        public static readonly IntPtr AbiToProjectionVftablePtr;

        /// <summary>
        /// Null in gives null out; any other delegate is wrapped under this handler's IID.
        /// </summary>
        public static unsafe IObjectReference CreateMarshaler(global::WinUIEditor.AutoCSelectionChangeHandler managedDelegate)  => managedDelegate is not null ?  MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.AutoCSelectionChangeHandler.IID) : null;
        public static unsafe ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.AutoCSelectionChangeHandler managedDelegate) => MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.AutoCSelectionChangeHandler.IID);
        public static unsafe IntPtr GetAbi(IObjectReference value)
        {
            return MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeHandler>.GetAbi(value);
        }

        public static global::WinUIEditor.AutoCSelectionChangeHandler FromAbi(IntPtr nativeDelegate) => MarshalDelegate.FromAbi<global::WinUIEditor.AutoCSelectionChangeHandler>(nativeDelegate);

        /// <summary>
        /// The pointer is turned into an object reference under this handler's IID and held by a
        /// NativeDelegateWrapper; the new managed delegate targets that wrapper's Invoke.
        /// </summary>
        public static unsafe global::WinUIEditor.AutoCSelectionChangeHandler CreateRcw(IntPtr ptr) => new(new NativeDelegateWrapper(ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, IID)).Invoke);

        /// <summary>
        /// Detach moves the raw pointer out of the marshaler value; the caller is left owning that
        /// reference and frees it with DisposeAbi.
        /// </summary>
        public static unsafe IntPtr FromManaged(global::WinUIEditor.AutoCSelectionChangeHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();

        public static void DisposeMarshaler(IObjectReference value) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeHandler>.DisposeMarshaler(value);

        public static void DisposeAbi(IntPtr abi) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeHandler>.DisposeAbi(abi);

        public static MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.AutoCSelectionChangeHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeHandler>.GetAbiArray(box);

        public static global::WinUIEditor.AutoCSelectionChangeHandler[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeHandler>.FromAbiArray(box, FromAbi);

        public static void CopyAbiArray(global::WinUIEditor.AutoCSelectionChangeHandler[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeHandler>.CopyAbiArray(array, box, FromAbi);

        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.AutoCSelectionChangeHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeHandler>.FromManagedArray(array, (o) => FromManaged(o));

        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeHandler>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeHandler>.DisposeMarshalerArray(array);

        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);

        /// <summary>
        /// Native code calls this with stdcall only; an exception must not cross back, so every
        /// outcome is reported as an HRESULT.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe int Do_Abi_Invoke(IntPtr thisPtr, IntPtr sender, IntPtr args)
        {
            try
            {
                // The managed delegate is looked up from thisPtr, then sender and args are
                // converted to managed Editor and event-argument objects before it runs.
                ComWrappersSupport.FindObject<global::WinUIEditor.AutoCSelectionChangeHandler>(thisPtr).Invoke(ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.AutoCSelectionChangeEventArgs.FromAbi(args));
            }
            catch (Exception __exception__)
            {
                // Sets the error info the native caller can read, then returns the exception's
                // HRESULT rather than throwing across the boundary.
                ExceptionHelpers.SetErrorInfo(__exception__);
                return ExceptionHelpers.GetHRForException(__exception__);
            }
            // S_OK, returned only when the delegate finished without throwing.
            return 0;
        }
        private sealed unsafe partial class NativeDelegateWrapper : IWinRTObject, IDynamicInterfaceCastable, IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Holds the native delegate's reference, which IWinRTObject then reports as this
            /// wrapper's native object.
            /// </summary>
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate)
            {
                _nativeDelegate = nativeDelegate;
            }

            IObjectReference IWinRTObject.NativeObject => _nativeDelegate;

            /// <summary>
            /// Tells the runtime the held native object may be unwrapped and passed straight back
            /// to native code.
            /// </summary>
            bool IWinRTObject.HasUnwrappableNativeObject => true;

            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // Publishes the new dictionary only if the field is still null; when threads race,
                // each may build one but only the first is stored, and every caller returns the
                // stored one read from the field.
                global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }

            /// <summary>
            /// Built lazily on first use, so a wrapper that never needs the cache never allocates
            /// it.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                // Uses the same compare-and-swap lazy creation as the query-interface cache,
                // discarding a dictionary built by a losing thread.
                global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
                return _additionalTypeData;
            }

            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Marked volatile so another thread reading the field sees a dictionary once it has
            /// been published.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<RuntimeTypeHandle, IObjectReference> _queryInterfaceCache;
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<RuntimeTypeHandle, object> _additionalTypeData;
        }
    }

    internal sealed class AutoCSelectionChangeHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.AutoCSelectionChangeHandler>
    {
        /// <summary>
        /// Supplies ComWrappers with this delegate type's interface entry: the handler's IID
        /// together with AbiToProjectionVftablePtr.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry { IID = global::ABI.WinUIEditor.AutoCSelectionChangeHandler.IID, Vtable = global::ABI.WinUIEditor.AutoCSelectionChangeHandler.AbiToProjectionVftablePtr };
        }
    }

}
