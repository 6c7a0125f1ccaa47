/*
 * Marshals the SavePointLeftHandler delegate, which receives an Editor and SavePointLeftEventArgs,
 * in both directions between managed code and native WinRT. Native invocations of a managed
 * delegate arrive at Do_Abi_Invoke. That method finds the delegate for thisPtr, converts both
 * arguments, and reports any exception as an HRESULT. In the other direction, CreateRcw turns a
 * native delegate pointer into a managed SavePointLeftHandler backed by NativeDelegateWrapper. The
 * marshaler and array helpers wrap the matching MarshalDelegate and MarshalInterfaceHelper calls,
 * using the SavePointLeftHandler IID.
 */
#pragma warning disable 
namespace ABI.WinUIEditor {
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.Guid("165CF7E8-6A67-5BAC-880E-DDD5DAD1CCAC")]
    public static partial class SavePointLeftHandler
    {
        /// <summary>
        /// Vtable pointer returned alongside IID by SavePointLeftHandlerWinRTTypeDetails.
        /// </summary>
        public static readonly global::System.IntPtr AbiToProjectionVftablePtr;
        /// <summary>
        /// Returns null for a null delegate. Otherwise it returns an object reference for the
        /// SavePointLeftHandler IID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.SavePointLeftHandler managedDelegate) => managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.SavePointLeftHandler.IID) : null;
        /// <summary>
        /// No null check here. The null case is handled by MarshalDelegate.CreateMarshaler2.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.SavePointLeftHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.SavePointLeftHandler.IID);

        public static global::System.IntPtr GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftHandler>.GetAbi(value);
        public static global::WinUIEditor.SavePointLeftHandler FromAbi(global::System.IntPtr nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.SavePointLeftHandler>(nativeDelegate);
        /// <summary>
        /// Stdcall entry point that native code calls directly. Its three pointers are the
        /// delegate, the sender Editor and the SavePointLeftEventArgs.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(global::System.IntPtr thisPtr, global::System.IntPtr sender, global::System.IntPtr args)
        {
            try
            {
                // The sender goes through Editor.FromAbi and args through
                // SavePointLeftEventArgs.FromAbi before the managed handler runs on the calling
                // thread.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.SavePointLeftHandler>(thisPtr).Invoke(global::ABI.WinUIEditor.Editor.FromAbi(sender),global::ABI.WinUIEditor.SavePointLeftEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // No exception may unwind into native code, so the error info is stored and the
                // exception is converted to an HRESULT.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // S_OK, returned after a normal return from the handler.
            return 0;
        }

        /// <summary>
        /// The detached reference becomes the caller's to release.
        /// </summary>
        public static global::System.IntPtr FromManaged(global::WinUIEditor.SavePointLeftHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        /// <summary>
        /// The managed delegate created here targets the wrapper's Invoke, so calling it goes to
        /// the native delegate held as an IUnknown reference for IID.
        /// </summary>
        public static global::WinUIEditor.SavePointLeftHandler CreateRcw(global::System.IntPtr ptr) => new global::WinUIEditor.SavePointLeftHandler(new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, IID)).Invoke);
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(global::System.IntPtr abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftHandler>.DisposeAbi(abi);

        /// <summary>
        /// CreateMarshaler2 is applied to each element.
        /// </summary>
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.SavePointLeftHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, global::System.IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftHandler>.GetAbiArray(box);
        public static global::WinUIEditor.SavePointLeftHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftHandler>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.SavePointLeftHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftHandler>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// FromManaged is applied to each element, so every entry in the resulting buffer holds its
        /// own detached reference.
        /// </summary>
        public static (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.SavePointLeftHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointLeftHandler>.DisposeMarshalerArray(array);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);

        private sealed unsafe partial class NativeDelegateWrapper : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Native delegate that CreateRcw wraps. It is exposed to the runtime through
            /// NativeObject.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Lock-free lazy creation. If two threads race, CompareExchange lets only the first
            /// dictionary land. The winner gets null back and rereads the field, and the loser gets
            /// the winner's dictionary, so one shared instance results.
            /// </summary>
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache() => global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null) ?? _queryInterfaceCache;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData() => global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null) ?? _additionalTypeData;

            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate) => _nativeDelegate = nativeDelegate;
            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            /// <summary>
            /// Lets the runtime unwrap this object to the native delegate it holds.
            /// </summary>
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            /// <summary>
            /// Falls through to the lazy creator only while the volatile field is still null.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            /// <summary>
            /// Lazily created the same way as QueryInterfaceCache.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }
}
#pragma warning restore 
