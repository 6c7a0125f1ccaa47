/*
 * Converts five WinUIEditor types between managed objects and native ABI pointers: two
 * event-argument classes, two event-handler delegates and a call-tip control. Each argument class
 * and the control get a static helper struct that forwards single values and arrays to
 * MarshalInspectable or MarshalInterfaceHelper, keyed by that type's interface IID. Each handler
 * goes both ways. A managed handler called from native code is entered through the unmanaged
 * Do_Abi_Invoke, and GetDelegateInterface describes its COM interface to ComWrappers. A native
 * handler pointer is wrapped in a NativeDelegateWrapper and exposed as a managed delegate.
 * Marshalers come from CreateMarshaler or CreateMarshaler2, are read with GetAbi and released with
 * DisposeMarshaler, while raw pointers from FromManaged are released with DisposeAbi.
 */
#pragma warning disable 0169 // The field 'xxx' is never used
#nullable enable

namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// Lets the runtime build the managed AutoCSelectionEventArgs when all it holds is an
    /// IInspectable for a native instance.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class AutoCSelectionEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Wraps the inspectable's object reference directly in the projected class, so the new
        /// managed object shares that native reference instead of querying for a new one.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            return new global::WinUIEditor.AutoCSelectionEventArgs(inspectable.ObjRef);
        }
    }

    /// <summary>
    /// Holds only static helpers and no instance fields; the struct is a namespace for the
    /// marshaling entry points of AutoCSelectionEventArgs.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct AutoCSelectionEventArgs
    {
        /// <summary>
        /// A null argument yields a null reference rather than a marshaler, so GetAbi and
        /// DisposeMarshaler below both have to accept null.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.AutoCSelectionEventArgs obj) => null != obj ? global::WinRT.MarshalInspectable<global::WinUIEditor.AutoCSelectionEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, ABI.WinUIEditor.IAutoCSelectionEventArgsMethods.IID) : null;
        /// <summary>
        /// Returns the value-type ObjectReferenceValue form; unlike CreateMarshaler it has no null
        /// check of its own and hands the argument straight to MarshalInspectable.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.AutoCSelectionEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, ABI.WinUIEditor.IAutoCSelectionEventArgsMethods.IID);

        /// <summary>
        /// A null marshaler maps to IntPtr.Zero, matching the null result of CreateMarshaler for a
        /// null object.
        /// </summary>
        public static IntPtr GetAbi(global::WinRT.IObjectReference value) => value is null ? IntPtr.Zero : value.ThisPtr;

        /// <summary>
        /// Forwards to the projected class's own FromAbi, so both directions of pointer-to-object
        /// conversion live with that class.
        /// </summary>
        public static global::WinUIEditor.AutoCSelectionEventArgs FromAbi(IntPtr thisPtr) => global::WinUIEditor.AutoCSelectionEventArgs.FromAbi(thisPtr);

        /// <summary>
        /// Detach hands the raw pointer out of the marshaler value, so the caller now holds that
        /// reference and must release it, for example with DisposeAbi; a null object gives
        /// IntPtr.Zero without creating a marshaler.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.AutoCSelectionEventArgs obj) => null != obj ? CreateMarshaler2(obj).Detach() : IntPtr.Zero;

        /// <summary>
        /// Each element is marshaled through CreateMarshaler2, so the array marshaler owns one
        /// reference per element until DisposeMarshalerArray runs.
        /// </summary>
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.AutoCSelectionEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));

        /// <summary>
        /// The box is the object that holds the marshaled array; the result pairs its element count
        /// with the pointer to its data.
        /// </summary>
        public static (int length, IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionEventArgs>.GetAbiArray(box);

        /// <summary>
        /// Rebuilds managed objects from a boxed ABI array one element at a time through FromAbi.
        /// </summary>
        public static global::WinUIEditor.AutoCSelectionEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionEventArgs>.FromAbiArray(box, FromAbi);

        /// <summary>
        /// Fills the caller's existing array instead of allocating one, again converting each
        /// element with FromAbi.
        /// </summary>
        public static void CopyAbiArray(global::WinUIEditor.AutoCSelectionEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionEventArgs>.CopyAbiArray(array, box, FromAbi);

        /// <summary>
        /// Each element goes through FromManaged, so the returned buffer holds detached pointers
        /// and null elements become IntPtr.Zero.
        /// </summary>
        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.AutoCSelectionEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionEventArgs>.FromManagedArray(array, (o) => FromManaged(o));

        /// <summary>
        /// Uses the untyped MarshalInspectable helper, since releasing a reference does not depend
        /// on the element type.
        /// </summary>
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);

        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionEventArgs>.DisposeMarshalerArray(array);

        /// <summary>
        /// Releases a raw pointer such as the one FromManaged returns.
        /// </summary>
        public static void DisposeAbi(IntPtr abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);

        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }
}
namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Runtime.InteropServices;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("WinRT.SourceGenerator", "WMC0049", Justification = """Type has no non-default interfaces.""")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Guid("B2239495-57FD-5F95-8060-0439E0EE7B41")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060")]
    public static unsafe partial class AutoCSelectionHandler
    {
        /// <summary>
        /// Vtable pointer that GetDelegateInterface at the end of this namespace block hands to
        /// ComWrappers together with the handler IID.
        /// </summary>
        public static readonly nint AbiToProjectionVftablePtr;

        /// <summary>
        /// Native code calls this directly with the stdcall convention; an exception must not
        /// unwind across that boundary, so every failure is turned into an HRESULT.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(global::System.Runtime.CompilerServices.CallConvStdcall)])]
        private static int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            try
            {
                // Looks up the managed handler behind thisPtr, converts the sender pointer to an
                // Editor and the args pointer to AutoCSelectionEventArgs, then invokes the handler
                // with both.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.AutoCSelectionHandler>(thisPtr).Invoke(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.AutoCSelectionEventArgs.FromAbi(args));
            }
            catch (Exception __exception__)
            {
                // Records the exception's error information first, so the native caller can read
                // more than the bare code.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                // The HRESULT derived from the exception becomes the return value seen by native
                // code.
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // Zero is the success HRESULT, returned only when the handler ran without throwing.
            return 0;
        }

        private sealed partial class NativeDelegateWrapper 
        : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// The native handler object; the wrapper exposes it as its NativeObject and calls
            /// through it.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Created lazily on first access; volatile so a dictionary published by one thread is
            /// seen by the others.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            /// <summary>
            /// Same lazy, volatile scheme as the query-interface cache, for per-type data kept by
            /// the WinRT layer.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate)
            {
                _nativeDelegate = nativeDelegate;
            }

            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            /// <summary>
            /// Tells the WinRT layer it may unwrap this object to reach the native reference in
            /// NativeObject.
            /// </summary>
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // CompareExchange installs the new dictionary only if the field is still null, so
                // when two threads race just one dictionary survives and the other is dropped.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
                // Rereads the field instead of returning the local allocation, so every caller
                // gets the dictionary that won the race.
                return _queryInterfaceCache;
            }
            /// <summary>
            /// Fast path reads the field without locking; MakeQueryInterfaceCache runs only while
            /// it is still null.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                _ = global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
                return _additionalTypeData;
            }
            /// <summary>
            /// Same null-coalescing fast path as QueryInterfaceCache, falling back to
            /// MakeAdditionalTypeData.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }

        /// <summary>
        /// A null delegate gives a null marshaler; otherwise MarshalDelegate wraps the delegate
        /// under the handler's IID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.AutoCSelectionHandler managedDelegate) =>
            managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.AutoCSelectionHandler.IID) : null;

        /// <summary>
        /// No null check here; the delegate goes straight to MarshalDelegate.CreateMarshaler2.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.AutoCSelectionHandler managedDelegate) =>
            global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.AutoCSelectionHandler.IID);

        public static nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionHandler>.GetAbi(value);
        
        /// <summary>
        /// Turns a native handler pointer into a managed AutoCSelectionHandler through
        /// MarshalDelegate.
        /// </summary>
        public static global::WinUIEditor.AutoCSelectionHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.AutoCSelectionHandler>(nativeDelegate);

        /// <summary>
        /// Obtains an object reference for the pointer under the handler IID, wraps it in
        /// NativeDelegateWrapper and binds a new delegate to the wrapper's Invoke, so calling the
        /// result calls into the native handler.
        /// </summary>
        public static global::WinUIEditor.AutoCSelectionHandler CreateRcw(nint ptr) => new(new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, global::ABI.WinUIEditor.AutoCSelectionHandler.IID)).Invoke);

        /// <summary>
        /// Detaches the pointer from the marshaler value, so the caller owns the returned
        /// reference; unlike the event-args FromManaged there is no null shortcut here.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.AutoCSelectionHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();

        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionHandler>.DisposeMarshaler(value);
        
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionHandler>.DisposeAbi(abi);

        /// <summary>
        /// Each delegate in the array is marshaled through CreateMarshaler2 under the handler IID.
        /// </summary>
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.AutoCSelectionHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));

        public static (int, nint) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionHandler>.GetAbiArray(box);

        public static global::WinUIEditor.AutoCSelectionHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionHandler>.FromAbiArray(box, FromAbi);

        public static void CopyAbiArray(global::WinUIEditor.AutoCSelectionHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionHandler>.CopyAbiArray(array, box, FromAbi);

        /// <summary>
        /// Each delegate goes through FromManaged, so every slot of the resulting buffer holds a
        /// detached reference.
        /// </summary>
        public static (int, nint) FromManagedArray(global::WinUIEditor.AutoCSelectionHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionHandler>.FromManagedArray(array, (o) => FromManaged(o));

        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionHandler>.DisposeMarshalerArray(array);

        /// <summary>
        /// Uses the untyped MarshalInspectable helper, not MarshalInterfaceHelper as the other
        /// dispose methods of this class do.
        /// </summary>
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }

    /// <summary>
    /// Describes the managed AutoCSelectionHandler to ComWrappers, so a managed handler can be
    /// given a native COM interface.
    /// </summary>
    internal sealed unsafe class AutoCSelectionHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.AutoCSelectionHandler>
    {
        /// <summary>
        /// Returns one interface entry pairing the handler IID with AbiToProjectionVftablePtr;
        /// native callers see the handler through that vtable.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry()
            {
                IID = global::ABI.WinUIEditor.AutoCSelectionHandler.IID,
                Vtable = global::ABI.WinUIEditor.AutoCSelectionHandler.AbiToProjectionVftablePtr
            };
        }
    }
}
namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// Counterpart of the AutoCSelectionEventArgs factory: builds a managed CallTipClickEventArgs
    /// around an IInspectable's object reference.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class CallTipClickEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Reuses the inspectable's ObjRef as the new object's native reference.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            return new global::WinUIEditor.CallTipClickEventArgs(inspectable.ObjRef);
        }
    }

    /// <summary>
    /// Static marshaling helpers for CallTipClickEventArgs, keyed by the IID of
    /// ICallTipClickEventArgsMethods.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct CallTipClickEventArgs
    {
        /// <summary>
        /// A null argument yields a null reference instead of a marshaler.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.CallTipClickEventArgs obj) => null != obj ? global::WinRT.MarshalInspectable<global::WinUIEditor.CallTipClickEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, ABI.WinUIEditor.ICallTipClickEventArgsMethods.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.CallTipClickEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, ABI.WinUIEditor.ICallTipClickEventArgsMethods.IID);

        /// <summary>
        /// Null maps to IntPtr.Zero, so a null from CreateMarshaler passes through as a null
        /// pointer.
        /// </summary>
        public static IntPtr GetAbi(global::WinRT.IObjectReference value) => value is null ? IntPtr.Zero : value.ThisPtr;

        public static global::WinUIEditor.CallTipClickEventArgs FromAbi(IntPtr thisPtr) => global::WinUIEditor.CallTipClickEventArgs.FromAbi(thisPtr);

        /// <summary>
        /// The detached pointer belongs to the caller and must be released later; a null object
        /// gives IntPtr.Zero.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.CallTipClickEventArgs obj) => null != obj ? CreateMarshaler2(obj).Detach() : IntPtr.Zero;

        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.CallTipClickEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));

        public static (int length, IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickEventArgs>.GetAbiArray(box);

        /// <summary>
        /// Uses FromAbi for each element when rebuilding managed objects from the box.
        /// </summary>
        public static global::WinUIEditor.CallTipClickEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickEventArgs>.FromAbiArray(box, FromAbi);

        public static void CopyAbiArray(global::WinUIEditor.CallTipClickEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickEventArgs>.CopyAbiArray(array, box, FromAbi);

        /// <summary>
        /// Elements pass through FromManaged, so null entries become IntPtr.Zero in the buffer.
        /// </summary>
        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.CallTipClickEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickEventArgs>.FromManagedArray(array, (o) => FromManaged(o));

        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);

        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickEventArgs>.DisposeMarshalerArray(array);

        /// <summary>
        /// Releases one raw pointer, such as the one FromManaged returns.
        /// </summary>
        public static void DisposeAbi(IntPtr abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);

        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }
}
namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Runtime.InteropServices;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("WinRT.SourceGenerator", "WMC0049", Justification = """Type has no non-default interfaces.""")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Guid("88B77884-AE3C-513F-BEDD-6E6BE650B23B")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060")]
    public static unsafe partial class CallTipClickHandler
    {
        /// <summary>
        /// Handed by CallTipClickHandlerWinRTTypeDetails to ComWrappers alongside the
        /// CallTipClickHandler IID.
        /// </summary>
        public static readonly nint AbiToProjectionVftablePtr;

        /// <summary>
        /// Native entry point for invoking a managed CallTipClickHandler; the stdcall convention
        /// must match the native caller.
        /// </summary>
        [UnmanagedCallersOnly(CallConvs = [typeof(global::System.Runtime.CompilerServices.CallConvStdcall)])]
        private static int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            try
            {
                // Resolves thisPtr to the managed handler and passes the sender as an Editor and
                // the args as CallTipClickEventArgs.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.CallTipClickHandler>(thisPtr).Invoke(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.CallTipClickEventArgs.FromAbi(args));
            }
            catch (Exception __exception__)
            {
                // Error information is stored before the HRESULT is computed and returned.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // Success HRESULT, reached only when the handler returned normally.
            return 0;
        }

        private sealed partial class NativeDelegateWrapper 
        : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Native CallTipClickHandler reference, exposed through NativeObject.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Lazily created; the volatile field makes a published dictionary visible to all
            /// threads.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate)
            {
                _nativeDelegate = nativeDelegate;
            }

            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // Only the first dictionary stored while the field is null survives; a losing
                // thread's allocation is discarded.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
                // Returning the field, not the new local, gives every racing caller the same
                // dictionary.
                return _queryInterfaceCache;
            }
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                // Same race-safe one-time publication as MakeQueryInterfaceCache.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
                return _additionalTypeData;
            }
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }

        /// <summary>
        /// Null in, null out; otherwise MarshalDelegate wraps the delegate under the
        /// CallTipClickHandler IID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.CallTipClickHandler managedDelegate) =>
            managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.CallTipClickHandler.IID) : null;

        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.CallTipClickHandler managedDelegate) =>
            global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.CallTipClickHandler.IID);

        public static nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickHandler>.GetAbi(value);
        
        public static global::WinUIEditor.CallTipClickHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.CallTipClickHandler>(nativeDelegate);

        /// <summary>
        /// Wraps the native pointer in a NativeDelegateWrapper and returns a CallTipClickHandler
        /// bound to its Invoke.
        /// </summary>
        public static global::WinUIEditor.CallTipClickHandler CreateRcw(nint ptr) => new(new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, global::ABI.WinUIEditor.CallTipClickHandler.IID)).Invoke);

        /// <summary>
        /// No null check before Detach; the caller owns the returned pointer.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.CallTipClickHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();

        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickHandler>.DisposeMarshaler(value);
        
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickHandler>.DisposeAbi(abi);

        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.CallTipClickHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));

        public static (int, nint) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickHandler>.GetAbiArray(box);

        /// <summary>
        /// Converts each element of the boxed ABI array with FromAbi.
        /// </summary>
        public static global::WinUIEditor.CallTipClickHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickHandler>.FromAbiArray(box, FromAbi);

        public static void CopyAbiArray(global::WinUIEditor.CallTipClickHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickHandler>.CopyAbiArray(array, box, FromAbi);

        /// <summary>
        /// Each handler passes through FromManaged, so each buffer slot holds a detached reference.
        /// </summary>
        public static (int, nint) FromManagedArray(global::WinUIEditor.CallTipClickHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickHandler>.FromManagedArray(array, (o) => FromManaged(o));

        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipClickHandler>.DisposeMarshalerArray(array);

        /// <summary>
        /// Uses MarshalInspectable for array release, unlike the MarshalInterfaceHelper calls in
        /// the other dispose methods of this class.
        /// </summary>
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }

    /// <summary>
    /// Gives ComWrappers the interface entry it needs to expose a managed CallTipClickHandler to
    /// native code.
    /// </summary>
    internal sealed unsafe class CallTipClickHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.CallTipClickHandler>
    {
        /// <summary>
        /// Pairs the CallTipClickHandler IID with AbiToProjectionVftablePtr in a single entry.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry()
            {
                IID = global::ABI.WinUIEditor.CallTipClickHandler.IID,
                Vtable = global::ABI.WinUIEditor.CallTipClickHandler.AbiToProjectionVftablePtr
            };
        }
    }
}
namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// Static marshaling helpers for CallTipControl, keyed by the IID of ICallTipControlMethods;
    /// they follow the same null and ownership rules as the event-args helpers.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct CallTipControl
    {
        /// <summary>
        /// A null control yields a null marshaler, which GetAbi turns into IntPtr.Zero.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.CallTipControl obj) => null != obj ? global::WinRT.MarshalInspectable<global::WinUIEditor.CallTipControl>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, ABI.WinUIEditor.ICallTipControlMethods.IID) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.CallTipControl obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, ABI.WinUIEditor.ICallTipControlMethods.IID);

        public static IntPtr GetAbi(global::WinRT.IObjectReference value) => value is null ? IntPtr.Zero : value.ThisPtr;

        /// <summary>
        /// Pointer-to-object conversion is done by CallTipControl's own FromAbi.
        /// </summary>
        public static global::WinUIEditor.CallTipControl FromAbi(IntPtr thisPtr) => global::WinUIEditor.CallTipControl.FromAbi(thisPtr);

        /// <summary>
        /// A null control gives IntPtr.Zero; otherwise the detached pointer belongs to the caller
        /// until DisposeAbi releases it.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.CallTipControl obj) => null != obj ? CreateMarshaler2(obj).Detach() : IntPtr.Zero;

        /// <summary>
        /// Marshals each control through CreateMarshaler2, so the array marshaler holds one
        /// reference per element until DisposeMarshalerArray.
        /// </summary>
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipControl>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.CallTipControl[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipControl>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));

        public static (int length, IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipControl>.GetAbiArray(box);

        public static global::WinUIEditor.CallTipControl[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipControl>.FromAbiArray(box, FromAbi);

        /// <summary>
        /// Writes converted controls into the caller's existing array rather than allocating a new
        /// one.
        /// </summary>
        public static void CopyAbiArray(global::WinUIEditor.CallTipControl[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipControl>.CopyAbiArray(array, box, FromAbi);

        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.CallTipControl[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipControl>.FromManagedArray(array, (o) => FromManaged(o));

        /// <summary>
        /// Releases a marshaler made by CreateMarshaler; a null from a null control is passed
        /// through as is.
        /// </summary>
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);

        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipControl>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.CallTipControl>.DisposeMarshalerArray(array);

        public static void DisposeAbi(IntPtr abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);

        /// <summary>
        /// Releases a boxed ABI array, such as one produced by FromManagedArray.
        /// </summary>
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }
}
