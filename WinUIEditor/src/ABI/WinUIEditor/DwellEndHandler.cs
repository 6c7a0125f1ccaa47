namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.Runtime.InteropServices;
    using global::System.Runtime.InteropServices.Marshalling;
    using global::WinRT;
    using global::WinRT.Interop;

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.Guid("4AF1420B-CDE7-59CE-A515-61B61544E6D5")]
    public static unsafe partial class DwellEndHandler
    {
        /// <summary>The default vtable.</summary>
        public static readonly nint AbiToProjectionVftablePtr;

        /// <summary>
        /// Creates a marshaler for the specified object.
        /// </summary>
        /// <param name="managedDelegate">The object to create the marshaler for.</param>
        /// <returns>A marshaler for the specified object.</returns>
        public static IObjectReference CreateMarshaler(global::WinUIEditor.DwellEndHandler managedDelegate) =>
            managedDelegate is null
            ? null
            : MarshalDelegate.CreateMarshaler(managedDelegate, IID, true);

        /// <summary>
        /// Creates a marshaler for the specified object.
        /// </summary>
        /// <param name="managedDelegate">The object to create the marshaler for.</param>
        /// <returns>A marshaler for the specified object.</returns>
        public static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.DwellEndHandler managedDelegate) =>
            MarshalDelegate.CreateMarshaler2(managedDelegate, IID, true);

        /// <summary>
        /// Gets the ABI representation of the object.
        /// </summary>
        /// <param name="value">The object to get the ABI for.</param>
        /// <returns>A pointer to the ABI representation.</returns>
        public static nint GetAbi(IObjectReference value) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndHandler>.GetAbi(value);

        /// <summary>
        /// Converts the ABI to its corresponding projected object.
        /// </summary>
        /// <param name="nativeDelegate">The ABI to convert.</param>
        /// <returns>The projected object.</returns>
        public static global::WinUIEditor.DwellEndHandler FromAbi(nint nativeDelegate) =>
            MarshalDelegate.FromAbi<global::WinUIEditor.DwellEndHandler>(nativeDelegate);

        /// <summary>
        /// Creates a projected object from the ABI.
        /// </summary>
        /// <param name="ptr">The COM pointer to create the object from.</param>
        /// <returns>The projected object.</returns>
        public static global::WinUIEditor.DwellEndHandler CreateRcw(nint ptr) => new global::WinUIEditor.DwellEndHandler(new NativeDelegateWrapper(ComWrappersSupport.GetObjectReferenceForInterface<IUnknownVftbl>(ptr, IID)).Invoke);

        /// <summary>
        /// Converts the projected object to its corresponding ABI.
        /// </summary>
        /// <param name="managedDelegate">The object to convert.</param>
        /// <returns>An ABI representation of the object.</returns>
        public static nint FromManaged(global::WinUIEditor.DwellEndHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();

        /// <summary>
        /// Disposes the marshaler.
        /// </summary>
        /// <param name="value">The marshaler to dispose.</param>
        public static void DisposeMarshaler(IObjectReference value) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndHandler>.DisposeMarshaler(value);

        /// <summary>
        /// Disposes the ABI.
        /// </summary>
        /// <param name="abi">A pointer to the ABI value.</param>
        public static void DisposeAbi(nint abi) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndHandler>.DisposeAbi(abi);

        /// <summary>
        /// Each element is marshaled with CreateMarshaler2; release the result with
        /// DisposeMarshalerArray.
        /// </summary>
        public static MarshalInterfaceHelper<global::WinUIEditor.DwellEndHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.DwellEndHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        /// <summary>
        /// Reads the length and native pointer out of a boxed ABI array of delegates.
        /// </summary>
        public static (int length, nint data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndHandler>.GetAbiArray(box);
        /// <summary>
        /// Each native delegate becomes a managed delegate through FromAbi.
        /// </summary>
        public static global::WinUIEditor.DwellEndHandler[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndHandler>.FromAbiArray(box, FromAbi);
        /// <summary>
        /// Fills the caller's array in place rather than allocating a new one.
        /// </summary>
        public static void CopyAbiArray(global::WinUIEditor.DwellEndHandler[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndHandler>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Each delegate is detached through FromManaged, so the receiver owns one reference per
        /// element.
        /// </summary>
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.DwellEndHandler[] array) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndHandler>.FromManagedArray(array, (o) => FromManaged(o));
        /// <summary>
        /// Releases the marshalers created by CreateMarshalerArray.
        /// </summary>
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.DwellEndHandler>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndHandler>.DisposeMarshalerArray(array);
        /// <summary>
        /// Frees the references and buffer behind an array from FromManagedArray.
        /// </summary>
        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);

        /// <summary>
        /// Entry point that native code calls through the delegate vtable, using stdcall, so only
        /// native callers may invoke it and it must never let an exception escape.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnlyAttribute(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            // Native callers cannot catch managed exceptions, so any failure is turned into an
            // HRESULT.
            try
            {
                // Finds the managed delegate behind thisPtr and converts both native arguments to
                // projected objects before invoking it.
                ComWrappersSupport.FindObject<global::WinUIEditor.DwellEndHandler>(thisPtr).Invoke(global::ABI.WinUIEditor.Editor.FromAbi(sender),global::ABI.WinUIEditor.DwellEndEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Records the error details for the native caller before the failure code is
                // returned.
                ExceptionHelpers.SetErrorInfo(__exception__);
                // Returns the failing HRESULT in place of throwing across the boundary.
                return ExceptionHelpers.GetHRForException(__exception__);
            }

            // Zero is S_OK, meaning success to the native caller.
            return 0;
        }

        private sealed partial class NativeDelegateWrapper : IWinRTObject, IDynamicInterfaceCastable, IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Keeps the native delegate alive for as long as this wrapper's Invoke is still
            /// reachable.
            /// </summary>
            private readonly ObjectReference<IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Created lazily; volatile so that a cache published by another thread is seen.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, IObjectReference> _queryInterfaceCache;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, IObjectReference> MakeQueryInterfaceCache()
            {
                // Only the first thread installs its dictionary; a losing thread's dictionary is
                // dropped and the installed one is returned.
                global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }

            public NativeDelegateWrapper(ObjectReference<IUnknownVftbl> nativeDelegate)
            {
                _nativeDelegate = nativeDelegate;
            }

            /// <summary>
            /// Exposes the native delegate to the runtime so it can query further interfaces from
            /// it.
            /// </summary>
            IObjectReference IWinRTObject.NativeObject => _nativeDelegate;
            /// <summary>
            /// Tells the runtime this wrapper may be unwrapped to its native object when marshaled
            /// back.
            /// </summary>
            bool IWinRTObject.HasUnwrappableNativeObject => true;
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, IObjectReference> IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
            /// <summary>
            /// Lazily created in the same way as the query-interface cache.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                // The same compare-exchange pattern; every thread ends up seeing one shared
                // dictionary.
                global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
                return _additionalTypeData;
            }
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }

    /// <summary>
    /// Pairs DwellEndHandler with its interface ID and vtable for native exposure.
    /// </summary>
    internal sealed unsafe class DwellEndHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.DwellEndHandler>
    {
        /// <summary>
        /// The vtable is AbiToProjectionVftablePtr, whose Invoke slot is expected to reach
        /// Do_Abi_Invoke.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface() => new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry() { IID = global::ABI.WinUIEditor.DwellEndHandler.IID, Vtable = global::ABI.WinUIEditor.DwellEndHandler.AbiToProjectionVftablePtr };
    }
}
