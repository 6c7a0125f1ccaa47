/*
 * Converts the editor's WinRT types and its two event delegate types between managed objects and
 * raw Windows Runtime interface pointers, in both directions. Each ABI struct wraps
 * MarshalInspectable and MarshalInterfaceHelper calls for one projected class, covering single
 * objects and arrays, and each Create or From method that hands out a reference has a matching
 * Dispose method that releases it. The RcwFactory attributes turn an IInspectable arriving from
 * native code into the matching projected class built over the same object reference. The handler
 * classes work both ways: Do_Abi_Invoke lets native code call a managed delegate, and CreateRcw
 * wraps a native delegate so managed code can call it.
 */
#pragma warning disable 0108 // new keyword hiding
#pragma warning disable 0114 // new keyword hiding
namespace ABI.WinUIEditor
{
    /// <summary>
    /// Overrides the WinRTImplementationTypeRcwFactoryAttribute hook so a native object seen as
    /// IInspectable becomes a CallTipControl built over that object's reference, instead of a
    /// generic wrapper.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class CallTipControlRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            return new global::WinUIEditor.CallTipControl(inspectable.ObjRef);
        }
    }
    /// <summary>
    /// Holds only static conversion helpers for CharAddedEventArgs. It keeps no state, so every
    /// call depends only on its arguments.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct CharAddedEventArgs
    {
        /// <summary>
        /// Returns null for a null argument. Otherwise it returns a reference for the
        /// ICharAddedEventArgs interface that the caller owns and must release through
        /// DisposeMarshaler once the native call has finished.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.CharAddedEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.CharAddedEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.ICharAddedEventArgsMethods.IID) : null;
        /// <summary>
        /// Lighter ObjectReferenceValue form used by FromManaged and the array helpers. It has no
        /// null check of its own, so a null argument is passed on to MarshalInspectable as it is.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.CharAddedEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.ICharAddedEventArgsMethods.IID);
        /// <summary>
        /// A null reference maps to the default zero pointer, so a null managed argument reaches
        /// native code as a null interface pointer.
        /// </summary>
        public static nint GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : default;
        public static global::WinUIEditor.CharAddedEventArgs FromAbi(nint thisPtr) => global::WinUIEditor.CharAddedEventArgs.FromAbi(thisPtr);
        /// <summary>
        /// Detach moves ownership of the new reference out of the marshaler, so the returned
        /// pointer belongs to the caller and must later be freed with DisposeAbi. A null argument
        /// gives zero and allocates nothing.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.CharAddedEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;
        /// <summary>
        /// Marshals each element through CreateMarshaler2. The resulting MarshalerArray must be
        /// released with DisposeMarshalerArray after use.
        /// </summary>
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.CharAddedEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedEventArgs>.GetAbiArray(box);
        /// <summary>
        /// Builds a new managed array by running FromAbi on each pointer in the boxed native array.
        /// CopyAbiArray below fills an existing array instead.
        /// </summary>
        public static global::WinUIEditor.CharAddedEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedEventArgs>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.CharAddedEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Each element goes through FromManaged, so every pointer in the returned block is a
        /// detached reference that DisposeAbiArray must release.
        /// </summary>
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.CharAddedEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        /// <summary>
        /// Releases a reference made by CreateMarshaler. DisposeAbi is the counterpart for pointers
        /// from FromManaged.
        /// </summary>
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }
    /// <summary>
    /// Lets the runtime build a CharAddedEventArgs projection directly over a native object's
    /// reference when one is received.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class CharAddedEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            return new global::WinUIEditor.CharAddedEventArgs(inspectable.ObjRef);
        }
    }
}
namespace ABI.WinUIEditor
{
    using global::System.Linq;

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.Guid("6DAA16C1-578E-50CE-BB61-467DF732707C")]
    public static unsafe partial class CharAddedHandler
    {
        /// <summary>
        /// UnmanagedCallersOnly with stdcall lets native code call this method through a plain
        /// function pointer. Because of that, no managed exception may escape it, which is why the
        /// body catches everything and reports an HRESULT instead.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            try
            {
                // thisPtr is the native identity of a managed CharAddedHandler. FindObject maps it
                // back to that delegate, and the delegate is then invoked with the sender
                // converted to an Editor and the args converted to CharAddedEventArgs.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.CharAddedHandler>(thisPtr)(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.CharAddedEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Error info is recorded before the HRESULT is returned so the native caller can
                // read the details behind the failure code.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // Zero is S_OK, the success HRESULT.
            return 0;
        }
        /// <summary>
        /// Vtable pointer that CharAddedHandlerWinRTTypeDetails pairs with the handler IID. Being
        /// static readonly, it can only be assigned during type initialization.
        /// </summary>
        public static readonly nint AbiToProjectionVftablePtr;
        /// <summary>
        /// A null delegate gives a null reference. A non-null delegate is wrapped by
        /// MarshalDelegate under the CharAddedHandler IID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.CharAddedHandler managedDelegate) => managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.CharAddedHandler.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.CharAddedHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.CharAddedHandler.IID);
        public static nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedHandler>.GetAbi(value);
        /// <summary>
        /// Converts a native delegate pointer into a managed CharAddedHandler through
        /// MarshalDelegate, which may hand back an existing managed delegate or a wrapper such as
        /// the one from CreateRcw.
        /// </summary>
        public static global::WinUIEditor.CharAddedHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.CharAddedHandler>(nativeDelegate);
        /// <summary>
        /// Wraps the pointer in a NativeDelegateWrapper and returns its Invoke as the delegate.
        /// Because the delegate's target is the wrapper, the native object reference stays alive as
        /// long as the delegate does.
        /// </summary>
        public static global::WinUIEditor.CharAddedHandler CreateRcw(nint ptr) => new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, global::ABI.WinUIEditor.CharAddedHandler.IID)).Invoke;
        /// <summary>
        /// Detaches the reference so the caller owns the pointer. Unlike the event-args
        /// FromManaged, it has no null shortcut here.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.CharAddedHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedHandler>.DisposeAbi(abi);
        /// <summary>
        /// Array form of CreateMarshaler2. Each element becomes its own marshaler, and all of them
        /// are released together by DisposeMarshalerArray.
        /// </summary>
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.CharAddedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedHandler>.GetAbiArray(box);
        public static global::WinUIEditor.CharAddedHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedHandler>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.CharAddedHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedHandler>.CopyAbiArray(array, box, FromAbi);
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.CharAddedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CharAddedHandler>.DisposeMarshalerArray(array);
        /// <summary>
        /// Releases a boxed ABI array produced by FromManagedArray through the same inspectable
        /// path the other types use.
        /// </summary>
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
        private sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Native delegate reference, held for the wrapper's lifetime. NativeObject exposes it
            /// to the WinRT runtime.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate) => _nativeDelegate = nativeDelegate;
            /// <summary>
            /// Exposes the wrapped native delegate to the WinRT runtime as this object's native
            /// identity.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Reviewed.")]
            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            /// <summary>
            /// Reports true so that, when this wrapper is marshaled back out, the existing native
            /// object can be used instead of wrapping the managed wrapper a second time.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Reviewed.")]
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
            /// <summary>
            /// Created lazily. It is volatile so that a thread reading it after another thread has
            /// published it sees a fully built dictionary.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            /// <summary>
            /// Thread-safe lazy initialisation. Two threads may each allocate a dictionary, but
            /// CompareExchange stores only the first one, and re-reading the field makes every
            /// caller return that same winning instance.
            /// </summary>
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }
            /// <summary>
            /// The fast path returns the cached dictionary. Only the first access, or a race during
            /// it, pays for MakeQueryInterfaceCache.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Reviewed.")]
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
            /// <summary>
            /// Per-type data attached to this wrapper. It is created lazily and published with the
            /// same volatile and CompareExchange pattern as the query-interface cache.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                // If another thread stored a dictionary first, the one allocated here is discarded
                // and the read below returns the stored one.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
                return _additionalTypeData;
            }
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Reviewed.")]
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }
    /// <summary>
    /// Tells the WinRT runtime which COM interface entry to use when a managed CharAddedHandler has
    /// to be exposed to native code.
    /// </summary>
    internal sealed class CharAddedHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.CharAddedHandler>
    {
        /// <summary>
        /// Pairs the handler IID with AbiToProjectionVftablePtr in the ComInterfaceEntry that
        /// ComWrappers uses to expose a managed CharAddedHandler under that interface.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface() => new()
        {
            IID = global::ABI.WinUIEditor.CharAddedHandler.IID,
            Vtable = global::ABI.WinUIEditor.CharAddedHandler.AbiToProjectionVftablePtr,
        };
    }
    /// <summary>
    /// Static conversion helpers for CodeEditorControl. They follow the same ownership rules as the
    /// event-args helpers, using the ICodeEditorControl IID.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct CodeEditorControl
    {
        /// <summary>
        /// Returns null for null input. Otherwise the caller owns the returned reference and must
        /// release it with DisposeMarshaler.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.CodeEditorControl obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.CodeEditorControl>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.ICodeEditorControlMethods.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.CodeEditorControl obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.ICodeEditorControlMethods.IID);
        public static nint GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : default;
        public static global::WinUIEditor.CodeEditorControl FromAbi(nint thisPtr) => global::WinUIEditor.CodeEditorControl.FromAbi(thisPtr);
        /// <summary>
        /// Returns a detached pointer the caller must free with DisposeAbi. Null input gives zero.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.CodeEditorControl obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CodeEditorControl>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.CodeEditorControl[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CodeEditorControl>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CodeEditorControl>.GetAbiArray(box);
        public static global::WinUIEditor.CodeEditorControl[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CodeEditorControl>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.CodeEditorControl[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CodeEditorControl>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Fills the native block through FromManaged, so every element pointer is owned by the
        /// result until DisposeAbiArray releases it.
        /// </summary>
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.CodeEditorControl[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CodeEditorControl>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CodeEditorControl>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CodeEditorControl>.DisposeMarshalerArray(array);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }
    /// <summary>
    /// Builds a CodeEditorControl projection directly over the object reference of an incoming
    /// IInspectable.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class CodeEditorControlRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            return new global::WinUIEditor.CodeEditorControl(inspectable.ObjRef);
        }
    }
    /// <summary>
    /// Static conversion helpers for DoubleClickEventArgs, marshaled under the
    /// IDoubleClickEventArgs IID.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct DoubleClickEventArgs
    {
        /// <summary>
        /// Returns null for null input. A non-null result belongs to the caller until
        /// DisposeMarshaler releases it.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.DoubleClickEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.DoubleClickEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IDoubleClickEventArgsMethods.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.DoubleClickEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IDoubleClickEventArgsMethods.IID);
        public static nint GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : default;
        public static global::WinUIEditor.DoubleClickEventArgs FromAbi(nint thisPtr) => global::WinUIEditor.DoubleClickEventArgs.FromAbi(thisPtr);
        /// <summary>
        /// Detaches the reference so the returned pointer is owned by the caller. A null argument
        /// yields zero.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.DoubleClickEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.DoubleClickEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickEventArgs>.GetAbiArray(box);
        /// <summary>
        /// Converts each pointer in the boxed native array through FromAbi into a new managed
        /// array.
        /// </summary>
        public static global::WinUIEditor.DoubleClickEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickEventArgs>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.DoubleClickEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickEventArgs>.CopyAbiArray(array, box, FromAbi);
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.DoubleClickEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }
    /// <summary>
    /// Creates DoubleClickEventArgs projections over native objects received as IInspectable.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class DoubleClickEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            return new global::WinUIEditor.DoubleClickEventArgs(inspectable.ObjRef);
        }
    }
}
namespace ABI.WinUIEditor
{
    using global::System.Linq;

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.Guid("57A569AD-477F-5166-BBCD-BE6DDB90E827")]
    public static unsafe partial class DoubleClickHandler
    {
        /// <summary>
        /// Native entry point for invoking a managed DoubleClickHandler. Stdcall and
        /// UnmanagedCallersOnly mean any exception must be turned into an HRESULT inside the
        /// method.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            try
            {
                // Finds the managed delegate behind thisPtr and calls it with the sender converted
                // to an Editor and the args converted to DoubleClickEventArgs.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.DoubleClickHandler>(thisPtr)(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.DoubleClickEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Stores the exception as error info, then converts it to the failure HRESULT
                // returned to the native caller.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // S_OK: the handler finished without throwing.
            return 0;
        }
        /// <summary>
        /// Vtable pointer exposed together with the DoubleClickHandler IID. As a static readonly
        /// field, it is fixed once the type is initialized.
        /// </summary>
        public static readonly nint AbiToProjectionVftablePtr;
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.DoubleClickHandler managedDelegate) => managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.DoubleClickHandler.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.DoubleClickHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.DoubleClickHandler.IID);
        public static nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickHandler>.GetAbi(value);
        /// <summary>
        /// Turns a native delegate pointer into a managed DoubleClickHandler through
        /// MarshalDelegate.
        /// </summary>
        public static global::WinUIEditor.DoubleClickHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.DoubleClickHandler>(nativeDelegate);
        /// <summary>
        /// The returned delegate is bound to the wrapper's Invoke, which keeps the wrapper, and
        /// with it the native reference, reachable.
        /// </summary>
        public static global::WinUIEditor.DoubleClickHandler CreateRcw(nint ptr) => new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, global::ABI.WinUIEditor.DoubleClickHandler.IID)).Invoke;
        /// <summary>
        /// Ownership of the reference passes to the caller with Detach. There is no null check
        /// before CreateMarshaler2.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.DoubleClickHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickHandler>.DisposeAbi(abi);
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.DoubleClickHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickHandler>.GetAbiArray(box);
        public static global::WinUIEditor.DoubleClickHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickHandler>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.DoubleClickHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickHandler>.CopyAbiArray(array, box, FromAbi);
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.DoubleClickHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.DoubleClickHandler>.DisposeMarshalerArray(array);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
        private sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Native delegate reference, reported to the WinRT runtime as this wrapper's native
            /// object.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate) => _nativeDelegate = nativeDelegate;
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Reviewed.")]
            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            /// <summary>
            /// True lets the runtime take the native object back out of this wrapper rather than
            /// wrapping the wrapper.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Reviewed.")]
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
            /// <summary>
            /// Lazily created cache. It is volatile so a dictionary published by another thread is
            /// read in its finished state.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // Only the first CompareExchange against null stores its dictionary, and every
                // caller then returns whatever the field holds.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Reviewed.")]
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
            /// <summary>
            /// Additional type data for this wrapper. It is allocated on first access rather than
            /// in the constructor.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                // Losing allocations in a race are simply dropped, because the re-read returns the
                // instance that was stored first.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
                return _additionalTypeData;
            }
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Reviewed.")]
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }
}
