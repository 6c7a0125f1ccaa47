/*
 * Converts URIDroppedHandler delegates between managed objects and native ABI pointers, in both
 * directions. Going out, CreateMarshaler or CreateMarshaler2 wraps the managed delegate.
 * FromManaged detaches a pointer the caller then owns and releases through DisposeAbi. Coming in,
 * FromAbi or CreateRcw builds a managed delegate, and CreateRcw wraps a foreign pointer in
 * NativeDelegateWrapper. When native code invokes a managed delegate, Do_Abi_Invoke finds the
 * delegate behind the pointer, converts the Editor sender and the URIDroppedEventArgs, and turns
 * any exception into an HRESULT. URIDroppedHandlerWinRTTypeDetails supplies the interface ID and
 * vtable pair for exposing a managed delegate natively.
 */
#pragma warning disable
#nullable enable
namespace ABI.WinUIEditor
{
    [global::System.Runtime.InteropServices.Guid("51136D04-7E1B-59D7-AE0D-E76BCE2132EF")]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static unsafe partial class URIDroppedHandler
    {
        /// <summary>
        /// Vtable pointer that GetDelegateInterface below pairs with IID when a managed delegate is
        /// exposed to native code.
        /// </summary>
        public static readonly nint AbiToProjectionVftablePtr;
        /// <summary>
        /// A null delegate yields a null reference here, while CreateMarshaler2 passes its argument
        /// straight to MarshalDelegate without a null check of its own.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.URIDroppedHandler managedDelegate) => managedDelegate is null ? null : global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, IID, true);
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.URIDroppedHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, IID, true);
        public static nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedHandler>.GetAbi(value);
        public static global::WinUIEditor.URIDroppedHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.URIDroppedHandler>(nativeDelegate);
        /// <summary>
        /// Queries the pointer for IID and wraps the result in NativeDelegateWrapper. It returns
        /// the wrapper's Invoke method as the delegate, so the delegate keeps the wrapper, and the
        /// native reference it holds, reachable for as long as the delegate lives.
        /// </summary>
        public static global::WinUIEditor.URIDroppedHandler CreateRcw(nint ptr) => new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, IID)).Invoke;
        private sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Native reference the wrapper keeps for its whole lifetime; it is reported as the
            /// wrapper's native object.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Both caches start null and are created on first access; volatile makes a dictionary
            /// published by one thread visible to the others.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate) => _nativeDelegate = nativeDelegate;
            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // Stores a new dictionary only if the field is still null. If two threads race,
                // the losing dictionary is dropped and both read the winner back from the field,
                // so every caller shares one cache.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }
            /// <summary>
            /// Fast path returns the existing cache; only the first access pays for creation.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                _ = global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
                return _additionalTypeData;
            }
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }

        /// <summary>
        /// Detach gives up the marshaler's hold on the native reference and hands it to the caller,
        /// who must later release it via DisposeAbi.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.URIDroppedHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedHandler>.DisposeAbi(abi);
    
        /// <summary>
        /// Each element is marshaled through CreateMarshaler2; the returned array of marshalers is
        /// freed with DisposeMarshalerArray.
        /// </summary>
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.URIDroppedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedHandler>.GetAbiArray(box);
        public static global::WinUIEditor.URIDroppedHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedHandler>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.URIDroppedHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedHandler>.CopyAbiArray(array, box, FromAbi);
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.URIDroppedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.URIDroppedHandler>.DisposeMarshalerArray(array);
        /// <summary>
        /// Array disposal goes through the inspectable helper rather than the delegate helper used
        /// by the other array methods.
        /// </summary>
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);

        /// <summary>
        /// Callable only from native code with the stdcall convention, so no exception may escape;
        /// every failure has to come back as an HRESULT.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            try
            {
                // thisPtr is the native view of a managed delegate, and FindObject recovers that
                // delegate. Both native arguments are converted to managed objects before the
                // call.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.URIDroppedHandler>(thisPtr).Invoke(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.URIDroppedEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Records the exception as error info for the native caller, then returns its
                // failure HRESULT instead of throwing across the boundary.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // 0 is S_OK, reported when the handler returns normally.
            return 0;
        }
    }

    /// <summary>
    /// Tells the runtime how to expose a managed URIDroppedHandler to native code: as an interface
    /// entry pairing IID with AbiToProjectionVftablePtr.
    /// </summary>
    internal sealed class URIDroppedHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.URIDroppedHandler>
    {
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface() => new() { IID = global::ABI.WinUIEditor.URIDroppedHandler.IID, Vtable = global::ABI.WinUIEditor.URIDroppedHandler.AbiToProjectionVftablePtr };
    }
}
