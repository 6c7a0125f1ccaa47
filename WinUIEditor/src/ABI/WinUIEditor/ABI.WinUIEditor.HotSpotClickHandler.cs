/*
 * Bridges the HotSpotClickHandler delegate between managed code and the WinRT ABI. Managed
 * delegates become native references under IID through CreateMarshaler, CreateMarshaler2 or
 * FromManaged, one element at a time for arrays. Native delegate pointers become managed
 * HotSpotClickHandler instances through FromAbi or CreateRcw, and those calls route through a
 * NativeDelegateWrapper. Native code calling a managed handler lands in Do_Abi_Invoke, which
 * converts the editor sender and click arguments and invokes it.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.Marshalling;
using System.Runtime.InteropServices;
using System.Threading;
using WinRT;
using WinRT.Interop;

namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.Guid("1E1E6292-C647-5EFD-B30C-F3DAC9204C15")]
    public static partial class HotSpotClickHandler
    {
        /// <summary>
        /// Vtable for managed HotSpotClickHandler delegates; HotSpotClickHandlerWinRTTypeDetails
        /// puts it beside IID in its COM interface entry.
        /// </summary>
        public static readonly unsafe nint AbiToProjectionVftablePtr;
        /// <summary>
        /// Null yields null, not a marshaler; CreateMarshaler2 hands its argument to
        /// MarshalDelegate without that check.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.HotSpotClickHandler managedDelegate) => managedDelegate is null ? null : global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, IID);
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.HotSpotClickHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, IID);
        public static nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotClickHandler>.GetAbi(value);
        public static global::WinUIEditor.HotSpotClickHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.HotSpotClickHandler>(nativeDelegate);
        /// <summary>
        /// The native pointer becomes an object reference for IID held by a NativeDelegateWrapper.
        /// The returned delegate targets the wrapper's Invoke, so it keeps the wrapper and that
        /// native reference alive.
        /// </summary>
        public static unsafe global::WinUIEditor.HotSpotClickHandler CreateRcw(nint ptr)
        {
            NativeDelegateWrapper nativeDelegateWrapper = new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, IID));
            return new(nativeDelegateWrapper.Invoke);
        }
        /// <summary>
        /// Detach gives the caller the raw pointer without releasing it, so the caller must free
        /// it, for instance with DisposeAbi.
        /// </summary>
        public static unsafe nint FromManaged(global::WinUIEditor.HotSpotClickHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotClickHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotClickHandler>.DisposeAbi(abi);
    
        /// <summary>
        /// Outbound array helpers apply CreateMarshaler2 or FromManaged to each item; inbound ones
        /// apply FromAbi to each pointer.
        /// </summary>
        public static unsafe MarshalInterfaceHelper<global::WinUIEditor.HotSpotClickHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.HotSpotClickHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.HotSpotClickHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.HotSpotClickHandler>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.HotSpotClickHandler[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.HotSpotClickHandler>.FromAbiArray(box, FromAbi);
        public static unsafe void CopyAbiArray(global::WinUIEditor.HotSpotClickHandler[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.HotSpotClickHandler>.CopyAbiArray(array, box, FromAbi);
        public static unsafe (int length, nint data) FromManagedArray(global::WinUIEditor.HotSpotClickHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.HotSpotClickHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.HotSpotClickHandler>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.HotSpotClickHandler>.DisposeMarshalerArray(array);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);

        /// <summary>
        /// UnmanagedCallersOnly with stdcall exposes this to native callers through a function
        /// pointer; managed code cannot call it directly.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe int Do_Abi_Invoke(IntPtr thisPtr, IntPtr sender, IntPtr args)
        {
            // Exceptions are not allowed to cross into native code. SetErrorInfo stores the
            // details and GetHRForException supplies the HRESULT returned, while 0 signals
            // success.
            try
            {
                // FindObject returns the managed handler behind thisPtr. The sender passes through
                // Editor.FromAbi, and args pass through HotSpotClickEventArgs.FromAbi, which
                // forwards to the managed class.
                global::WinUIEditor.HotSpotClickHandler __this = global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.HotSpotClickHandler>(thisPtr);
                __this.Invoke(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.HotSpotClickEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            return 0;
        }

        private sealed partial class NativeDelegateWrapper : IWinRTObject, IDynamicInterfaceCastable, IUnmanagedVirtualMethodTableProvider
        {
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Lazily created; volatile so a non-null read sees a fully constructed dictionary.
            /// </summary>
            private volatile ConcurrentDictionary<RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            public NativeDelegateWrapper(
                global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate) => _nativeDelegate = nativeDelegate;
            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
            private ConcurrentDictionary<RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // Only a null field is replaced. Racing threads may each allocate, but the re-read
                // makes all of them return the single installed dictionary.
                Interlocked.CompareExchange(ref _queryInterfaceCache, new ConcurrentDictionary<RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
                return _queryInterfaceCache;
            }
            ConcurrentDictionary<RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
            /// <summary>
            /// Per-type data for the wrapper, created lazily with the same race-tolerant
            /// CompareExchange pattern.
            /// </summary>
            private volatile ConcurrentDictionary<RuntimeTypeHandle, object> _additionalTypeData;
            private ConcurrentDictionary<RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                Interlocked.CompareExchange(ref _additionalTypeData, new ConcurrentDictionary<RuntimeTypeHandle, object>(), null);
                return _additionalTypeData;
            }
            ConcurrentDictionary<RuntimeTypeHandle, object> IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }
}
