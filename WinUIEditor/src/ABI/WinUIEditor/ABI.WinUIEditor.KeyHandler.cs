/*
 * Carries KeyHandler delegates between managed and native Windows Runtime code. Managed delegates
 * are marshaled under the KeyHandler IID, and native callers reach them through Do_Abi_Invoke,
 * which converts the Editor sender and KeyEventArgs and turns thrown exceptions into HRESULTs.
 * Native delegate pointers come back as managed delegates through FromAbi or CreateRcw, the latter
 * bound to a NativeDelegateWrapper. The array helpers reuse the single-item conversions, and
 * KeyHandlerWinRTTypeDetails pairs the IID with AbiToProjectionVftablePtr for ComWrappers.
 */
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.GuidAttribute("EA5E205E-C6D9-5CDC-B079-9E000CBF9E8B")]
    public static partial class KeyHandler
    {
        public static readonly global::System.IntPtr AbiToProjectionVftablePtr;
        /// <summary>
        /// Returns null for a null delegate instead of building a marshaler. CreateMarshaler2 below
        /// leaves its argument unchecked.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.KeyHandler managedDelegate) => managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.KeyHandler.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.KeyHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.KeyHandler.IID);
        public static global::System.IntPtr GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyHandler>.GetAbi(value);
        public static global::WinUIEditor.KeyHandler FromAbi(global::System.IntPtr nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.KeyHandler>(nativeDelegate);
        /// <summary>
        /// The returned delegate targets the wrapper's Invoke, so it keeps the wrapper and its
        /// object reference for the KeyHandler IID alive for as long as the delegate is reachable.
        /// </summary>
        public static global::WinUIEditor.KeyHandler CreateRcw(global::System.IntPtr ptr) => new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, global::ABI.WinUIEditor.KeyHandler.IID)).Invoke;
        /// <summary>
        /// Detach moves the raw pointer out of the temporary marshaler, which leaves the caller
        /// owning one reference that DisposeAbi can release.
        /// </summary>
        public static global::System.IntPtr FromManaged(global::WinUIEditor.KeyHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        public static unsafe void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyHandler>.DisposeMarshaler(value);
        public static unsafe void DisposeAbi(global::System.IntPtr abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyHandler>.DisposeAbi(abi);
        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.KeyHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static unsafe (int length, global::System.IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyHandler>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.KeyHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyHandler>.FromAbiArray(box, FromAbi);
        public static unsafe void CopyAbiArray(global::WinUIEditor.KeyHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyHandler>.CopyAbiArray(array, box, FromAbi);
        public static unsafe (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.KeyHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.KeyHandler>.DisposeMarshalerArray(array);
        public static unsafe void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
        /// <summary>
        /// Stdcall entry for native callers that invoke a managed KeyHandler. Because the method is
        /// UnmanagedCallersOnly, it is reached only through an unmanaged function pointer and never
        /// called directly from C#.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnlyAttribute(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(global::System.IntPtr thisPtr, global::System.IntPtr sender, global::System.IntPtr args)
        {
            try
            {
                // Looks up the managed KeyHandler behind thisPtr, then converts sender through the
                // Editor marshaler and args through the KeyEventArgs marshaler before invoking it.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.KeyHandler>(thisPtr)(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.KeyEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Exceptions cannot cross back into native code, so the exception is recorded as
                // error info and its HRESULT is returned instead. Success falls through and
                // returns zero.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            return 0;
        }
        private sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Null until first requested. It is volatile so that a lazily published dictionary is
            /// seen complete by other threads.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate)
            {
                _nativeDelegate = nativeDelegate;
            }
            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // If several threads get here at once, only the first new dictionary is stored.
                // Each caller then returns whatever the field holds, so all of them share one
                // cache.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                _ = global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
                return _additionalTypeData;
            }
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }
}
namespace ABI.WinUIEditor
{
    /// <summary>
    /// Supplies the ComWrappers entry that exposes a managed KeyHandler to native code, pairing the
    /// KeyHandler IID with AbiToProjectionVftablePtr.
    /// </summary>
    internal sealed class KeyHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.KeyHandler>
    {
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
            {
                IID = global::ABI.WinUIEditor.KeyHandler.IID,
                Vtable = global::ABI.WinUIEditor.KeyHandler.AbiToProjectionVftablePtr
            };
        }
    }
}
