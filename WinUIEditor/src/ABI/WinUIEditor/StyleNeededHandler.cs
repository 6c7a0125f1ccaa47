/*
 * Converts the editor's style-needed delegate between its managed form and a native WinRT delegate
 * pointer. Managed delegates go out through CreateMarshaler, CreateMarshaler2 or FromManaged, and
 * StyleNeededHandlerWinRTTypeDetails pairs this delegate's IID with AbiToProjectionVftablePtr.
 * Native calls on that interface arrive in Do_Abi_Invoke, which converts the arguments and runs
 * the managed delegate. Native pointers come back through FromAbi or CreateRcw, and CreateRcw
 * builds the delegate on a NativeDelegateWrapper that holds the native object. Each marshaler,
 * pointer or array is released with its matching Dispose method.
 */
#pragma warning disable 0169 // The field 'xxx' is never used
#pragma warning disable 0414 // The field 'xxx' is assigned but its value is never used
#pragma warning disable 8305 // Type is for evaluation purposes only and is subject to change or removal in future updates.

namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.GuidAttribute("8BC4BD8B-B32F-537F-A8A3-2632E0E56F92")]
    public static partial class StyleNeededHandler
    {
        /// <summary>
        /// Native vtable that StyleNeededHandlerWinRTTypeDetails returns for this delegate's IID
        /// when a managed delegate is exposed to native code.
        /// </summary>
        public static readonly nint AbiToProjectionVftablePtr;

        /// <summary>
        /// Returns null for a null delegate rather than building a marshaler.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.StyleNeededHandler managedDelegate) => managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.StyleNeededHandler.IID, true) : null;
        /// <summary>
        /// No null check; the delegate is passed with this delegate's IID straight to
        /// MarshalDelegate.CreateMarshaler2.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.StyleNeededHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.StyleNeededHandler.IID, true);
        public static nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededHandler>.GetAbi(value);
        public static global::WinUIEditor.StyleNeededHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.StyleNeededHandler>(nativeDelegate);
        /// <summary>
        /// Resolves ptr to an object reference under IID, wraps it in NativeDelegateWrapper and
        /// returns a StyleNeededHandler bound to the wrapper's Invoke, so the managed delegate
        /// forwards each call to the native object.
        /// </summary>
        public static global::WinUIEditor.StyleNeededHandler CreateRcw(nint ptr) => new(new NativeDelegateWrapper((global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, IID))).Invoke);
        /// <summary>
        /// Detach moves the pointer out of the marshaler value; the caller then owns that reference
        /// and releases it with DisposeAbi.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.StyleNeededHandler managedDelegate) => CreateMarshaler2(managedDelegate).Detach();
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededHandler>.DisposeMarshaler(value);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededHandler>.DisposeAbi(abi);

        /// <summary>
        /// Builds one marshaler per element through CreateMarshaler2; free the result with
        /// DisposeMarshalerArray.
        /// </summary>
        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.StyleNeededHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededHandler>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static unsafe (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededHandler>.GetAbiArray(box);
        public static unsafe global::WinUIEditor.StyleNeededHandler[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededHandler>.FromAbiArray(box, FromAbi);
        public static unsafe void CopyAbiArray(global::WinUIEditor.StyleNeededHandler[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededHandler>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Each element passes through FromManaged, so the buffer holds detached pointers owned by
        /// the caller until DisposeAbiArray.
        /// </summary>
        public static unsafe (int length, nint data) FromManagedArray(global::WinUIEditor.StyleNeededHandler[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededHandler>.FromManagedArray(array, (o) => FromManaged(o));
        public static unsafe void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.StyleNeededHandler>.DisposeMarshalerArray(array);
        /// <summary>
        /// Release goes through MarshalInspectable&lt;object&gt;, not through the
        /// StyleNeededHandler-typed helper.
        /// </summary>
        public static unsafe void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
        
        /// <summary>
        /// Called by native code through the delegate's vtable, never directly from C#, because of
        /// UnmanagedCallersOnly with the stdcall convention. It returns an HRESULT instead of
        /// throwing.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            try
            {
                // Looks up the managed delegate behind thisPtr, turns sender into an Editor and
                // args into StyleNeededEventArgs, and invokes it synchronously.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.StyleNeededHandler>(thisPtr).Invoke(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.StyleNeededEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // The exception is stored as error info and converted to its HRESULT, because a
                // managed exception must not cross into the native caller.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
    
            // S_OK, meaning the handler ran without throwing.
            return 0;
        }
        
        private unsafe sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider
        {
            /// <summary>
            /// Native delegate object behind this wrapper; Invoke calls through it and NativeObject
            /// returns it.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;
            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate) =>
                _nativeDelegate = nativeDelegate;
            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;
            /// <summary>
            /// Marks NativeObject as something that can be passed back to native code unchanged
            /// when this delegate is marshaled out again.
            /// </summary>
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            /// <summary>
            /// Only the first CompareExchange to find the field null stores its dictionary; every
            /// caller then returns the stored one through the volatile read, so concurrent first
            /// calls share a single cache.
            /// </summary>
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache() { global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null); return _queryInterfaceCache; }
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            /// <summary>
            /// Same lazy, race-tolerant creation as MakeQueryInterfaceCache, for the per-type data
            /// dictionary.
            /// </summary>
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData() { global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null); return _additionalTypeData; }
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        }
    }
}
namespace ABI.WinUIEditor
{
    /// <summary>
    /// Type details that let the WinRT layer expose a managed StyleNeededHandler to native code.
    /// </summary>
    internal sealed class StyleNeededHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.StyleNeededHandler>
    {
        /// <summary>
        /// Returns an interface entry combining StyleNeededHandler.IID with
        /// AbiToProjectionVftablePtr, so native code querying that IID receives this vtable.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new()
            {
                IID = StyleNeededHandler.IID,
                Vtable = global::ABI.WinUIEditor.StyleNeededHandler.AbiToProjectionVftablePtr
            };
        }
    }
}
