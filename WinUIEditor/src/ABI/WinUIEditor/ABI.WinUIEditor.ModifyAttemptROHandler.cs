/*
 * Converts the managed ModifyAttemptROHandler delegate to and from its Windows Runtime native
 * form. Going out, CreateMarshaler, CreateMarshaler2 and FromManaged wrap a managed delegate under
 * the handler's IID. Coming in, FromAbi and CreateRcw produce a managed delegate whose target is a
 * NativeDelegateWrapper that holds the native reference. Native calls into a managed handler enter
 * through Do_Abi_Invoke, which converts the sender and args before invoking. The array helpers
 * apply the single-value conversions to each element, and ModifyAttemptROHandlerWinRTTypeDetails
 * pairs the IID with AbiToProjectionVftablePtr.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using System.Threading;
using Windows.Foundation;
using Windows.UI.Xaml.Interop;
using WinRT;
namespace ABI.WinUIEditor
{
    [global::System.Runtime.InteropServices.GuidAttribute("58F4BA3C-5EDF-5EFF-A448-95DB39824EC4")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static partial class ModifyAttemptROHandler
    {
        /// <summary>
        /// A null delegate yields a null reference and no marshaler is created; CreateMarshaler2
        /// below has no such check and passes null straight on.
        /// </summary>
        public unsafe static IObjectReference CreateMarshaler(global::WinUIEditor.ModifyAttemptROHandler managedDelegate)
        {
            return managedDelegate is not null ? MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.ModifyAttemptROHandler.IID) : null;
        }
        public unsafe static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.ModifyAttemptROHandler managedDelegate)
        {
            return MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.ModifyAttemptROHandler.IID);
        }
        public static IntPtr GetAbi(IObjectReference value) => MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROHandler>.GetAbi(value);
        public static global::WinUIEditor.ModifyAttemptROHandler FromAbi(IntPtr nativeDelegate)
        {
            return MarshalDelegate.FromAbi<global::WinUIEditor.ModifyAttemptROHandler>(nativeDelegate);
        }
        public static global::WinUIEditor.ModifyAttemptROHandler CreateRcw(IntPtr ptr)
        {
            // Gets a reference to the native pointer as the interface named by the handler's IID,
            // so later calls go through that interface.
            var __this = ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, global::ABI.WinUIEditor.ModifyAttemptROHandler.IID);
            // The new delegate's target is the wrapper, so the native reference stays alive as
            // long as the delegate is reachable.
            return new global::WinUIEditor.ModifyAttemptROHandler(new NativeDelegateWrapper(__this).Invoke);
        }
        /// <summary>
        /// Detach returns the raw pointer without releasing it, so the caller owns that reference
        /// and must free it, for example with DisposeAbi.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.ModifyAttemptROHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        public static void DisposeMarshaler(IObjectReference value) => MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(IntPtr abi) => MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROHandler>.DisposeAbi(abi);
        /// <summary>
        /// Each element goes through CreateMarshaler2, so array elements are converted exactly as
        /// single values are.
        /// </summary>
        public unsafe static MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.ModifyAttemptROHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROHandler>.GetAbiArray(box);
        public static global::WinUIEditor.ModifyAttemptROHandler[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROHandler>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.ModifyAttemptROHandler[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROHandler>.CopyAbiArray(array, box, FromAbi);
        public unsafe static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.ModifyAttemptROHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROHandler>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.ModifyAttemptROHandler>.DisposeMarshalerArray(array);
        public static void DisposeAbiArray(object box) => MarshalInspectable<global::System.Object>.DisposeAbiArray(box);
        private sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Reference to the native delegate, set once in the constructor and exposed to the
            /// interop layer as NativeObject.
            /// </summary>
            private readonly ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            public NativeDelegateWrapper(ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate) => _nativeDelegate = nativeDelegate;
            IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            /// <summary>
            /// Tells the interop layer that this object wraps a native object it can unwrap, rather
            /// than a purely managed one.
            /// </summary>
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'ConcurrentDictionary<TKey, TValue>.ConcurrentDictionary()' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            /// <summary>
            /// Created lazily on first access; volatile makes a dictionary published by one thread
            /// visible to readers on other threads.
            /// </summary>
            private volatile ConcurrentDictionary<RuntimeTypeHandle, IObjectReference> _queryInterfaceCache;
            private ConcurrentDictionary<RuntimeTypeHandle, IObjectReference> MakeQueryInterfaceCache()
            {
                // CompareExchange stores the new dictionary only if the field is still null, so
                // racing threads all return the one instance that won and the losing allocation is
                // dropped.
                _ = Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }
            /// <summary>
            /// Reads the field once and only takes the slower creation path while it is still null.
            /// </summary>
            ConcurrentDictionary<RuntimeTypeHandle, IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
            private volatile ConcurrentDictionary<RuntimeTypeHandle, object> _additionalTypeData;
            private ConcurrentDictionary<RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                // Same publish-once pattern as the query-interface cache, applied to the per-type
                // data dictionary.
                _ = Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
                return _additionalTypeData;
            }
            ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
        /// <summary>
        /// UnmanagedCallersOnly with stdcall lets native code call this method directly through a
        /// function pointer, so no managed exception may escape back to that caller.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnlyAttribute(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe int Do_Abi_Invoke(IntPtr thisPtr, IntPtr sender, IntPtr args)
        {
            try
            {
                // FindObject recovers the managed delegate behind thisPtr; sender is converted to
                // an Editor and args to ModifyAttemptROEventArgs before the call.
                ComWrappersSupport.FindObject<global::WinUIEditor.ModifyAttemptROHandler>(thisPtr).Invoke(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.ModifyAttemptROEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Error info is recorded first so the native caller can read details, then the
                // exception becomes the returned HRESULT.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // Zero is S_OK, returned only when the handler completed without throwing.
            return 0;
        }
/// <summary>
/// Read by the type-details class below as the vtable of this delegate's interface entry.
/// </summary>
public static readonly IntPtr AbiToProjectionVftablePtr;
    }
    internal sealed class ModifyAttemptROHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.ModifyAttemptROHandler>
    {
        /// <summary>
        /// Pairs the handler's IID with that vtable pointer so the interop layer can expose a
        /// managed ModifyAttemptROHandler to native code under this interface.
        /// </summary>
        public override ComWrappers.ComInterfaceEntry GetDelegateInterface() => new ComWrappers.ComInterfaceEntry { IID = ModifyAttemptROHandler.IID, Vtable = ModifyAttemptROHandler.AbiToProjectionVftablePtr };
    }
}
