/*
 * Carries two editor hot-spot callback delegates and one event-args class across the boundary
 * between managed code and Windows Runtime native code. For each delegate, a static class supplies
 * the stdcall entry point that native callers invoke, marshalers that turn a managed delegate into
 * a native pointer and back, and array helpers that apply those single-item conversions element by
 * element. A private NativeDelegateWrapper holds a native delegate reference so that a managed
 * delegate can be built over it. A DelegateTypeDetails subclass pairs each delegate's IID with its
 * function table for ComWrappers. The HotSpotReleaseClickEventArgs struct and its RCW factory
 * attribute do the matching conversions for the event-args object.
 */
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.GuidAttribute("DF462EB7-63F0-5D93-A2B3-E7D951B263D6")]
    public static partial class HotSpotDoubleClickHandler
    {
        /// <summary>
        /// Native code calls this with the stdcall convention when it invokes a
        /// HotSpotDoubleClickHandler exposed to it. It finds the managed delegate registered behind
        /// thisPtr, converts sender to an Editor and args to the event-args class, then calls the
        /// delegate. It returns 0, the success HRESULT, when the handler completes.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe int Do_Abi_Invoke(global::System.IntPtr thisPtr, global::System.IntPtr sender, global::System.IntPtr args)
        {
            try
            {
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.HotSpotDoubleClickHandler>(thisPtr)(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.HotSpotDoubleClickEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // An exception must not leave an UnmanagedCallersOnly method, so it is caught
                // here. Its error info is recorded for the native caller and its HRESULT is
                // returned instead.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            return 0;
        }

        
        /// <summary>
        /// Function table that HotSpotDoubleClickHandlerWinRTTypeDetails.GetDelegateInterface puts
        /// next to the IID in the ComInterfaceEntry used when this delegate is exposed to native
        /// code.
        /// </summary>
        public static readonly global::System.IntPtr AbiToProjectionVftablePtr;

        /// <summary>
        /// A null delegate yields a null marshaler rather than an error, so an absent handler
        /// passes straight through. Any other delegate is wrapped for the handler's IID.
        /// </summary>
        public static unsafe global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.HotSpotDoubleClickHandler managedDelegate) => 
             managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.HotSpotDoubleClickHandler.IID, true) : null;


        /// <summary>
        /// Returns an ObjectReferenceValue instead of an IObjectReference and, unlike
        /// CreateMarshaler, does no null test of its own. FromManaged and CreateMarshalerArray are
        /// built on it.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.HotSpotDoubleClickHandler managedDelegate) => 
            global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.HotSpotDoubleClickHandler.IID, true);

        public static unsafe global::System.IntPtr GetAbi(global::WinRT.IObjectReference value) =>
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickHandler>.GetAbi(value);

        /// <summary>
        /// Converts a native delegate pointer to a managed HotSpotDoubleClickHandler. FromAbiArray
        /// and CopyAbiArray use it as the per-element converter.
        /// </summary>
        public static unsafe global::WinUIEditor.HotSpotDoubleClickHandler FromAbi(global::System.IntPtr nativeDelegate) => 
            global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.HotSpotDoubleClickHandler>(nativeDelegate);

        /// <summary>
        /// Builds a managed delegate over a native one. The pointer is wrapped as an object
        /// reference for the handler's IID and placed in a NativeDelegateWrapper, and that
        /// wrapper's Invoke becomes the delegate's target. Calling the returned delegate therefore
        /// runs NativeDelegateWrapper.Invoke on the native reference.
        /// </summary>
        public static unsafe global::WinUIEditor.HotSpotDoubleClickHandler CreateRcw(global::System.IntPtr ptr)
        {
            var nativeDelegate = new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, global::ABI.WinUIEditor.HotSpotDoubleClickHandler.IID)).Invoke;
            return new global::WinUIEditor.HotSpotDoubleClickHandler(nativeDelegate);
        }

        /// <summary>
        /// Detach takes the raw pointer out of the ObjectReferenceValue, so the caller now holds
        /// that reference and must release it, for example through DisposeAbi.
        /// </summary>
        public static unsafe global::System.IntPtr FromManaged(global::WinUIEditor.HotSpotDoubleClickHandler managedDelegate)
        {
            return CreateMarshaler2(managedDelegate).Detach();
        }

        public static unsafe void DisposeMarshaler(global::WinRT.IObjectReference value) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickHandler>.DisposeMarshaler(value);

        public static unsafe void DisposeAbi(global::System.IntPtr abi) =>
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickHandler>.DisposeAbi(abi);

        /// <summary>
        /// Each element is marshaled through CreateMarshaler2. The resulting MarshalerArray is
        /// released with DisposeMarshalerArray.
        /// </summary>
        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.HotSpotDoubleClickHandler[] array) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));

        public static unsafe (int length, global::System.IntPtr data) GetAbiArray(object box) =>
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickHandler>.GetAbiArray(box);

        public static unsafe global::WinUIEditor.HotSpotDoubleClickHandler[] FromAbiArray(object box) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickHandler>.FromAbiArray(box, FromAbi);

        public static unsafe void CopyAbiArray(global::WinUIEditor.HotSpotDoubleClickHandler[] array, object box) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickHandler>.CopyAbiArray(array, box, FromAbi);

        /// <summary>
        /// Elements pass through FromManaged, so each pointer produced carries its own detached
        /// reference. Pair the result with DisposeAbiArray.
        /// </summary>
        public static unsafe (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.HotSpotDoubleClickHandler[] array) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickHandler>.FromManagedArray(array, (o) => FromManaged(o));

        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickHandler>.MarshalerArray array) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotDoubleClickHandler>.DisposeMarshalerArray(array);

        /// <summary>
        /// Unlike the other delegate helpers here, this goes through the general
        /// MarshalInspectable&lt;object&gt; routine rather than the HotSpotDoubleClickHandler-typed
        /// helper.
        /// </summary>
        public static unsafe void DisposeAbiArray(object box) => 
            global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);

        private sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// The native delegate this wrapper stands for. IWinRTObject.NativeObject returns it,
            /// which lets the runtime query interfaces on the underlying native object.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Both dictionaries start null and are created on first access by the Make methods
            /// below. Volatile makes a dictionary published by one thread visible to others.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;

            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate)
            {
                _nativeDelegate = nativeDelegate;
            }

            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;

            /// <summary>
            /// Reports that the native object behind this wrapper can be taken out of it.
            /// </summary>
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

            /// <summary>
            /// CompareExchange stores the new dictionary only if the field is still null, and the
            /// re-read returns the winner. Concurrent first callers therefore share one cache, and
            /// any losing instance is discarded.
            /// </summary>
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
                return _queryInterfaceCache;
            }

            /// <summary>
            /// The ?? skips the Interlocked call once the field has been set, so only the first
            /// accesses pay for creation.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
                return _additionalTypeData;
            }

            /// <summary>
            /// Same lazy, race-tolerant creation as QueryInterfaceCache, for per-type data kept on
            /// this object.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }

    /// <summary>
    /// Describes how a HotSpotDoubleClickHandler is exposed to native code. GetDelegateInterface
    /// returns one ComInterfaceEntry pairing the handler's IID with AbiToProjectionVftablePtr.
    /// </summary>
    internal sealed class HotSpotDoubleClickHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.HotSpotDoubleClickHandler>
    {
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return
                new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                {
                    IID = global::ABI.WinUIEditor.HotSpotDoubleClickHandler.IID,
                    Vtable = global::ABI.WinUIEditor.HotSpotDoubleClickHandler.AbiToProjectionVftablePtr
                };
        }
    }

    /// <summary>
    /// Marshaling helpers for HotSpotReleaseClickEventArgs, which crosses the boundary as an
    /// inspectable object under the IHotSpotReleaseClickEventArgsMethods IID. CreateMarshaler
    /// returns null for null input, while GetAbi and FromManaged return IntPtr.Zero for it. The
    /// release methods go through MarshalInspectable&lt;object&gt;.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct HotSpotReleaseClickEventArgs
    {
        public static unsafe global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.HotSpotReleaseClickEventArgs obj) => 
            obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.HotSpotReleaseClickEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IHotSpotReleaseClickEventArgsMethods.IID, true) : null;

        /// <summary>
        /// No null test here; FromManaged performs that check before calling it.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.HotSpotReleaseClickEventArgs obj) => 
            global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IHotSpotReleaseClickEventArgsMethods.IID, true);

        public static unsafe global::System.IntPtr GetAbi(global::WinRT.IObjectReference value) => 
            value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : global::System.IntPtr.Zero;

        /// <summary>
        /// Forwards to the event-args class's own FromAbi, so this route and a direct call behave
        /// alike.
        /// </summary>
        public static unsafe global::WinUIEditor.HotSpotReleaseClickEventArgs FromAbi(global::System.IntPtr thisPtr) =>
            global::WinUIEditor.HotSpotReleaseClickEventArgs.FromAbi(thisPtr);


        /// <summary>
        /// Returns IntPtr.Zero for null. Otherwise it returns the detached pointer, whose reference
        /// the caller must later release, for example through DisposeAbi.
        /// </summary>
        public static unsafe global::System.IntPtr FromManaged(global::WinUIEditor.HotSpotReleaseClickEventArgs obj) => 
            obj is not null ? CreateMarshaler2(obj).Detach() : global::System.IntPtr.Zero;


        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.HotSpotReleaseClickEventArgs[] array) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));

        public static unsafe (int length, global::System.IntPtr data) GetAbiArray(object box) =>
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickEventArgs>.GetAbiArray(box);

        public static unsafe global::WinUIEditor.HotSpotReleaseClickEventArgs[] FromAbiArray(object box) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickEventArgs>.FromAbiArray(box, FromAbi);

        public static unsafe void CopyAbiArray(global::WinUIEditor.HotSpotReleaseClickEventArgs[] array, object box) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickEventArgs>.CopyAbiArray(array, box, FromAbi);

        public static unsafe (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.HotSpotReleaseClickEventArgs[] array) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickEventArgs>.FromManagedArray(array, (o) => FromManaged(o));

        public static unsafe void DisposeMarshaler(global::WinRT.IObjectReference value) => 
            global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);

        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickEventArgs>.MarshalerArray array) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickEventArgs>.DisposeMarshalerArray(array);

        public static unsafe void DisposeAbi(global::System.IntPtr abi) => 
            global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);

        public static unsafe void DisposeAbiArray(object box) => 
            global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }

    /// <summary>
    /// Lets the runtime create a HotSpotReleaseClickEventArgs when it wraps a native object of this
    /// class. CreateInstance hands the inspectable's object reference to the class's constructor.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class HotSpotReleaseClickEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            return new global::WinUIEditor.HotSpotReleaseClickEventArgs(inspectable.ObjRef);
        }
    }

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.GuidAttribute("D932ABD1-4974-59C4-8B2C-67EDEFF8331A")]
    public static partial class HotSpotReleaseClickHandler
    {
        /// <summary>
        /// Stdcall entry point for release clicks, shaped like the double-click one. It finds the
        /// managed HotSpotReleaseClickHandler behind thisPtr, converts sender to an Editor and args
        /// through HotSpotReleaseClickEventArgs.FromAbi, and calls the handler.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe int Do_Abi_Invoke(global::System.IntPtr thisPtr, global::System.IntPtr sender, global::System.IntPtr args)
        {
            try
            {
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.HotSpotReleaseClickHandler>(thisPtr)(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.HotSpotReleaseClickEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // No exception may leave an UnmanagedCallersOnly method, so error info is set for
                // the native caller and the exception's HRESULT is returned. 0 is returned only
                // when the handler completed.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            return 0;
        }

        
        /// <summary>
        /// Function table that HotSpotReleaseClickHandlerWinRTTypeDetails pairs with this handler's
        /// IID.
        /// </summary>
        public static readonly global::System.IntPtr AbiToProjectionVftablePtr;

        /// <summary>
        /// A null delegate gives a null marshaler; any other delegate is wrapped for the handler's
        /// IID.
        /// </summary>
        public static unsafe global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.HotSpotReleaseClickHandler managedDelegate) => 
             managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.HotSpotReleaseClickHandler.IID, true) : null;


        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.HotSpotReleaseClickHandler managedDelegate) => 
            global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.HotSpotReleaseClickHandler.IID, true);

        public static unsafe global::System.IntPtr GetAbi(global::WinRT.IObjectReference value) =>
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickHandler>.GetAbi(value);

        public static unsafe global::WinUIEditor.HotSpotReleaseClickHandler FromAbi(global::System.IntPtr nativeDelegate) => 
            global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.HotSpotReleaseClickHandler>(nativeDelegate);

        /// <summary>
        /// Wraps a native release-click delegate. The pointer becomes an object reference for the
        /// handler's IID inside a NativeDelegateWrapper, and the new managed delegate calls that
        /// wrapper's Invoke.
        /// </summary>
        public static unsafe global::WinUIEditor.HotSpotReleaseClickHandler CreateRcw(global::System.IntPtr ptr)
        {
            var nativeDelegate = new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, global::ABI.WinUIEditor.HotSpotReleaseClickHandler.IID)).Invoke;
            return new global::WinUIEditor.HotSpotReleaseClickHandler(nativeDelegate);
        }

        /// <summary>
        /// The pointer has been detached from its ObjectReferenceValue, so the caller owns the
        /// reference and must release it.
        /// </summary>
        public static unsafe global::System.IntPtr FromManaged(global::WinUIEditor.HotSpotReleaseClickHandler managedDelegate)
        {
            return CreateMarshaler2(managedDelegate).Detach();
        }

        public static unsafe void DisposeMarshaler(global::WinRT.IObjectReference value) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickHandler>.DisposeMarshaler(value);

        public static unsafe void DisposeAbi(global::System.IntPtr abi) =>
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickHandler>.DisposeAbi(abi);

        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.HotSpotReleaseClickHandler[] array) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));

        public static unsafe (int length, global::System.IntPtr data) GetAbiArray(object box) =>
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickHandler>.GetAbiArray(box);

        public static unsafe global::WinUIEditor.HotSpotReleaseClickHandler[] FromAbiArray(object box) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickHandler>.FromAbiArray(box, FromAbi);

        public static unsafe void CopyAbiArray(global::WinUIEditor.HotSpotReleaseClickHandler[] array, object box) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickHandler>.CopyAbiArray(array, box, FromAbi);

        /// <summary>
        /// Uses FromManaged for each element, so every pointer produced holds its own reference.
        /// Pair the result with DisposeAbiArray.
        /// </summary>
        public static unsafe (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.HotSpotReleaseClickHandler[] array) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickHandler>.FromManagedArray(array, (o) => FromManaged(o));

        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickHandler>.MarshalerArray array) => 
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.HotSpotReleaseClickHandler>.DisposeMarshalerArray(array);

        public static unsafe void DisposeAbiArray(object box) => 
            global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);

        private sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Native delegate this wrapper stands for, exposed through IWinRTObject.NativeObject.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;

            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate)
            {
                _nativeDelegate = nativeDelegate;
            }

            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;

            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

            /// <summary>
            /// Same lazy creation as the double-click wrapper: only the first CompareExchange
            /// against null publishes a dictionary, and every caller gets the published one.
            /// </summary>
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
                return _queryInterfaceCache;
            }

            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
                return _additionalTypeData;
            }

            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }

    /// <summary>
    /// Pairs HotSpotReleaseClickHandler's IID with its function table in the ComInterfaceEntry used
    /// when this delegate is exposed to native code.
    /// </summary>
    internal sealed class HotSpotReleaseClickHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.HotSpotReleaseClickHandler>
    {
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return
                new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry
                {
                    IID = global::ABI.WinUIEditor.HotSpotReleaseClickHandler.IID,
                    Vtable = global::ABI.WinUIEditor.HotSpotReleaseClickHandler.AbiToProjectionVftablePtr
                };
        }
    }
}
