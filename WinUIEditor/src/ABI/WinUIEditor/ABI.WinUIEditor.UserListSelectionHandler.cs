/*
 * Lets a managed UserListSelectionHandler delegate cross the WinRT boundary in both directions.
 * Outbound, CreateMarshaler, CreateMarshaler2 and FromManaged wrap the delegate as a COM object
 * under IID. UserListSelectionHandlerWinRTTypeDetails pairs that IID with
 * AbiToProjectionVftablePtr, and native calls arrive at Do_Abi_Invoke, which runs the managed
 * delegate. Inbound, FromAbi and CreateRcw turn a native delegate pointer into a managed delegate
 * that calls back through NativeDelegateWrapper. The array helpers reuse the single-item
 * converters element by element, and each marshaler or pointer made here is released with the
 * matching Dispose method.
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
    [global::System.Runtime.InteropServices.GuidAttribute("72C21F13-F5B7-5D3D-BA16-E38961030EC2")]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public static unsafe partial class UserListSelectionHandler 
    {
        /// <summary>
        /// Vtable pointer that UserListSelectionHandlerWinRTTypeDetails pairs with IID when a
        /// managed delegate of this type is exposed to native code.
        /// </summary>
        public static readonly IntPtr AbiToProjectionVftablePtr;
        /// <summary>
        /// A null delegate yields a null reference instead of a marshaler. Otherwise the delegate
        /// is wrapped as a COM object exposing IID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.UserListSelectionHandler managedDelegate) => managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, IID, true) : null;
        /// <summary>
        /// Returns an ObjectReferenceValue rather than an IObjectReference. FromManaged and
        /// CreateMarshalerArray rely on this form.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.UserListSelectionHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, IID, true);

        public static nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionHandler>.GetAbi(value);

        /// <summary>
        /// Converts a native delegate pointer into a managed delegate. FromAbiArray and
        /// CopyAbiArray call it once per element.
        /// </summary>
        public static global::WinUIEditor.UserListSelectionHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.UserListSelectionHandler>(nativeDelegate);

        /// <summary>
        /// The pointer is wrapped in an object reference for IID, and a NativeDelegateWrapper takes
        /// that reference. The returned delegate is bound to the wrapper's Invoke, so calling it
        /// reaches the native delegate.
        /// </summary>
        public static global::WinUIEditor.UserListSelectionHandler CreateRcw(nint ptr) => new global::WinUIEditor.UserListSelectionHandler(new NativeDelegateWrapper(ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, IID)).Invoke);

        /// <summary>
        /// Native callers enter here with the stdcall convention, and thisPtr identifies the COM
        /// object that wraps a managed delegate. Exceptions must not unwind into native code, so
        /// any failure is returned as an HRESULT.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnlyAttribute(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            try
            {
                // FindObject recovers the managed delegate behind thisPtr. Sender and args are
                // converted to Editor and UserListSelectionEventArgs before the delegate is
                // invoked with them.
                ComWrappersSupport.FindObject<global::WinUIEditor.UserListSelectionHandler>(thisPtr)(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.UserListSelectionEventArgs.FromAbi(args));

                // Zero is S_OK.
                return 0;
            }
            catch (global::System.Exception __exception__)
            {
                // Error info is recorded first, so the native caller can get more than the bare
                // HRESULT.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
        }

        /// <summary>
        /// Detach hands over the raw pointer, so the caller owns that reference and releases it
        /// with DisposeAbi.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.UserListSelectionHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();

        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionHandler>.DisposeMarshaler(value);

        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionHandler>.DisposeAbi(abi);

        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.UserListSelectionHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionHandler>.GetAbiArray(box);
        public static global::WinUIEditor.UserListSelectionHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionHandler>.FromAbiArray(box, FromAbi);


        public static void CopyAbiArray(global::WinUIEditor.UserListSelectionHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionHandler>.CopyAbiArray(array, box, FromAbi);

        /// <summary>
        /// Each element goes through FromManaged, so the buffer holds owned references that are
        /// freed with DisposeAbiArray.
        /// </summary>
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.UserListSelectionHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionHandler>.FromManagedArray(array, (o) => FromManaged(o));


        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionHandler>.DisposeMarshalerArray(array);

        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);

        private sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject
        {
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            /// <summary>
            /// Both caches start null and are built on first access. Volatile makes a dictionary
            /// installed by one thread visible to the others.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;

            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate) { _nativeDelegate = nativeDelegate; }

            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;

            /// <summary>
            /// Always true, because the wrapper always holds _nativeDelegate.
            /// </summary>
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // CompareExchange installs the new dictionary only if the field is still null. If
                // two threads race, the loser's dictionary is dropped, and both return the winner
                // read back from the field.
                global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
                return _queryInterfaceCache;
            }

            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                // Uses the same lazy, race-tolerant creation as MakeQueryInterfaceCache.
                global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
                return _additionalTypeData;
            }

            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }

    /// <summary>
    /// Supplies the ComWrappers interface entry for this delegate type by pairing IID with
    /// AbiToProjectionVftablePtr.
    /// </summary>
    internal sealed class UserListSelectionHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.UserListSelectionHandler>
    {
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface() => 
            new()
            {
                IID = global::ABI.WinUIEditor.UserListSelectionHandler.IID,
                Vtable = global::ABI.WinUIEditor.UserListSelectionHandler.AbiToProjectionVftablePtr
            };
    }
}
