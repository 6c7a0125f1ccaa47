/*
 * Bridges the ZoomChangedHandler delegate between managed and native code. Managed delegates are
 * exposed as COM objects under IID, and ZoomChangedHandlerWinRTTypeDetails supplies the matching
 * interface entry. Native invocations arrive at Do_Abi_Invoke, which finds the managed delegate
 * and passes it converted Editor and ZoomChangedEventArgs values. Native delegate pointers become
 * managed delegates through FromAbi or CreateRcw, and calls on those go through
 * NativeDelegateWrapper. The array helpers and Dispose methods mirror the single-item converters,
 * and each detached pointer must be released by its receiver.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using WinRT;
using static WinRT.ExceptionHelpers;

#pragma warning disable 
#nullable enable
namespace ABI.WinUIEditor
{
    [global::System.Runtime.InteropServices.GuidAttribute("2145BE57-4359-5071-B24F-401918EF3CF4")]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static unsafe partial class ZoomChangedHandler 
    {
        /// <summary>
        /// Vtable pointer that ZoomChangedHandlerWinRTTypeDetails puts in the COM interface entry
        /// alongside IID.
        /// </summary>
        public static readonly IntPtr AbiToProjectionVftablePtr;
        /// <summary>
        /// A null delegate gives a null reference. Any other delegate is wrapped as a COM object
        /// exposing IID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.ZoomChangedHandler managedDelegate) => managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, IID, true) : null;
        /// <summary>
        /// The value form of CreateMarshaler, used by FromManaged and CreateMarshalerArray.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.ZoomChangedHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, IID, true);

        public static nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedHandler>.GetAbi(value);

        /// <summary>
        /// Converts a native delegate pointer into a managed ZoomChangedHandler. The array
        /// conversions below call it for each element.
        /// </summary>
        public static global::WinUIEditor.ZoomChangedHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.ZoomChangedHandler>(nativeDelegate);

        /// <summary>
        /// Wraps the pointer in an IID object reference, which is held by a NativeDelegateWrapper.
        /// The new delegate is bound to the wrapper's Invoke, so each managed call is forwarded to
        /// native code.
        /// </summary>
        public static global::WinUIEditor.ZoomChangedHandler CreateRcw(nint ptr) => new global::WinUIEditor.ZoomChangedHandler(new NativeDelegateWrapper(ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, IID)).Invoke);

        /// <summary>
        /// Native code calls this with stdcall. Because no exception may cross into native frames,
        /// the body catches everything and reports failure only through the returned HRESULT.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnlyAttribute(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            try
            {
                // The managed delegate is looked up from thisPtr, and the sender and args pointers
                // are turned into Editor and ZoomChangedEventArgs objects before the call.
                ComWrappersSupport.FindObject<global::WinUIEditor.ZoomChangedHandler>(thisPtr)(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.ZoomChangedEventArgs.FromAbi(args));

                // Zero is S_OK and reports success.
                return 0;
            }
            catch (global::System.Exception __exception__)
            {
                // Storing the error info lets the native side get the exception's details, not
                // only the code returned next.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
        }

        /// <summary>
        /// After Detach, the returned pointer's reference belongs to the caller and is freed with
        /// DisposeAbi.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.ZoomChangedHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();

        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedHandler>.DisposeMarshaler(value);

        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedHandler>.DisposeAbi(abi);

        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.ZoomChangedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedHandler>.GetAbiArray(box);
        public static global::WinUIEditor.ZoomChangedHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedHandler>.FromAbiArray(box, FromAbi);


        public static void CopyAbiArray(global::WinUIEditor.ZoomChangedHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedHandler>.CopyAbiArray(array, box, FromAbi);

        /// <summary>
        /// Converts each element through FromManaged, so every slot owns a reference until
        /// DisposeAbiArray runs.
        /// </summary>
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.ZoomChangedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedHandler>.FromManagedArray(array, (o) => FromManaged(o));


        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ZoomChangedHandler>.DisposeMarshalerArray(array);

        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);

        private sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject
        {
            /// <summary>
            /// The native delegate reference this wrapper owns, and the value NativeObject returns.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Null until first requested, so wrappers that never need the caches allocate none.
            /// Volatile ensures other threads see a dictionary once it is published.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;

            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate) { _nativeDelegate = nativeDelegate; }

            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;

            /// <summary>
            /// Constant true, because _nativeDelegate is set by the only constructor.
            /// </summary>
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // Only the first CompareExchange against null stores its dictionary. A thread that
                // loses the race discards its own instance and returns the stored one, so every
                // caller shares one cache.
                global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
                return _queryInterfaceCache;
            }

            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                // Follows the same publish-once pattern as MakeQueryInterfaceCache.
                global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
                return _additionalTypeData;
            }

            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }

    /// <summary>
    /// Gives ComWrappers the interface entry for ZoomChangedHandler by combining IID with
    /// AbiToProjectionVftablePtr.
    /// </summary>
    internal sealed class ZoomChangedHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.ZoomChangedHandler>
    {
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface() => 
            new()
            {
                IID = global::ABI.WinUIEditor.ZoomChangedHandler.IID,
                Vtable = global::ABI.WinUIEditor.ZoomChangedHandler.AbiToProjectionVftablePtr
            };
    }
}
