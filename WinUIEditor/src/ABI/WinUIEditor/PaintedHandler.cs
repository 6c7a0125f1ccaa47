/*
 * Bridges the PaintedHandler delegate between managed code and native WinRT callers in both
 * directions. Managed delegates go out through CreateMarshaler, CreateMarshaler2 or FromManaged.
 * Native calls come back in through Do_Abi_Invoke, which finds the managed delegate and converts
 * the sender and arguments before calling it. Native delegate pointers enter through FromAbi or
 * CreateRcw, and CreateRcw wraps the pointer in NativeDelegateWrapper so that a managed
 * PaintedHandler forwards each call to native code. The array helpers apply the same single-value
 * conversions to each element through MarshalInterfaceHelper.
 */
#pragma warning disable 
namespace ABI.WinUIEditor {
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.Guid("31763E5F-B732-5B42-AA7E-9B9FFDA4FCF4")]
    public static partial class PaintedHandler
    {
        /// <summary>
        /// Vtable pointer that PaintedHandlerWinRTTypeDetails pairs with IID when a managed
        /// PaintedHandler is exposed to native code.
        /// </summary>
        public static readonly global::System.IntPtr AbiToProjectionVftablePtr;
        /// <summary>
        /// A null delegate gives a null reference without calling the marshaler. Otherwise the
        /// delegate is wrapped as an object reference for the PaintedHandler IID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.PaintedHandler managedDelegate) => managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.PaintedHandler.IID) : null;
        /// <summary>
        /// Unlike CreateMarshaler, this has no null check of its own, so the null case is left to
        /// MarshalDelegate.CreateMarshaler2.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.PaintedHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.PaintedHandler.IID);

        public static global::System.IntPtr GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.PaintedHandler>.GetAbi(value);
        /// <summary>
        /// Produces a managed PaintedHandler for a native delegate pointer through MarshalDelegate.
        /// </summary>
        public static global::WinUIEditor.PaintedHandler FromAbi(global::System.IntPtr nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.PaintedHandler>(nativeDelegate);
        /// <summary>
        /// Native code calls this entry point directly with the stdcall convention. thisPtr is the
        /// delegate being invoked, sender points to an Editor, and args points to a
        /// PaintedEventArgs.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(global::System.IntPtr thisPtr, global::System.IntPtr sender, global::System.IntPtr args)
        {
            try
            {
                // Finds the managed delegate registered for thisPtr, turns both pointers into
                // projected objects, and invokes the delegate synchronously on the calling thread.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.PaintedHandler>(thisPtr).Invoke(global::ABI.WinUIEditor.Editor.FromAbi(sender),global::ABI.WinUIEditor.PaintedEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Exceptions must not cross the native boundary. The error information is recorded
                // first, and the exception is then turned into the HRESULT the native caller
                // receives.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // 0 is S_OK, returned only after the handler completes without throwing.
            return 0;
        }

        /// <summary>
        /// Detach hands the reference to the caller, who then owns it and must release it, for
        /// example with DisposeAbi.
        /// </summary>
        public static global::System.IntPtr FromManaged(global::WinUIEditor.PaintedHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        /// <summary>
        /// Wraps the native pointer as an IUnknown object reference for IID. It then builds a
        /// managed PaintedHandler whose target is the wrapper's Invoke, so calling the managed
        /// delegate forwards to native code.
        /// </summary>
        public static global::WinUIEditor.PaintedHandler CreateRcw(global::System.IntPtr ptr) => new global::WinUIEditor.PaintedHandler(new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, IID)).Invoke);
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.PaintedHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(global::System.IntPtr abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.PaintedHandler>.DisposeAbi(abi);

        /// <summary>
        /// Each element is marshaled with CreateMarshaler2, so a null element is handled the same
        /// way as a single null value.
        /// </summary>
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.PaintedHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.PaintedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.PaintedHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, global::System.IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.PaintedHandler>.GetAbiArray(box);
        /// <summary>
        /// Each native element is converted back with FromAbi.
        /// </summary>
        public static global::WinUIEditor.PaintedHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.PaintedHandler>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.PaintedHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.PaintedHandler>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Each element goes through FromManaged, so every entry in the resulting buffer holds a
        /// detached reference.
        /// </summary>
        public static (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.PaintedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.PaintedHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.PaintedHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.PaintedHandler>.DisposeMarshalerArray(array);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);

        private sealed unsafe partial class NativeDelegateWrapper : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Holds the native delegate for CreateRcw. The wrapper answers the IWinRTObject
            /// members that the runtime uses to query and cache interfaces on that delegate.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Creates the cache lazily without a lock. CompareExchange installs the new dictionary
            /// only if the field is still null, and it returns the previous value. If this call
            /// won, that value is null and the ?? reads back the dictionary just installed. If
            /// another thread won first, that thread's dictionary is returned and the new one is
            /// dropped, so all callers share one instance.
            /// </summary>
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache() => global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null) ?? _queryInterfaceCache;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData() => global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null) ?? _additionalTypeData;

            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate) => _nativeDelegate = nativeDelegate;
            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            /// <summary>
            /// True, which tells the runtime that this object can be unwrapped to the native
            /// delegate it holds.
            /// </summary>
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            /// <summary>
            /// Reads the volatile field first and enters MakeQueryInterfaceCache only while the
            /// field is still null.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            /// <summary>
            /// Uses the same lazy, race-tolerant creation as QueryInterfaceCache, through
            /// MakeAdditionalTypeData.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }
}
#pragma warning restore 
