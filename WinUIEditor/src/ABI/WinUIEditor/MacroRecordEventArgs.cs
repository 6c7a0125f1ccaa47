/*
 * Carries a macro-record delegate across the managed–native WinRT boundary in both directions.
 * CreateMarshaler, CreateMarshaler2 and FromManaged wrap a managed delegate as a native reference
 * under the class IID. FromAbi and CreateRcw turn a native pointer back into a managed delegate,
 * CreateRcw by way of NativeDelegateWrapper. When native code invokes a managed delegate,
 * Do_Abi_Invoke finds it, converts both arguments and turns any exception into an HRESULT. The
 * type-details class pairs the IID with AbiToProjectionVftablePtr so the delegate can be exposed
 * natively.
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
    [Guid("E229C64B-DF77-5983-8961-C3C526D43A6A")]
    public static unsafe partial class MacroRecordHandler
    {
        /// <summary>
        /// Vtable pointer for the native view of a managed delegate;
        /// MacroRecordHandlerWinRTTypeDetails publishes it together with the IID as the delegate's
        /// interface entry.
        /// </summary>
        public static readonly IntPtr AbiToProjectionVftablePtr;
        /// <summary>
        /// A null delegate yields a null reference instead of a marshaler; otherwise the reference
        /// is created for this class's IID.
        /// </summary>
        public static IObjectReference CreateMarshaler(global::WinUIEditor.MacroRecordHandler managedDelegate) => 
            managedDelegate is not null ? MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.MacroRecordHandler.IID, true) : null;
        public static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.MacroRecordHandler managedDelegate) => 
            MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.MacroRecordHandler.IID, true);
        public static IntPtr GetAbi(IObjectReference value) => MarshalInterfaceHelper<global::WinUIEditor.MacroRecordHandler>.GetAbi(value);
        public static global::WinUIEditor.MacroRecordHandler FromAbi(IntPtr nativeDelegate) => MarshalDelegate.FromAbi<global::WinUIEditor.MacroRecordHandler>(nativeDelegate);
        /// <summary>
        /// The native pointer is wrapped in an object reference for IID, that reference is held by
        /// a NativeDelegateWrapper, and the returned delegate is bound to the wrapper's Invoke.
        /// </summary>
        public static global::WinUIEditor.MacroRecordHandler CreateRcw(IntPtr ptr) =>
            new global::WinUIEditor.MacroRecordHandler(new MacroRecordHandler.NativeDelegateWrapper(ComWrappersSupport.GetObjectReferenceForInterface<IUnknownVftbl>(ptr, IID)).Invoke);
        /// <summary>
        /// Detach takes the raw pointer out of the marshaler value, so the caller owns that
        /// reference and must release it, for example with DisposeAbi.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.MacroRecordHandler managedDelegate) => global::ABI.WinUIEditor.MacroRecordHandler.CreateMarshaler2(managedDelegate).Detach();
        public static void DisposeMarshaler(IObjectReference value) => MarshalInterfaceHelper<global::WinUIEditor.MacroRecordHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(IntPtr abi) => MarshalInterfaceHelper<global::WinUIEditor.MacroRecordHandler>.DisposeAbi(abi);

        public static MarshalInterfaceHelper<global::WinUIEditor.MacroRecordHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.MacroRecordHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.MacroRecordHandler>.CreateMarshalerArray2(array, global::ABI.WinUIEditor.MacroRecordHandler.CreateMarshaler2);
        public static (int length, IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.MacroRecordHandler>.GetAbiArray(box);
        public static global::WinUIEditor.MacroRecordHandler[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.MacroRecordHandler>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.MacroRecordHandler[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.MacroRecordHandler>.CopyAbiArray(array, box, FromAbi);
        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.MacroRecordHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.MacroRecordHandler>.FromManagedArray(array, global::ABI.WinUIEditor.MacroRecordHandler.FromManaged);

        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.MacroRecordHandler>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.MacroRecordHandler>.DisposeMarshalerArray(array);
        /// <summary>
        /// Array cleanup goes through the inspectable helper for object, not the delegate-typed
        /// helper the other array methods use.
        /// </summary>
        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);
        private sealed partial class NativeDelegateWrapper : IWinRTObject
        {
            private readonly ObjectReference<IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Both caches stay null until first requested through the IWinRTObject getters below;
            /// volatile makes a dictionary stored by one thread visible to readers on another.
            /// </summary>
            private volatile ConcurrentDictionary<RuntimeTypeHandle, IObjectReference> _queryInterfaceCache;

            private volatile ConcurrentDictionary<RuntimeTypeHandle, object> _additionalTypeData;

            public NativeDelegateWrapper(ObjectReference<IUnknownVftbl> nativeDelegate) => _nativeDelegate = nativeDelegate;

            IObjectReference IWinRTObject.NativeObject => _nativeDelegate;

            bool IWinRTObject.HasUnwrappableNativeObject => true;

            private ConcurrentDictionary<RuntimeTypeHandle, IObjectReference> MakeQueryInterfaceCache()
            {
                // The new dictionary is stored only if the field is still null, and the field is
                // read again afterwards. If two threads both see null and both allocate, the first
                // exchange wins, the second dictionary is dropped, and both callers return the
                // winner.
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
                    // FindObject recovers the managed delegate behind thisPtr; sender is converted
                    // with Editor.FromAbi and args with MacroRecordEventArgs.FromAbi before the
                    // call.
                    global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.MacroRecordHandler>(thisPtr)(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.MacroRecordEventArgs.FromAbi(args));
                }
                catch (Exception __exception__)
                {
                    // No exception may escape into native code, so any failure is recorded as
                    // error info and reported as an HRESULT instead.
                    global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                    return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
                }
                return 0;
            }
    }
    internal sealed class MacroRecordHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.MacroRecordHandler>
    {
        /// <summary>
        /// The entry that lets this delegate type be exposed to native code: the delegate IID plus
        /// the vtable pointer above.
        /// </summary>
        public override ComWrappers.ComInterfaceEntry GetDelegateInterface() => new ComWrappers.ComInterfaceEntry { IID = global::ABI.WinUIEditor.MacroRecordHandler.IID, Vtable = global::ABI.WinUIEditor.MacroRecordHandler.AbiToProjectionVftablePtr };
    }
}
