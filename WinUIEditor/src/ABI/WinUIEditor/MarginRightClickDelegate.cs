/*
 * Lets a managed MarginRightClickHandler delegate cross the WinRT boundary in both directions.
 * When native code calls a managed handler, Do_Abi_Invoke finds the delegate for the incoming
 * this-pointer, converts sender and args with their ABI FromAbi helpers, and turns any exception
 * into an HRESULT. Going the other way, CreateRcw wraps a native delegate pointer in
 * NativeDelegateWrapper and returns a managed delegate bound to that wrapper's Invoke. The other
 * statics marshal single delegates and arrays through the WinRT MarshalDelegate and
 * MarshalInterfaceHelper helpers. MarginRightClickHandlerWinRTTypeDetails pairs IID with
 * AbiToProjectionVftablePtr for ComWrappers.
 */
#pragma warning disable 0169 // The field 'xyz' is never used
#pragma warning disable 0649 // Field 'abc' is never assigned to, and will always have its default value 'null'

#nullable enable

using System;

namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.GuidAttribute("740CE89C-F966-5024-88AF-9BA9A58EF283")]
    public static partial class MarginRightClickHandler
    {
        /// <summary>
        /// Native callers enter here directly with the stdcall convention, so the method takes raw
        /// pointers and returns an HRESULT instead of throwing.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe int Do_Abi_Invoke(
            nint thisPtr,
            nint sender,
            nint args)
        {
            // No exception may escape into native code, so a failure in either conversion or in
            // the handler itself is caught below and reported as an HRESULT.
            try
            {
                // thisPtr is the COM object wrapping a managed delegate, and FindObject recovers
                // that delegate; sender and args become projected Editor and
                // MarginRightClickEventArgs objects before the call.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.MarginRightClickHandler>(thisPtr)(ABI.WinUIEditor.Editor.FromAbi(sender), ABI.WinUIEditor.MarginRightClickEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Stores the exception as error info before returning, so the native caller can
                // get more than the bare HRESULT.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // Zero is S_OK, returned only when the handler completed normally.
            return 0;
        }
        /// <summary>
        /// Handed to ComWrappers by GetDelegateInterface below, together with IID, when a managed
        /// handler is exposed to native code.
        /// </summary>
        public static readonly IntPtr AbiToProjectionVftablePtr;

        /// <summary>
        /// A null delegate gives a null reference; CreateMarshaler2 below has no such check and
        /// passes the delegate straight to MarshalDelegate.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.MarginRightClickHandler managedDelegate) =>
            managedDelegate is null ? null : global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, IID);
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.MarginRightClickHandler managedDelegate) =>
            global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, IID);
        public static IntPtr GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickHandler>.GetAbi(value);
        public static global::WinUIEditor.MarginRightClickHandler? FromAbi(IntPtr nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.MarginRightClickHandler>(nativeDelegate);
        public static global::WinUIEditor.MarginRightClickHandler CreateRcw(IntPtr ptr)
        {
            // ComWrappersSupport defaults to ignoring the typing of the passed in type's outer-type and instead using the WinRT metadata type system to find the implementation type.
            // However, this can cause an issue where the type here is the native delegate type since we are handling it explicitly.
            // So, here we explicitly create a type which is the  native delegate type so that it is recognized as a native delegate type.
            // This prevents us from accidentally marking the native delegate as complete.
            return new global::WinUIEditor.MarginRightClickHandler(new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, IID)).Invoke);
        }

        /// <summary>
        /// Detach takes the raw pointer out of the marshaler, so the caller owns that reference and
        /// releases it, for example with DisposeAbi.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.MarginRightClickHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();

        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickHandler>.DisposeMarshaler(value);

        public static void DisposeAbi(IntPtr abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickHandler>.DisposeAbi(abi);

        /// <summary>
        /// Each element is marshaled with CreateMarshaler2; release the result with
        /// DisposeMarshalerArray.
        /// </summary>
        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.MarginRightClickHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickHandler>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.MarginRightClickHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickHandler>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.MarginRightClickHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickHandler>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Elements go through FromManaged, so each pointer in the returned data is a detached
        /// reference.
        /// </summary>
        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.MarginRightClickHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.MarginRightClickHandler>.DisposeMarshalerArray(array);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
        private sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject
        {
            /// <summary>
            /// The native delegate, exposed as NativeObject so the WinRT runtime treats this
            /// wrapper as backed by that native object.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate)
            {
                _nativeDelegate = nativeDelegate;
            }

            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;

            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

            /// <summary>
            /// Created on first use by MakeQueryInterfaceCache; volatile so a dictionary published
            /// by one thread is seen by others.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>? _queryInterfaceCache;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // CompareExchange stores the new dictionary only if the field is still null, so
                // when threads race, every caller gets the first one stored; returning the field
                // rather than the new instance keeps that.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }

            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            /// <summary>
            /// Created on first use in the same race-tolerant way as _queryInterfaceCache.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>? _additionalTypeData;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                _ = global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
                return _additionalTypeData;
            }

            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }

    internal sealed class MarginRightClickHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.MarginRightClickHandler>
    {
        /// <summary>
        /// Tells ComWrappers to expose a managed MarginRightClickHandler to native code under IID
        /// with the AbiToProjectionVftablePtr vtable.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new()
            {
                IID = ABI.WinUIEditor.MarginRightClickHandler.IID,
                Vtable = ABI.WinUIEditor.MarginRightClickHandler.AbiToProjectionVftablePtr
            };
        }
    }
}
