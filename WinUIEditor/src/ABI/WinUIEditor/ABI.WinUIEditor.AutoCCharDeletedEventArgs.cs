/*
 * Moves AutoCCharDeletedEventArgs objects and AutoCCharDeletedHandler delegates between managed
 * projections and native pointers, singly or as arrays, by delegating to WinRT.Runtime marshaling
 * helpers keyed by the interface IID. What each outgoing method returns is released by its paired
 * dispose method: CreateMarshaler by DisposeMarshaler, FromManaged by DisposeAbi,
 * CreateMarshalerArray by DisposeMarshalerArray, and FromManagedArray by DisposeAbiArray. Native
 * callers invoke a managed handler through Do_Abi_Invoke, which recovers the delegate from its
 * pointer, converts sender and args with FromAbi, and reports exceptions as HRESULTs. In the
 * reverse direction, CreateRcw wraps a native delegate in NativeDelegateWrapper, whose interface
 * caches are built on demand and shared between threads.
 */
namespace ABI.WinUIEditor
{
    /// <summary>
    /// Only static helpers for the projected AutoCCharDeletedEventArgs class, and
    /// EditorBrowsable(Never) hides the struct from IntelliSense.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct AutoCCharDeletedEventArgs
    {
        /// <summary>
        /// A null event-args object gives null back. Disposing the marshaler releases the wrapped
        /// reference, as WinRT.Runtime's marshalers always do.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.AutoCCharDeletedEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.AutoCCharDeletedEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, ABI.WinUIEditor.IAutoCCharDeletedEventArgsMethods.IID) : null;
        /// <summary>
        /// Has no null guard of its own and yields an ObjectReferenceValue rather than an
        /// IObjectReference. FromManaged reaches it only after testing for null.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.AutoCCharDeletedEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, ABI.WinUIEditor.IAutoCCharDeletedEventArgsMethods.IID);
        /// <summary>
        /// Null maps to a zero pointer before the helper is called, so a missing args object is
        /// sent as 0.
        /// </summary>
        public static nint GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : default;

        /// <summary>
        /// Hands the pointer to the projected class's own static FromAbi; nothing is converted
        /// here.
        /// </summary>
        public static global::WinUIEditor.AutoCCharDeletedEventArgs FromAbi(nint thisPtr) => global::WinUIEditor.AutoCCharDeletedEventArgs.FromAbi(thisPtr);
        /// <summary>
        /// Detach moves ownership of the reference to the caller, who later frees the pointer with
        /// DisposeAbi. Null returns 0 without allocating.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.AutoCCharDeletedEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;
        /// <summary>
        /// Builds one marshaler per element through CreateMarshaler2. The MarshalerArray is freed
        /// with DisposeMarshalerArray.
        /// </summary>
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.AutoCCharDeletedEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedEventArgs>.GetAbiArray(box);
        public static global::WinUIEditor.AutoCCharDeletedEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedEventArgs>.FromAbiArray(box, FromAbi);
        /// <summary>
        /// Fills the caller's own array rather than returning a new one, converting elements with
        /// the FromAbi that single pointers use.
        /// </summary>
        public static void CopyAbiArray(global::WinUIEditor.AutoCCharDeletedEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Uses FromManaged per element, so null entries turn into 0. The returned block is freed
        /// with DisposeAbiArray.
        /// </summary>
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.AutoCCharDeletedEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedEventArgs>.FromManagedArray(array, (o) => FromManaged(o));

        /// <summary>
        /// Frees what CreateMarshaler produced, through the object-typed MarshalInspectable helper
        /// instead of the typed one.
        /// </summary>
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);

    }
    /// <summary>
    /// When WinRT.Runtime meets a native object of this class, CreateInstance builds the projected
    /// AutoCCharDeletedEventArgs by passing the inspectable's object reference to its constructor.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class AutoCCharDeletedEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.AutoCCharDeletedEventArgs(inspectable.ObjRef);
    }
}
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.GuidAttribute("7C364C8A-CEC1-516B-A54F-826E649A2390")]
    public static partial class AutoCCharDeletedHandler
    {
        /// <summary>
        /// Vtable used when a managed handler is exposed to native code; GetDelegateInterface pairs
        /// it with the IID. Being readonly static, it is assignable only during static
        /// initialization of the type.
        /// </summary>
        public readonly static nint AbiToProjectionVftablePtr;
        private sealed partial class NativeDelegateWrapper :
            global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable,
            global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// The native delegate reference this wrapper keeps alive; NativeObject returns it so
            /// WinRT.Runtime can cast and query interfaces on it.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate)
            {
                _nativeDelegate = nativeDelegate;
            }

            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            /// <summary>
            /// Always true, telling WinRT.Runtime that the native object inside this wrapper may be
            /// unwrapped when the wrapper is marshaled.
            /// </summary>
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

            /// <summary>
            /// Stays null until first requested. Volatile ensures a dictionary stored by one thread
            /// is seen by readers on others.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // Concurrent first calls may each allocate a dictionary, but CompareExchange keeps
                // only the first. Because the field is read again afterwards, every caller returns
                // the one stored dictionary and the extra is dropped.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            /// <summary>
            /// Follows the same on-demand, race-safe setup as the query-interface cache, holding
            /// arbitrary objects per runtime type handle.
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
        /// Returns null for a null delegate. Otherwise MarshalDelegate creates the form native code
        /// can call, tagged with this handler's IID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.AutoCCharDeletedHandler managedDelegate) => 
            managedDelegate is not null ? 
            global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, ABI.WinUIEditor.AutoCCharDeletedHandler.IID) : 
            null;
        /// <summary>
        /// Unlike CreateMarshaler, nothing checks for null here. FromManaged and
        /// CreateMarshalerArray forward their argument unchanged.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.AutoCCharDeletedHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, ABI.WinUIEditor.AutoCCharDeletedHandler.IID);
        public static nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedHandler>.GetAbi(value);
        public static global::WinUIEditor.AutoCCharDeletedHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.AutoCCharDeletedHandler>(nativeDelegate);

        /// <summary>
        /// Gets a reference to ptr for the handler IID, wraps it in NativeDelegateWrapper, and
        /// creates a managed delegate over the wrapper's Invoke. Since the wrapper is the
        /// delegate's target, the native reference stays alive while the delegate does.
        /// </summary>
        public static global::WinUIEditor.AutoCCharDeletedHandler CreateRcw(nint ptr) =>
            new global::WinUIEditor.AutoCCharDeletedHandler(
                new NativeDelegateWrapper(
                    global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(
                        ptr, AutoCCharDeletedHandler.IID)).Invoke);
        /// <summary>
        /// Detach gives the caller ownership of the pointer, which is released through DisposeAbi.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.AutoCCharDeletedHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedHandler>.DisposeAbi(abi);
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.AutoCCharDeletedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedHandler>.GetAbiArray(box);
        public static global::WinUIEditor.AutoCCharDeletedHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedHandler>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.AutoCCharDeletedHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedHandler>.CopyAbiArray(array, box, FromAbi);
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.AutoCCharDeletedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCCharDeletedHandler>.DisposeMarshalerArray(array);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
        /// <summary>
        /// Marked UnmanagedCallersOnly with stdcall so native code can call it by function pointer.
        /// Exceptions must not leave such a method, which is why the whole body sits inside a
        /// catch-all.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnlyAttribute(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            try
            {
                // FindObject turns thisPtr back into the managed delegate. The raw sender and args
                // pointers become projected Editor and AutoCCharDeletedEventArgs objects first.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.AutoCCharDeletedHandler>(thisPtr).Invoke(ABI.WinUIEditor.Editor.FromAbi(sender), ABI.WinUIEditor.AutoCCharDeletedEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Stores the exception as error info visible to the native caller, and its HRESULT
                // is returned in place of a throw.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // S_OK, reached only if the handler returned normally.
            return 0;
        }
    }
    internal sealed class AutoCCharDeletedHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.AutoCCharDeletedHandler>
    {
        /// <summary>
        /// Supplies ComWrappers with the interface entry for AutoCCharDeletedHandler, joining its
        /// IID to AbiToProjectionVftablePtr so a managed handler can be passed to native code as a
        /// COM object.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry { IID = AutoCCharDeletedHandler.IID, Vtable = AutoCCharDeletedHandler.AbiToProjectionVftablePtr };
        }
    }
}
