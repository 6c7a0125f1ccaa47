/*
 * Bridges the margin-click delegate between managed code and its native WinRT interface. Managed
 * delegates leave through the marshaler methods and FromManaged, which build native references
 * under the class IID. Native pointers come back as managed delegates through FromAbi or
 * CreateRcw. Native calls into a managed delegate go through Do_Abi_Invoke, which converts the
 * editor sender and the event arguments. MarginClickHandlerWinRTTypeDetails supplies the IID and
 * AbiToProjectionVftablePtr pair used to expose the delegate natively.
 */
namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.Collections.Concurrent;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;
    using global::System.Runtime.InteropServices.Marshalling;
    using global::System.Threading;
    using global::WinRT;
    using global::WinRT.Interop;

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Guid("AFF0BDD8-2EB1-5C76-8356-B912058114C7")]
    public static unsafe partial class MarginClickHandler
    {
        /// <summary>
        /// Vtable pointer placed with the IID in the interface entry returned by
        /// MarginClickHandlerWinRTTypeDetails.
        /// </summary>
        public static readonly IntPtr AbiToProjectionVftablePtr;
        /// <summary>
        /// Returns null for a null delegate instead of creating a reference; other delegates are
        /// marshaled under this class's IID.
        /// </summary>
        public static IObjectReference CreateMarshaler(global::WinUIEditor.MarginClickHandler managedDelegate) => 
            managedDelegate is not null ? MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.MarginClickHandler.IID, true) : null;
        public static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.MarginClickHandler managedDelegate) => 
            MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.MarginClickHandler.IID, true);
        public static IntPtr GetAbi(IObjectReference value) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickHandler>.GetAbi(value);
        public static global::WinUIEditor.MarginClickHandler FromAbi(IntPtr nativeDelegate) => MarshalDelegate.FromAbi<global::WinUIEditor.MarginClickHandler>(nativeDelegate);
        /// <summary>
        /// Wraps the pointer as an object reference for IID inside a NativeDelegateWrapper, then
        /// binds the new managed delegate to that wrapper's Invoke.
        /// </summary>
        public static global::WinUIEditor.MarginClickHandler CreateRcw(IntPtr ptr) =>
            new global::WinUIEditor.MarginClickHandler(new MarginClickHandler.NativeDelegateWrapper(ComWrappersSupport.GetObjectReferenceForInterface<IUnknownVftbl>(ptr, IID)).Invoke);
        /// <summary>
        /// The marshaler value is detached, so the returned pointer carries a reference the caller
        /// is responsible for releasing, such as through DisposeAbi.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.MarginClickHandler managedDelegate) => global::ABI.WinUIEditor.MarginClickHandler.CreateMarshaler2(managedDelegate).Detach();
        public static void DisposeMarshaler(IObjectReference value) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(IntPtr abi) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickHandler>.DisposeAbi(abi);

        public static MarshalInterfaceHelper<global::WinUIEditor.MarginClickHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.MarginClickHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickHandler>.CreateMarshalerArray2(array, global::ABI.WinUIEditor.MarginClickHandler.CreateMarshaler2);
        public static (int length, IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickHandler>.GetAbiArray(box);
        public static global::WinUIEditor.MarginClickHandler[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickHandler>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.MarginClickHandler[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickHandler>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Each element is converted with FromManaged, giving every element the same ownership as a
        /// single converted delegate.
        /// </summary>
        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.MarginClickHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickHandler>.FromManagedArray(array, global::ABI.WinUIEditor.MarginClickHandler.FromManaged);

        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.MarginClickHandler>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.MarginClickHandler>.DisposeMarshalerArray(array);
        /// <summary>
        /// Unlike the other array helpers here, cleanup is routed through the inspectable helper
        /// for object.
        /// </summary>
        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);
        private sealed partial class NativeDelegateWrapper : IWinRTObject
        {
            private readonly ObjectReference<IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Created lazily on first access and marked volatile so that a dictionary published by
            /// one thread is seen by others.
            /// </summary>
            private volatile ConcurrentDictionary<RuntimeTypeHandle, IObjectReference> _queryInterfaceCache;

            private volatile ConcurrentDictionary<RuntimeTypeHandle, object> _additionalTypeData;

            public NativeDelegateWrapper(ObjectReference<IUnknownVftbl> nativeDelegate) => _nativeDelegate = nativeDelegate;

            IObjectReference IWinRTObject.NativeObject => _nativeDelegate;

            bool IWinRTObject.HasUnwrappableNativeObject => true;

            private ConcurrentDictionary<RuntimeTypeHandle, IObjectReference> MakeQueryInterfaceCache()
            {
                // If another thread stored a dictionary first, this one's allocation is discarded,
                // and re-reading the field returns whichever instance won, so all callers share
                // one cache.
                Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }

            ConcurrentDictionary<RuntimeTypeHandle, IObjectReference> IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            private ConcurrentDictionary<RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
                return _additionalTypeData;
            }

            ConcurrentDictionary<RuntimeTypeHandle, object> IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
            [UnmanagedCallersOnly(CallConvs = new Type[] { typeof(CallConvStdcall) })]
            private static unsafe int Do_Abi_Invoke(IntPtr thisPtr, IntPtr sender, IntPtr args)
            {
                try
                {
                    // The managed delegate registered for thisPtr is looked up, then invoked with
                    // the sender converted by Editor.FromAbi and args by
                    // MarginClickEventArgs.FromAbi.
                    global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.MarginClickHandler>(thisPtr)(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.MarginClickEventArgs.FromAbi(args));
                }
                catch (Exception __exception__)
                {
                    // Exceptions are caught here because they cannot cross into native callers;
                    // the error info is set and the matching HRESULT is returned.
                    global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                    return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
                }
                // Zero signals success to the native caller.
                return 0;
            }
    }
    internal sealed class MarginClickHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.MarginClickHandler>
    {
        /// <summary>
        /// Registers the delegate's interface as its IID paired with AbiToProjectionVftablePtr.
        /// </summary>
        public override ComWrappers.ComInterfaceEntry GetDelegateInterface() => new ComWrappers.ComInterfaceEntry { IID = global::ABI.WinUIEditor.MarginClickHandler.IID, Vtable = global::ABI.WinUIEditor.MarginClickHandler.AbiToProjectionVftablePtr };
    }
}
