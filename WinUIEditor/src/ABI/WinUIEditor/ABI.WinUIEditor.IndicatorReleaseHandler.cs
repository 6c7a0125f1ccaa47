/*
 * Carries IndicatorReleaseHandler delegates across the Windows Runtime boundary in both
 * directions. Outbound, a managed delegate is marshaled under the delegate IID, and native code
 * reaches it through Do_Abi_Invoke. That method recovers the delegate from the pointer it was
 * called on and converts the Editor sender and the IndicatorReleaseEventArgs before calling it.
 * Inbound, FromAbi and CreateRcw turn a native delegate pointer into a managed delegate backed by
 * NativeDelegateWrapper. The array helpers repeat the single-item conversions for each element,
 * and the type-details class gives ComWrappers the IID together with AbiToProjectionVftablePtr.
 */
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.GuidAttribute("9225CE67-0E87-53D3-81D0-E814D4E2C7A2")]
    public static partial class IndicatorReleaseHandler
    {
        public static readonly global::System.IntPtr AbiToProjectionVftablePtr;
        /// <summary>
        /// A null delegate gives a null reference, not a marshaler. CreateMarshaler2 has no such
        /// check and passes whatever it receives straight to MarshalDelegate.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.IndicatorReleaseHandler managedDelegate) => managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.IndicatorReleaseHandler.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.IndicatorReleaseHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.IndicatorReleaseHandler.IID);
        public static global::System.IntPtr GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.IndicatorReleaseHandler>.GetAbi(value);
        public static global::WinUIEditor.IndicatorReleaseHandler FromAbi(global::System.IntPtr nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.IndicatorReleaseHandler>(nativeDelegate);
        /// <summary>
        /// Builds an object reference for the native pointer under the delegate IID and returns the
        /// wrapper's Invoke as the delegate. Because a delegate holds its target, the wrapper and
        /// that reference stay alive as long as the returned delegate does.
        /// </summary>
        public static global::WinUIEditor.IndicatorReleaseHandler CreateRcw(global::System.IntPtr ptr) => new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, global::ABI.WinUIEditor.IndicatorReleaseHandler.IID)).Invoke;
        /// <summary>
        /// Detach takes the raw pointer out of the temporary marshaler so the marshaler does not
        /// release it. The caller owns the returned reference and should free it with DisposeAbi.
        /// </summary>
        public static global::System.IntPtr FromManaged(global::WinUIEditor.IndicatorReleaseHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        public static unsafe void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.IndicatorReleaseHandler>.DisposeMarshaler(value);
        public static unsafe void DisposeAbi(global::System.IntPtr abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.IndicatorReleaseHandler>.DisposeAbi(abi);
        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.IndicatorReleaseHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.IndicatorReleaseHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.IndicatorReleaseHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static unsafe (int length, global::System.IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.IndicatorReleaseHandler>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.IndicatorReleaseHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.IndicatorReleaseHandler>.FromAbiArray(box, FromAbi);
        public static unsafe void CopyAbiArray(global::WinUIEditor.IndicatorReleaseHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.IndicatorReleaseHandler>.CopyAbiArray(array, box, FromAbi);
        public static unsafe (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.IndicatorReleaseHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.IndicatorReleaseHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.IndicatorReleaseHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.IndicatorReleaseHandler>.DisposeMarshalerArray(array);
        public static unsafe void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
        [global::System.Runtime.InteropServices.UnmanagedCallersOnlyAttribute(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(global::System.IntPtr thisPtr, global::System.IntPtr sender, global::System.IntPtr args)
        {
            try
            {
                // thisPtr identifies the native object that wraps the managed delegate, and
                // FindObject recovers that delegate from it. The raw sender and args pointers go
                // through the Editor and IndicatorReleaseEventArgs FromAbi helpers before the
                // delegate is called.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.IndicatorReleaseHandler>(thisPtr)(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.IndicatorReleaseEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // An exception must not escape an UnmanagedCallersOnly method, so it is stored as
                // error info for the native caller and returned as a failing HRESULT.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // Zero is S_OK, returned only when the delegate did not throw.
            return 0;
        }
        private sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Created lazily on first access. It is volatile so that a thread which reads a
            /// non-null value also sees the fully built dictionary.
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
                // When threads race here, CompareExchange installs only the first dictionary and
                // drops the others. Reading the field again makes every racing caller return that
                // same winning instance.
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
            /// <summary>
            /// Uses the same lazy, race-tolerant creation as QueryInterfaceCache, but holds
            /// per-type data instead of interface references.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }
}
namespace ABI.WinUIEditor
{
    /// <summary>
    /// Gives ComWrappers the interface entry used to expose a managed IndicatorReleaseHandler to
    /// native code: the delegate IID paired with AbiToProjectionVftablePtr.
    /// </summary>
    internal sealed class IndicatorReleaseHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.IndicatorReleaseHandler>
    {
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
            {
                IID = global::ABI.WinUIEditor.IndicatorReleaseHandler.IID,
                Vtable = global::ABI.WinUIEditor.IndicatorReleaseHandler.AbiToProjectionVftablePtr
            };
        }
    }
}
