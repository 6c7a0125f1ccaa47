/*
 * Lets a managed ModifiedHandler delegate cross the WinRT boundary in both directions. When native
 * code calls a managed handler, Do_Abi_Invoke recovers the delegate, converts sender to Editor and
 * args to ModifiedEventArgs, and reports exceptions as HRESULTs. CreateRcw goes the other way and
 * wraps a native delegate pointer in NativeDelegateWrapper, whose Invoke the returned managed
 * delegate calls. The remaining statics marshal single delegates and arrays, and
 * ModifiedHandlerWinRTTypeDetails gives ComWrappers the IID and vtable.
 */
#pragma warning disable 0169 // The field 'xyz' is never used
#pragma warning disable 0649 // Field 'abc' is never assigned to, and will always have its default value 'null'

#nullable enable

using System;

namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.GuidAttribute("17C9CCE5-A6C0-5CDE-827A-7A4495823A04")]
    public static partial class ModifiedHandler
    {
        /// <summary>
        /// This entry point is called from native code with stdcall, so it works on raw pointers
        /// and signals failure through its int HRESULT.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe int Do_Abi_Invoke(
            nint thisPtr,
            nint sender,
            nint args)
        {
            // Exceptions must not unwind into the native caller, so everything, including the
            // conversions, runs inside this try.
            try
            {
                // FindObject maps the COM this-pointer back to the managed delegate it wraps, and
                // sender and args are converted to projected objects before the delegate runs.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.ModifiedHandler>(thisPtr)(ABI.WinUIEditor.Editor.FromAbi(sender), ABI.WinUIEditor.ModifiedEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Sets error info for the native caller before the HRESULT is returned.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // S_OK, reached only if the handler did not throw.
            return 0;
        }
        /// <summary>
        /// Paired with IID in GetDelegateInterface below to form the interface entry ComWrappers
        /// exposes for a managed handler.
        /// </summary>
        public static readonly IntPtr AbiToProjectionVftablePtr;

        /// <summary>
        /// Returns null for a null delegate, whereas CreateMarshaler2 below forwards whatever it is
        /// given.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.ModifiedHandler managedDelegate) =>
            managedDelegate is null ? null : global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, IID);
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.ModifiedHandler managedDelegate) =>
            global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, IID);
        public static IntPtr GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedHandler>.GetAbi(value);
        public static global::WinUIEditor.ModifiedHandler? FromAbi(IntPtr nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.ModifiedHandler>(nativeDelegate);
        public static global::WinUIEditor.ModifiedHandler CreateRcw(IntPtr ptr)
        {
            // ComWrappersSupport defaults to ignoring the typing of the passed in type's outer-type and instead using the WinRT metadata type system to find the implementation type.
            // However, this can cause an issue where the type here is the native delegate type since we are handling it explicitly.
            // So, here we explicitly create a type which is the  native delegate type so that it is recognized as a native delegate type.
            // This prevents us from accidentally marking the native delegate as complete.
            return new global::WinUIEditor.ModifiedHandler(new NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, IID)).Invoke);
        }

        /// <summary>
        /// After Detach the raw pointer belongs to the caller, who must release it, for example
        /// with DisposeAbi.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.ModifiedHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();

        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedHandler>.DisposeMarshaler(value);

        public static void DisposeAbi(IntPtr abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedHandler>.DisposeAbi(abi);

        /// <summary>
        /// Each element goes through CreateMarshaler2; pass the result to DisposeMarshalerArray
        /// when done.
        /// </summary>
        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.ModifiedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedHandler>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.ModifiedHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedHandler>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.ModifiedHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedHandler>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Each element goes through FromManaged, so the data holds detached references.
        /// </summary>
        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.ModifiedHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.ModifiedHandler>.DisposeMarshalerArray(array);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
        private sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject
        {
            /// <summary>
            /// The wrapped native delegate; NativeObject returns it so the runtime sees this
            /// wrapper as a native-backed object.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate)
            {
                _nativeDelegate = nativeDelegate;
            }

            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;

            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

            /// <summary>
            /// Filled in on first access by MakeQueryInterfaceCache; volatile so readers on other
            /// threads see the published dictionary.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>? _queryInterfaceCache;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // Only the first dictionary stored wins the race; a losing thread's new dictionary
                // is dropped, and reading the field back hands every caller the same instance.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
                return _queryInterfaceCache;
            }

            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            /// <summary>
            /// Lazily created the same way as _queryInterfaceCache.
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

    internal sealed class ModifiedHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.ModifiedHandler>
    {
        /// <summary>
        /// Builds the interface entry ComWrappers uses when a managed ModifiedHandler is handed to
        /// native code.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new()
            {
                IID = ABI.WinUIEditor.ModifiedHandler.IID,
                Vtable = ABI.WinUIEditor.ModifiedHandler.AbiToProjectionVftablePtr
            };
        }
    }
}
