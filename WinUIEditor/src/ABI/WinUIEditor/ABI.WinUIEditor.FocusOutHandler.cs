/*
 * Bridges the FocusOutHandler delegate between managed code and the WinRT ABI in both directions.
 * Outbound, CreateMarshaler, CreateMarshaler2 and FromManaged wrap a managed delegate as a native
 * reference under IID, and the array helpers repeat this for each element. Inbound, FromAbi and
 * CreateRcw turn a native delegate pointer into a managed FocusOutHandler whose calls go through a
 * NativeDelegateWrapper. Do_Abi_Invoke is the native-callable entry that finds the managed
 * delegate and passes it the converted editor sender and event arguments.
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
    [global::System.Runtime.InteropServices.Guid("0235895D-F515-514A-91D7-DADA9227840E")]
    public static partial class FocusOutHandler
    {
        /// <summary>
        /// Vtable pointer for managed FocusOutHandler delegates; FocusOutHandlerWinRTTypeDetails
        /// pairs it with IID in the COM interface entry it returns.
        /// </summary>
        public static readonly unsafe nint AbiToProjectionVftablePtr;
        /// <summary>
        /// A null delegate yields a null reference instead of a marshaler, so callers must treat
        /// null as no handler; CreateMarshaler2 passes its argument to MarshalDelegate without this
        /// check.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.FocusOutHandler managedDelegate) => managedDelegate is null ? null : global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, IID);
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.FocusOutHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, IID);
        public static nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusOutHandler>.GetAbi(value);
        public static global::WinUIEditor.FocusOutHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.FocusOutHandler>(nativeDelegate);
        /// <summary>
        /// The native pointer is turned into an object reference for IID and kept in a
        /// NativeDelegateWrapper. The new managed delegate is bound to the wrapper's Invoke, so the
        /// wrapper and its native reference stay alive as long as the returned delegate does.
        /// </summary>
        public static unsafe global::WinUIEditor.FocusOutHandler CreateRcw(nint ptr)
        {
            NativeDelegateWrapper nativeDelegateWrapper = new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, IID));
            return new(nativeDelegateWrapper.Invoke);
        }
        /// <summary>
        /// Detach hands out the raw pointer without releasing it, so the caller owns that reference
        /// and must free it, for example with DisposeAbi.
        /// </summary>
        public static unsafe nint FromManaged(global::WinUIEditor.FocusOutHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusOutHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusOutHandler>.DisposeAbi(abi);
    
        /// <summary>
        /// Array helpers work one element at a time: outbound ones apply CreateMarshaler2 or
        /// FromManaged to each item, and inbound ones apply FromAbi to each pointer.
        /// </summary>
        public static unsafe MarshalInterfaceHelper<global::WinUIEditor.FocusOutHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.FocusOutHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.FocusOutHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.FocusOutHandler>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.FocusOutHandler[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.FocusOutHandler>.FromAbiArray(box, FromAbi);
        public static unsafe void CopyAbiArray(global::WinUIEditor.FocusOutHandler[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.FocusOutHandler>.CopyAbiArray(array, box, FromAbi);
        public static unsafe (int length, nint data) FromManagedArray(global::WinUIEditor.FocusOutHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.FocusOutHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.FocusOutHandler>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.FocusOutHandler>.DisposeMarshalerArray(array);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);

        /// <summary>
        /// UnmanagedCallersOnly with stdcall makes this callable from native code through a
        /// function pointer, but not from managed code.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
        private static unsafe int Do_Abi_Invoke(IntPtr thisPtr, IntPtr sender, IntPtr args)
        {
            // An exception must not escape into the native caller. SetErrorInfo records the
            // details and GetHRForException supplies the HRESULT returned, while success returns
            // 0.
            try
            {
                // FindObject recovers the managed delegate behind thisPtr; sender is converted
                // with Editor.FromAbi and args with FocusOutEventArgs.FromAbi before the call.
                global::WinUIEditor.FocusOutHandler __this = global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.FocusOutHandler>(thisPtr);
                __this.Invoke(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.FocusOutEventArgs.FromAbi(args));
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
            /// Created lazily on first use; volatile so a thread that reads a non-null value sees a
            /// dictionary that is fully built.
            /// </summary>
            private volatile ConcurrentDictionary<RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            public NativeDelegateWrapper(
                global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate) => _nativeDelegate = nativeDelegate;
            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
            private ConcurrentDictionary<RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // CompareExchange installs the new dictionary only while the field is still null.
                // If two threads race, both allocate, one wins, and re-reading the field makes
                // both return the winner's instance while the other one is dropped.
                Interlocked.CompareExchange(ref _queryInterfaceCache, new ConcurrentDictionary<RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
                return _queryInterfaceCache;
            }
            ConcurrentDictionary<RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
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
