/*
 * Lets the editor's autocompletion-completed callback cross between managed and native WinRT code
 * in both directions. Going out, CreateMarshaler2 and FromManaged wrap a managed delegate under
 * the handler's IID, and the type-details class supplies the IID-and-vtable entry that exposes it
 * to native callers. Coming in, CreateRcw wraps a native delegate pointer in NativeDelegateWrapper
 * and returns a managed delegate bound to that wrapper's Invoke. Do_Abi_Invoke is the native entry
 * point: it converts the sender and argument pointers with the Editor and event-argument FromAbi
 * helpers, calls the managed delegate, and turns any thrown exception into an HRESULT.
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
    [Guid("6BEB07B5-AF4B-5F12-A3D7-09A0FA9175BE")]
    public static partial class AutoCCompletedHandler
    {
        /// <summary>
        /// Native vtable that GetDelegateInterface pairs with the IID when a managed delegate is
        /// exposed to native code.
        /// </summary>
        public static readonly IntPtr AbiToProjectionVftablePtr;

        /// <summary>
        /// A null delegate gives a null reference; otherwise the delegate is wrapped for native use
        /// under this handler's IID.
        /// </summary>
        public static unsafe IObjectReference CreateMarshaler(global::WinUIEditor.AutoCCompletedHandler managedDelegate)  => managedDelegate is not null ?  MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.AutoCCompletedHandler.IID) : null;
        public static unsafe ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.AutoCCompletedHandler managedDelegate) => MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.AutoCCompletedHandler.IID);
        public static unsafe IntPtr GetAbi(IObjectReference value)
        {
            return MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedHandler>.GetAbi(value);
        }

        public static global::WinUIEditor.AutoCCompletedHandler FromAbi(IntPtr nativeDelegate) => MarshalDelegate.FromAbi<global::WinUIEditor.AutoCCompletedHandler>(nativeDelegate);

        /// <summary>
        /// Gets an object reference for ptr under this handler's IID, keeps it in a
        /// NativeDelegateWrapper, and returns a new managed delegate whose target is that wrapper's
        /// Invoke.
        /// </summary>
        public static unsafe global::WinUIEditor.AutoCCompletedHandler CreateRcw(IntPtr ptr) => new(new NativeDelegateWrapper(ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, IID)).Invoke);

        /// <summary>
        /// Detach passes the raw pointer out of the marshaler value, so the caller owns that
        /// reference and releases it with DisposeAbi.
        /// </summary>
        public static unsafe IntPtr FromManaged(global::WinUIEditor.AutoCCompletedHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();

        public static void DisposeMarshaler(IObjectReference value) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedHandler>.DisposeMarshaler(value);

        public static void DisposeAbi(IntPtr abi) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedHandler>.DisposeAbi(abi);

        public static MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.AutoCCompletedHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedHandler>.GetAbiArray(box);

        public static global::WinUIEditor.AutoCCompletedHandler[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedHandler>.FromAbiArray(box, FromAbi);

        public static void CopyAbiArray(global::WinUIEditor.AutoCCompletedHandler[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedHandler>.CopyAbiArray(array, box, FromAbi);

        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.AutoCCompletedHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedHandler>.FromManagedArray(array, (o) => FromManaged(o));

        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedHandler>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedHandler>.DisposeMarshalerArray(array);

        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);

        /// <summary>
        /// Callable only from unmanaged code with the stdcall convention, so no exception may
        /// escape and the return value is an HRESULT.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe int Do_Abi_Invoke(IntPtr thisPtr, IntPtr sender, IntPtr args)
        {
            try
            {
                // thisPtr locates the managed delegate that was exposed to native code; sender
                // becomes the managed Editor and args the managed event arguments before the call.
                ComWrappersSupport.FindObject<global::WinUIEditor.AutoCCompletedHandler>(thisPtr).Invoke(ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.AutoCCompletedEventArgs.FromAbi(args));
            }
            catch (Exception __exception__)
            {
                // Stores the exception as error info for the native caller, then returns its
                // HRESULT instead of letting it unwind across the native boundary.
                ExceptionHelpers.SetErrorInfo(__exception__);
                return ExceptionHelpers.GetHRForException(__exception__);
            }
            // Zero is S_OK, reported only when the delegate returned normally.
            return 0;
        }
        private sealed unsafe partial class NativeDelegateWrapper : IWinRTObject, IDynamicInterfaceCastable, IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// The wrapper keeps the native delegate's reference for its whole lifetime and exposes
            /// it as its native object through IWinRTObject.
            /// </summary>
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate)
            {
                _nativeDelegate = nativeDelegate;
            }

            IObjectReference IWinRTObject.NativeObject => _nativeDelegate;

            /// <summary>
            /// Reports that the held native object can be unwrapped and handed back to native code
            /// directly.
            /// </summary>
            bool IWinRTObject.HasUnwrappableNativeObject => true;

            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // CompareExchange stores the new dictionary only while the field is still null; if
                // two threads race, both build one, the first store wins, and both return the
                // winner read back from the field, so all callers share one cache.
                global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }

            /// <summary>
            /// The dictionary is created on first access only, not in the constructor.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                // Same race-tolerant lazy creation as the query-interface cache: a losing thread's
                // dictionary is discarded.
                global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
                return _additionalTypeData;
            }

            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();

            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Volatile so a dictionary published by one thread is seen by readers on other
            /// threads.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<RuntimeTypeHandle, IObjectReference> _queryInterfaceCache;
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<RuntimeTypeHandle, object> _additionalTypeData;
        }
    }

    internal sealed class AutoCCompletedHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.AutoCCompletedHandler>
    {
        /// <summary>
        /// Gives ComWrappers the interface entry for this delegate type: the handler's IID paired
        /// with AbiToProjectionVftablePtr.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry { IID = global::ABI.WinUIEditor.AutoCCompletedHandler.IID, Vtable = global::ABI.WinUIEditor.AutoCCompletedHandler.AbiToProjectionVftablePtr };
        }
    }

}
