/*
 * Converts the editor's save-point-reached delegate between its managed form and a native WinRT
 * delegate pointer, in both directions. For managed to native, CreateMarshaler, CreateMarshaler2
 * and FromManaged marshal the delegate. SavePointReachedHandlerWinRTTypeDetails supplies the IID
 * and vtable pair that exposes it, and native calls then arrive in Do_Abi_Invoke, which finds the
 * managed delegate and runs it. For native to managed, FromAbi and CreateRcw return a delegate,
 * and CreateRcw builds it on a NativeDelegateWrapper that holds the native object. Marshalers and
 * raw pointers handed out here are released through the matching Dispose methods.
 */
#pragma warning disable 0169 // The field 'xxx' is never used
#pragma warning disable 0414 // The field 'xxx' is assigned but its value is never used
#pragma warning disable 8305 // Type is for evaluation purposes only and is subject to change or removal in future updates.

namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.GuidAttribute("7856D1C9-FB9E-52C5-B52E-7963ECBAA5B1")]
    public static partial class SavePointReachedHandler
    {
        /// <summary>
        /// Native vtable for this delegate's interface; GetDelegateInterface pairs it with IID, and
        /// that pair is how a managed delegate is presented to native callers.
        /// </summary>
        public static readonly nint AbiToProjectionVftablePtr;

        /// <summary>
        /// A null delegate yields a null marshaler instead of a call into MarshalDelegate, so null
        /// passes through as a null reference.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.SavePointReachedHandler managedDelegate) => managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.SavePointReachedHandler.IID, true) : null;
        /// <summary>
        /// Unlike CreateMarshaler there is no null check here; the delegate goes straight to
        /// MarshalDelegate.CreateMarshaler2 with this delegate's IID.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.SavePointReachedHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.SavePointReachedHandler.IID, true);
        public static nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedHandler>.GetAbi(value);
        public static global::WinUIEditor.SavePointReachedHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.SavePointReachedHandler>(nativeDelegate);
        /// <summary>
        /// Gets an object reference for ptr under this delegate's IID, stores it in a
        /// NativeDelegateWrapper and returns a managed delegate bound to the wrapper's Invoke, so
        /// calling the delegate calls into the native object.
        /// </summary>
        public static global::WinUIEditor.SavePointReachedHandler CreateRcw(nint ptr) => new(new NativeDelegateWrapper((global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, IID))).Invoke);
        /// <summary>
        /// Detach takes the pointer out of the temporary marshaler value, so the reference now
        /// belongs to the caller and is released with DisposeAbi.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.SavePointReachedHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedHandler>.DisposeAbi(abi);

        /// <summary>
        /// Each element is marshaled through CreateMarshaler2; the resulting MarshalerArray is
        /// released with DisposeMarshalerArray.
        /// </summary>
        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.SavePointReachedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static unsafe (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedHandler>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.SavePointReachedHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedHandler>.FromAbiArray(box, FromAbi);
        public static unsafe void CopyAbiArray(global::WinUIEditor.SavePointReachedHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedHandler>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Unlike CreateMarshalerArray, each element goes through FromManaged, so the returned
        /// buffer holds detached pointers that DisposeAbiArray releases.
        /// </summary>
        public static unsafe (int length, nint data) FromManagedArray(global::WinUIEditor.SavePointReachedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.SavePointReachedHandler>.DisposeMarshalerArray(array);
        /// <summary>
        /// Releases the buffer through MarshalInspectable&lt;object&gt; rather than through the
        /// delegate-typed helper that the other array methods use.
        /// </summary>
        public static unsafe void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
        
        /// <summary>
        /// Native entry point for invoking the delegate: UnmanagedCallersOnly with stdcall means it
        /// is reached only through a function pointer from native code, never called directly from
        /// C#. thisPtr is the native delegate object, and sender and args are raw ABI pointers.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            try
            {
                // Maps thisPtr back to the managed delegate, converts sender to an Editor and args
                // to SavePointReachedEventArgs, then runs the delegate on the calling thread
                // before returning.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.SavePointReachedHandler>(thisPtr).Invoke(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.SavePointReachedEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Exceptions must not unwind into native code, so the error info is recorded and
                // the exception is turned into an HRESULT that is returned to the native caller.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
    
            // 0 is S_OK, returned when the delegate finished without throwing.
            return 0;
        }
        
        private unsafe sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Reference to the native delegate object; the wrapper's Invoke calls through it and
            /// NativeObject exposes it.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate) =>
                _nativeDelegate = nativeDelegate;
            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            /// <summary>
            /// Reports that NativeObject can be handed back to native code as it is when this
            /// delegate is marshaled again.
            /// </summary>
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            /// <summary>
            /// CompareExchange stores the new dictionary only if the field is still null, so racing
            /// threads all return the one that landed first and drop their own; volatile makes the
            /// read after the exchange see it.
            /// </summary>
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache() { global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null); return _queryInterfaceCache; }
            /// <summary>
            /// The field is read first, so MakeQueryInterfaceCache runs only while no dictionary
            /// exists yet.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            /// <summary>
            /// Same race-tolerant lazy creation as MakeQueryInterfaceCache, here for the per-type
            /// data dictionary.
            /// </summary>
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData() { global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null); return _additionalTypeData; }
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }
}
namespace ABI.WinUIEditor
{
    /// <summary>
    /// Describes to the WinRT type system how a managed SavePointReachedHandler is exposed to
    /// native code.
    /// </summary>
    internal sealed class SavePointReachedHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.SavePointReachedHandler>
    {
        /// <summary>
        /// Pairs the delegate's IID with AbiToProjectionVftablePtr, so a native caller that asks
        /// for this IID is given that vtable.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new()
            {
                IID = SavePointReachedHandler.IID,
                Vtable = global::ABI.WinUIEditor.SavePointReachedHandler.AbiToProjectionVftablePtr
            };
        }
    }
}
