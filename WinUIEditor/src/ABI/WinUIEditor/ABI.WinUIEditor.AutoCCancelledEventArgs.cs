/*
 * Converts AutoCCancelledEventArgs objects and AutoCCancelledHandler delegates between their
 * managed projections and raw native pointers, one at a time or as arrays, by forwarding to
 * WinRT.Runtime helpers together with the interface IID. Each outgoing form has a dispose
 * counterpart that takes what it returns: CreateMarshaler with DisposeMarshaler, FromManaged with
 * DisposeAbi, CreateMarshalerArray with DisposeMarshalerArray, and FromManagedArray with
 * DisposeAbiArray. Calls from native code enter through Do_Abi_Invoke. It finds the managed
 * delegate behind the native pointer, converts sender and args with the FromAbi methods, and turns
 * any exception into an HRESULT. A native delegate coming the other way is wrapped by CreateRcw in
 * NativeDelegateWrapper, whose interface caches are created lazily and shared across threads.
 */
namespace ABI.WinUIEditor
{
    /// <summary>
    /// Holds only static helpers for the projected AutoCCancelledEventArgs class, and
    /// EditorBrowsable(Never) keeps it out of IntelliSense listings.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct AutoCCancelledEventArgs
    {
        /// <summary>
        /// Returns null for a null argument, so callers can pass an absent value without a check.
        /// Disposing the marshaler releases the reference it wraps, as WinRT.Runtime's
        /// marshalers always do.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.AutoCCancelledEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.AutoCCancelledEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, ABI.WinUIEditor.IAutoCCancelledEventArgsMethods.IID) : null;
        /// <summary>
        /// Unlike CreateMarshaler, this has no null check of its own and returns an
        /// ObjectReferenceValue rather than an IObjectReference. FromManaged calls it only after
        /// its own null test.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.AutoCCancelledEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, ABI.WinUIEditor.IAutoCCancelledEventArgsMethods.IID);
        /// <summary>
        /// A null reference yields a zero pointer without reaching the helper, so an absent args
        /// object crosses the ABI as 0.
        /// </summary>
        public static nint GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : default;

        /// <summary>
        /// Passes straight to the projected class's static FromAbi, so this struct adds no
        /// conversion logic for incoming pointers.
        /// </summary>
        public static global::WinUIEditor.AutoCCancelledEventArgs FromAbi(nint thisPtr) => global::WinUIEditor.AutoCCancelledEventArgs.FromAbi(thisPtr);
        /// <summary>
        /// Detach takes the reference out of the ObjectReferenceValue, so the caller owns the
        /// returned pointer and releases it with DisposeAbi. A null object maps to 0 and creates
        /// nothing.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.AutoCCancelledEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;
        /// <summary>
        /// Each element goes through CreateMarshaler2, and the resulting MarshalerArray is released
        /// with DisposeMarshalerArray.
        /// </summary>
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.AutoCCancelledEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledEventArgs>.GetAbiArray(box);
        public static global::WinUIEditor.AutoCCancelledEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledEventArgs>.FromAbiArray(box, FromAbi);
        /// <summary>
        /// Writes into the caller's existing array instead of allocating one, converting elements
        /// with the same FromAbi used for single pointers.
        /// </summary>
        public static void CopyAbiArray(global::WinUIEditor.AutoCCancelledEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Elements are converted with FromManaged, so null entries become 0, and the block
        /// returned is released with DisposeAbiArray.
        /// </summary>
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.AutoCCancelledEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledEventArgs>.FromManagedArray(array, (o) => FromManaged(o));

        /// <summary>
        /// Releases what CreateMarshaler returned, going through the object-typed
        /// MarshalInspectable helper rather than the typed one.
        /// </summary>
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);

    }
    /// <summary>
    /// Lets WinRT.Runtime build a projected AutoCCancelledEventArgs for a native object of this
    /// class: CreateInstance hands the inspectable's object reference to the class constructor.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class AutoCCancelledEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.AutoCCancelledEventArgs(inspectable.ObjRef);
    }
}
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.GuidAttribute("BECCE466-FDCF-5C96-8FD3-23C4C3433F6F")]
    public static partial class AutoCCancelledHandler
    {
        /// <summary>
        /// Native vtable for exposing a managed handler; GetDelegateInterface below pairs it with
        /// the IID. As a readonly static it can only be assigned during the type's static
        /// initialization.
        /// </summary>
        public readonly static nint AbiToProjectionVftablePtr;
        private sealed partial class NativeDelegateWrapper :
            global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable,
            global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Reference to the native delegate, kept for the wrapper's whole lifetime;
            /// NativeObject exposes it to WinRT.Runtime for casts and interface queries.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate)
            {
                _nativeDelegate = nativeDelegate;
            }

            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            /// <summary>
            /// Returns true unconditionally, reporting that the native object behind this wrapper
            /// can be unwrapped when the wrapper is marshaled.
            /// </summary>
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

            /// <summary>
            /// Null until first use. Volatile makes a dictionary published by one thread visible to
            /// readers on other threads.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // If two threads race here, both allocate a dictionary, but CompareExchange stores
                // only the first. Re-reading the field makes each caller return that stored
                // instance, so no thread ends up with a private cache.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            /// <summary>
            /// Same lazy, race-tolerant pattern as the query-interface cache, with arbitrary
            /// per-type data keyed by runtime type handle.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                _ = global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
                return _additionalTypeData;
            }
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }

        /// <summary>
        /// Null in gives null out. Otherwise MarshalDelegate builds the native-callable form of the
        /// delegate for this handler's IID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.AutoCCancelledHandler managedDelegate) => 
            managedDelegate is not null ? 
            global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, ABI.WinUIEditor.AutoCCancelledHandler.IID) : 
            null;
        /// <summary>
        /// No null test here, unlike CreateMarshaler. FromManaged and CreateMarshalerArray pass
        /// their argument straight through.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.AutoCCancelledHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, ABI.WinUIEditor.AutoCCancelledHandler.IID);
        public static nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledHandler>.GetAbi(value);
        public static global::WinUIEditor.AutoCCancelledHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.AutoCCancelledHandler>(nativeDelegate);

        /// <summary>
        /// Takes a reference to ptr for this handler's IID, wraps it in NativeDelegateWrapper, and
        /// builds a managed delegate bound to the wrapper's Invoke. The delegate's target is the
        /// wrapper, so the native reference lives as long as the delegate.
        /// </summary>
        public static global::WinUIEditor.AutoCCancelledHandler CreateRcw(nint ptr) =>
            new global::WinUIEditor.AutoCCancelledHandler(
                new NativeDelegateWrapper(
                    global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(
                        ptr, AutoCCancelledHandler.IID)).Invoke);
        /// <summary>
        /// Detaches the reference, so the caller owns the returned pointer and frees it with
        /// DisposeAbi.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.AutoCCancelledHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledHandler>.DisposeAbi(abi);
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.AutoCCancelledHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledHandler>.GetAbiArray(box);
        public static global::WinUIEditor.AutoCCancelledHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledHandler>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.AutoCCancelledHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledHandler>.CopyAbiArray(array, box, FromAbi);
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.AutoCCancelledHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCancelledHandler>.DisposeMarshalerArray(array);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
        /// <summary>
        /// UnmanagedCallersOnly with stdcall lets native code call this through a function pointer.
        /// An exception must not escape such a method, so the body catches everything.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnlyAttribute(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            try
            {
                // FindObject maps thisPtr back to the managed delegate. Sender and args are
                // converted to projected Editor and AutoCCancelledEventArgs objects before the
                // call.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.AutoCCancelledHandler>(thisPtr).Invoke(ABI.WinUIEditor.Editor.FromAbi(sender), ABI.WinUIEditor.AutoCCancelledEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Records the exception as error info for the native caller, then returns its
                // HRESULT instead of throwing.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // 0 is S_OK, returned only when the handler finished without throwing.
            return 0;
        }
    }
    internal sealed class AutoCCancelledHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.AutoCCancelledHandler>
    {
        /// <summary>
        /// Gives ComWrappers the interface entry for this delegate type. It pairs the handler's IID
        /// with AbiToProjectionVftablePtr so a managed AutoCCancelledHandler can be handed to
        /// native code as a COM object.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry { IID = AutoCCancelledHandler.IID, Vtable = AutoCCancelledHandler.AbiToProjectionVftablePtr };
        }
    }
}
