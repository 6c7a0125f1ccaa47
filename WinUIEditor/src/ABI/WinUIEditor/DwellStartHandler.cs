namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.Runtime.InteropServices;
    using global::System.Runtime.InteropServices.Marshalling;
    using global::WinRT;
    using global::WinRT.Interop;

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.Guid("71340C7D-9DE9-5975-BD72-F75EADFD8A9C")]
    public static unsafe partial class DwellStartHandler
    {
        /// <summary>The default vtable.</summary>
        public static readonly nint AbiToProjectionVftablePtr;

        /// <summary>
        /// Creates a marshaler for the specified object.
        /// </summary>
        /// <param name="managedDelegate">The object to create the marshaler for.</param>
        /// <returns>A marshaler for the specified object.</returns>
        public static IObjectReference CreateMarshaler(global::WinUIEditor.DwellStartHandler managedDelegate) =>
            managedDelegate is null
            ? null
            : MarshalDelegate.CreateMarshaler(managedDelegate, IID, true);

        /// <summary>
        /// Creates a marshaler for the specified object.
        /// </summary>
        /// <param name="managedDelegate">The object to create the marshaler for.</param>
        /// <returns>A marshaler for the specified object.</returns>
        public static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.DwellStartHandler managedDelegate) =>
            MarshalDelegate.CreateMarshaler2(managedDelegate, IID, true);

        /// <summary>
        /// Gets the ABI representation of the object.
        /// </summary>
        /// <param name="value">The object to get the ABI for.</param>
        /// <returns>A pointer to the ABI representation.</returns>
        public static nint GetAbi(IObjectReference value) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartHandler>.GetAbi(value);

        /// <summary>
        /// Converts the ABI to its corresponding projected object.
        /// </summary>
        /// <param name="nativeDelegate">The ABI to convert.</param>
        /// <returns>The projected object.</returns>
        public static global::WinUIEditor.DwellStartHandler FromAbi(nint nativeDelegate) =>
            MarshalDelegate.FromAbi<global::WinUIEditor.DwellStartHandler>(nativeDelegate);

        /// <summary>
        /// Creates a projected object from the ABI.
        /// </summary>
        /// <param name="ptr">The COM pointer to create the object from.</param>
        /// <returns>The projected object.</returns>
        public static global::WinUIEditor.DwellStartHandler CreateRcw(nint ptr) => new global::WinUIEditor.DwellStartHandler(new NativeDelegateWrapper(ComWrappersSupport.GetObjectReferenceForInterface<IUnknownVftbl>(ptr, IID)).Invoke);

        /// <summary>
        /// Converts the projected object to its corresponding ABI.
        /// </summary>
        /// <param name="managedDelegate">The object to convert.</param>
        /// <returns>An ABI representation of the object.</returns>
        public static nint FromManaged(global::WinUIEditor.DwellStartHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();

        /// <summary>
        /// Disposes the marshaler.
        /// </summary>
        /// <param name="value">The marshaler to dispose.</param>
        public static void DisposeMarshaler(IObjectReference value) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartHandler>.DisposeMarshaler(value);

        /// <summary>
        /// Disposes the ABI.
        /// </summary>
        /// <param name="abi">A pointer to the ABI value.</param>
        public static void DisposeAbi(nint abi) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartHandler>.DisposeAbi(abi);

        /// <summary>
        /// Elements are marshaled with CreateMarshaler2; release them with DisposeMarshalerArray.
        /// </summary>
        public static MarshalInterfaceHelper<global::WinUIEditor.DwellStartHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.DwellStartHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        /// <summary>
        /// Reads the length and pointer out of a boxed delegate array.
        /// </summary>
        public static (int length, nint data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartHandler>.GetAbiArray(box);
        /// <summary>
        /// Each native delegate is converted to a managed one through FromAbi.
        /// </summary>
        public static global::WinUIEditor.DwellStartHandler[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartHandler>.FromAbiArray(box, FromAbi);
        /// <summary>
        /// Fills the caller's array in place.
        /// </summary>
        public static void CopyAbiArray(global::WinUIEditor.DwellStartHandler[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartHandler>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Detaches one reference per delegate; the receiver must release them.
        /// </summary>
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.DwellStartHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartHandler>.FromManagedArray(array, (o) => FromManaged(o));
        /// <summary>
        /// Releases the marshalers created by CreateMarshalerArray.
        /// </summary>
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.DwellStartHandler>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartHandler>.DisposeMarshalerArray(array);
        /// <summary>
        /// Frees an array that came from FromManagedArray.
        /// </summary>
        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);

        /// <summary>
        /// Native stdcall entry point behind the vtable; exceptions must not cross back into native
        /// code.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnlyAttribute(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            // Any managed failure is reported as an HRESULT instead of being thrown.
            try
            {
                // Resolves the managed delegate from thisPtr, converts sender and args, then
                // invokes it.
                ComWrappersSupport.FindObject<global::WinUIEditor.DwellStartHandler>(thisPtr).Invoke(global::ABI.WinUIEditor.Editor.FromAbi(sender),global::ABI.WinUIEditor.DwellStartEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Stores the error details so the native caller can read them.
                ExceptionHelpers.SetErrorInfo(__exception__);
                // Returns the failure code in place of the exception.
                return ExceptionHelpers.GetHRForException(__exception__);
            }

            // Zero is S_OK, meaning success.
            return 0;
        }

        private sealed partial class NativeDelegateWrapper : IWinRTObject, IDynamicInterfaceCastable, IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Holds the native delegate reference for the lifetime of this wrapper.
            /// </summary>
            private readonly ObjectReference<IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Created lazily and volatile, so other threads see the published instance.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, IObjectReference> _queryInterfaceCache;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, IObjectReference> MakeQueryInterfaceCache()
            {
                // Only the first thread's dictionary is kept; every caller returns that shared
                // one.
                global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }

            public NativeDelegateWrapper(ObjectReference<IUnknownVftbl> nativeDelegate)
            {
                _nativeDelegate = nativeDelegate;
            }

            /// <summary>
            /// The runtime queries further interfaces through this native reference.
            /// </summary>
            IObjectReference IWinRTObject.NativeObject => _nativeDelegate;
            /// <summary>
            /// Allows the native object to be recovered when this wrapper is marshaled back.
            /// </summary>
            bool IWinRTObject.HasUnwrappableNativeObject => true;
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, IObjectReference> IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
            /// <summary>
            /// Lazily created under the same rules as the query-interface cache.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                // A racing thread that loses simply drops its own dictionary.
                global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
                return _additionalTypeData;
            }
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }

    /// <summary>
    /// Pairs DwellStartHandler with its interface ID and vtable for native exposure.
    /// </summary>
    internal sealed unsafe class DwellStartHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.DwellStartHandler>
    {
        /// <summary>
        /// The vtable's Invoke slot is expected to lead to Do_Abi_Invoke.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface() => new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry() { IID = global::ABI.WinUIEditor.DwellStartHandler.IID, Vtable = global::ABI.WinUIEditor.DwellStartHandler.AbiToProjectionVftablePtr };
    }
}
