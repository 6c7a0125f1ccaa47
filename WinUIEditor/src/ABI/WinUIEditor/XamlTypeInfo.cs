/*
 * Converts the editor's EditorBaseControl, EditorBaseControlAutomationPeer, FocusInEventArgs and
 * FocusOutEventArgs objects and the FocusInHandler delegate between their managed projections and
 * raw native interface pointers. For a managed value going out, a marshaler is made with
 * CreateMarshaler or CreateMarshaler2, its pointer is read with GetAbi during the native call, and
 * DisposeMarshaler releases it afterwards; FromManaged instead hands over a detached pointer that
 * the receiver frees with DisposeAbi. Pointers coming in are turned back into managed objects by
 * FromAbi, and the RcwFactory attributes build the managed wrapper around an existing
 * IInspectable. FocusInHandler works in both directions: FocusInHandlerWinRTTypeDetails exposes a
 * managed handler to native code, whose calls land in Do_Abi_Invoke, while CreateRcw wraps a
 * native handler as a managed delegate.
 */
#pragma warning disable 108 // new keyword hiding
#pragma warning disable 114 // new keyword hiding
namespace ABI.WinUIEditor
{
    /// <summary>
    /// Holds only static members and no fields, so it carries no state and is always used through
    /// its type name; every conversion for EditorBaseControl is grouped here.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "CsWinRT generated projections don't need to override 'Equals' since object identity defines instance equality.")]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct EditorBaseControl
    {
        /// <summary>
        /// A null control gives a null reference rather than a marshaler. Otherwise the reference
        /// is requested for the IEditorBaseControlMethods IID, so native code receives that
        /// interface and not a bare IUnknown.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.EditorBaseControl obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.EditorBaseControl>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IEditorBaseControlMethods.IID) : null;

        /// <summary>
        /// Has no null check of its own and returns the value-type ObjectReferenceValue; the result
        /// is released by disposing it, or handed off with Detach as FromManaged does.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.EditorBaseControl obj) => global::WinRT.MarshalInspectable<global::WinUIEditor.EditorBaseControl>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IEditorBaseControlMethods.IID);

        /// <summary>
        /// The pointer is borrowed from the marshaler, so DisposeMarshaler must come after the
        /// native call that uses it. A null marshaler, which is what CreateMarshaler gives for a
        /// null control, yields 0, so null travels as a null pointer.
        /// </summary>
        public static nint GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControl>.GetAbi(value) : default;

        /// <summary>
        /// Passes straight to the projected class's own FromAbi; nothing extra is converted here.
        /// </summary>
        public static global::WinUIEditor.EditorBaseControl FromAbi(nint thisPtr) => global::WinUIEditor.EditorBaseControl.FromAbi(thisPtr);

        /// <summary>
        /// Null gives 0. Otherwise Detach takes the pointer out of the ObjectReferenceValue so that
        /// the temporary value does not release it, leaving the receiver owning one reference that
        /// DisposeAbi later frees.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.EditorBaseControl obj) => obj is not null ? global::ABI.WinUIEditor.EditorBaseControl.CreateMarshaler2(obj).Detach() : default;

        /// <summary>
        /// Makes one marshaler per element through CreateMarshaler2; a three-element array yields
        /// three references, and all of them are released together by DisposeMarshalerArray.
        /// </summary>
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControl>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.EditorBaseControl[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControl>.CreateMarshalerArray2(array, (o) => global::ABI.WinUIEditor.EditorBaseControl.CreateMarshaler2(o));

        /// <summary>
        /// Reads the length and data pointer from the boxed marshaler array that
        /// CreateMarshalerArray produced.
        /// </summary>
        public static (int length, global::System.IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControl>.GetAbiArray(box);

        /// <summary>
        /// Allocates a new managed array and fills each slot by passing the matching native pointer
        /// through FromAbi.
        /// </summary>
        public static global::WinUIEditor.EditorBaseControl[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControl>.FromAbiArray(box, global::ABI.WinUIEditor.EditorBaseControl.FromAbi);

        /// <summary>
        /// Writes into the caller's existing array instead of allocating one, again converting each
        /// element with FromAbi.
        /// </summary>
        public static void CopyAbiArray(global::WinUIEditor.EditorBaseControl[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControl>.CopyAbiArray(array, box, global::ABI.WinUIEditor.EditorBaseControl.FromAbi);

        /// <summary>
        /// Each element goes through FromManaged, so every pointer in the returned block owns a
        /// detached reference; for three controls it returns length 3 and a block of three such
        /// pointers, freed with DisposeAbiArray rather than DisposeMarshalerArray.
        /// </summary>
        public static unsafe (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.EditorBaseControl[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControl>.FromManagedArray(array, (o) => global::ABI.WinUIEditor.EditorBaseControl.FromManaged(o));

        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<global::WinUIEditor.EditorBaseControl>.DisposeMarshaler(value);

        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControl>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControl>.DisposeMarshalerArray(array);

        /// <summary>
        /// Frees one pointer that FromManaged handed out.
        /// </summary>
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInspectable<global::WinUIEditor.EditorBaseControl>.DisposeAbi(abi);

        /// <summary>
        /// Uses MarshalInspectable of object rather than of the control type; each type in this
        /// namespace makes this same call, since releasing an array of pointers does not depend on
        /// the element type.
        /// </summary>
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }

    /// <summary>
    /// Gives the interop layer a way to build a managed EditorBaseControl around a native object
    /// that has already been wrapped as IInspectable.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class EditorBaseControlRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            // Passes the inspectable's existing ObjRef to the new object, so it shares that native
            // reference instead of querying for a new one.
            return new global::WinUIEditor.EditorBaseControl(inspectable.ObjRef);
        }
    }
    /// <summary>
    /// Has the same static shape as EditorBaseControl; only the projected type and the IID differ.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "CsWinRT generated projections don't need to override 'Equals' since object identity defines instance equality.")]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct EditorBaseControlAutomationPeer
    {
        /// <summary>
        /// The reference is requested for the IEditorBaseControlAutomationPeerMethods IID; null
        /// still gives null.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.EditorBaseControlAutomationPeer obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.EditorBaseControlAutomationPeer>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IEditorBaseControlAutomationPeerMethods.IID) : null;

        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.EditorBaseControlAutomationPeer obj) => global::WinRT.MarshalInspectable<global::WinUIEditor.EditorBaseControlAutomationPeer>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IEditorBaseControlAutomationPeerMethods.IID);

        public static nint GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControlAutomationPeer>.GetAbi(value) : default;

        public static global::WinUIEditor.EditorBaseControlAutomationPeer FromAbi(nint thisPtr) => global::WinUIEditor.EditorBaseControlAutomationPeer.FromAbi(thisPtr);

        /// <summary>
        /// Null gives 0; otherwise the detached pointer belongs to the receiver until DisposeAbi
        /// frees it.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.EditorBaseControlAutomationPeer obj) => obj is not null ? global::ABI.WinUIEditor.EditorBaseControlAutomationPeer.CreateMarshaler2(obj).Detach() : default;

        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControlAutomationPeer>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.EditorBaseControlAutomationPeer[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControlAutomationPeer>.CreateMarshalerArray2(array, (o) => global::ABI.WinUIEditor.EditorBaseControlAutomationPeer.CreateMarshaler2(o));

        public static (int length, global::System.IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControlAutomationPeer>.GetAbiArray(box);

        public static global::WinUIEditor.EditorBaseControlAutomationPeer[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControlAutomationPeer>.FromAbiArray(box, global::ABI.WinUIEditor.EditorBaseControlAutomationPeer.FromAbi);

        public static void CopyAbiArray(global::WinUIEditor.EditorBaseControlAutomationPeer[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControlAutomationPeer>.CopyAbiArray(array, box, global::ABI.WinUIEditor.EditorBaseControlAutomationPeer.FromAbi);

        /// <summary>
        /// Each element is converted with FromManaged, so the whole block is freed with
        /// DisposeAbiArray.
        /// </summary>
        public static unsafe (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.EditorBaseControlAutomationPeer[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControlAutomationPeer>.FromManagedArray(array, (o) => global::ABI.WinUIEditor.EditorBaseControlAutomationPeer.FromManaged(o));

        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<global::WinUIEditor.EditorBaseControlAutomationPeer>.DisposeMarshaler(value);

        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControlAutomationPeer>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.EditorBaseControlAutomationPeer>.DisposeMarshalerArray(array);

        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInspectable<global::WinUIEditor.EditorBaseControlAutomationPeer>.DisposeAbi(abi);

        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }

    /// <summary>
    /// Builds the managed automation peer around an already-wrapped native IInspectable.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class EditorBaseControlAutomationPeerRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            // Shares the inspectable's ObjRef rather than creating a second native reference.
            return new global::WinUIEditor.EditorBaseControlAutomationPeer(inspectable.ObjRef);
        }
    }
    /// <summary>
    /// Provides the same conversions for the focus-in event arguments; Do_Abi_Invoke uses FromAbi
    /// here to turn its args pointer into the managed object.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "CsWinRT generated projections don't need to override 'Equals' since object identity defines instance equality.")]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct FocusInEventArgs
    {
        /// <summary>
        /// The reference is requested for the IFocusInEventArgsMethods IID, and a null argument
        /// object gives null.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.FocusInEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.FocusInEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IFocusInEventArgsMethods.IID) : null;

        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.FocusInEventArgs obj) => global::WinRT.MarshalInspectable<global::WinUIEditor.FocusInEventArgs>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IFocusInEventArgsMethods.IID);

        public static nint GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInEventArgs>.GetAbi(value) : default;

        public static global::WinUIEditor.FocusInEventArgs FromAbi(nint thisPtr) => global::WinUIEditor.FocusInEventArgs.FromAbi(thisPtr);

        /// <summary>
        /// Null gives 0; a non-null object becomes a detached pointer that the receiver frees with
        /// DisposeAbi.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.FocusInEventArgs obj) => obj is not null ? global::ABI.WinUIEditor.FocusInEventArgs.CreateMarshaler2(obj).Detach() : default;

        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.FocusInEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInEventArgs>.CreateMarshalerArray2(array, (o) => global::ABI.WinUIEditor.FocusInEventArgs.CreateMarshaler2(o));

        public static (int length, global::System.IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInEventArgs>.GetAbiArray(box);

        public static global::WinUIEditor.FocusInEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInEventArgs>.FromAbiArray(box, global::ABI.WinUIEditor.FocusInEventArgs.FromAbi);

        public static void CopyAbiArray(global::WinUIEditor.FocusInEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInEventArgs>.CopyAbiArray(array, box, global::ABI.WinUIEditor.FocusInEventArgs.FromAbi);

        /// <summary>
        /// Every element is converted with FromManaged, so the returned block owns one reference
        /// per element.
        /// </summary>
        public static unsafe (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.FocusInEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInEventArgs>.FromManagedArray(array, (o) => global::ABI.WinUIEditor.FocusInEventArgs.FromManaged(o));

        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<global::WinUIEditor.FocusInEventArgs>.DisposeMarshaler(value);

        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInEventArgs>.DisposeMarshalerArray(array);

        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInspectable<global::WinUIEditor.FocusInEventArgs>.DisposeAbi(abi);

        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }

    /// <summary>
    /// Builds the managed FocusInEventArgs around a native object already wrapped as IInspectable.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class FocusInEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            // Reuses the inspectable's ObjRef, so no extra native reference is created.
            return new global::WinUIEditor.FocusInEventArgs(inspectable.ObjRef);
        }
    }
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "The Windows SDK has precedent of type names matching namespaces, e.g. Windows.Media.Animation namespace with Windows.UI.Xaml.Media.Animation.Storyboard type.")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "CsWinRT generated projections don't need to override 'Equals' since object identity defines instance equality.")]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Runtime.InteropServices.Guid("CEC0E2F1-38EF-517D-B264-F03FCE3103B6")]
    public static partial class FocusInHandler
    {
        /// <summary>
        /// Serves as the vtable in the ComInterfaceEntry that FocusInHandlerWinRTTypeDetails pairs
        /// with FocusInHandler.IID when a managed FocusInHandler is exposed to native code; the
        /// rest of this class converts the delegate in both directions.
        /// </summary>
        public static readonly nint AbiToProjectionVftablePtr;

        /// <summary>
        /// A null delegate gives null. A delegate has no projected class, so MarshalDelegate is
        /// used instead of MarshalInspectable, with the reference created for FocusInHandler.IID.
        /// </summary>
        public static unsafe global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.FocusInHandler managedDelegate) => managedDelegate is not null ? global::WinRT.MarshalDelegate.CreateMarshaler(managedDelegate, global::ABI.WinUIEditor.FocusInHandler.IID) : null;

        public static unsafe global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.FocusInHandler managedDelegate) => global::WinRT.MarshalDelegate.CreateMarshaler2(managedDelegate, global::ABI.WinUIEditor.FocusInHandler.IID);

        /// <summary>
        /// Unlike the struct versions above, this does no null check and passes the value straight
        /// to the helper.
        /// </summary>
        public static unsafe nint GetAbi(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInHandler>.GetAbi(value);

        /// <summary>
        /// Turns a native delegate pointer back into a managed FocusInHandler through
        /// MarshalDelegate.
        /// </summary>
        public static unsafe global::WinUIEditor.FocusInHandler FromAbi(nint nativeDelegate) => global::WinRT.MarshalDelegate.FromAbi<global::WinUIEditor.FocusInHandler>(nativeDelegate);

        /// <summary>
        /// Takes a reference to the native pointer for FocusInHandler.IID, wraps it in
        /// NativeDelegateWrapper and returns that wrapper's Invoke as the delegate. Because the
        /// delegate's target is the wrapper, the native reference stays alive as long as the
        /// managed delegate does.
        /// </summary>
        public static global::WinUIEditor.FocusInHandler CreateRcw(nint ptr) => new global::ABI.WinUIEditor.FocusInHandler.NativeDelegateWrapper(global::WinRT.ComWrappersSupport.GetObjectReferenceForInterface<global::WinRT.Interop.IUnknownVftbl>(ptr, global::ABI.WinUIEditor.FocusInHandler.IID)).Invoke;

        /// <summary>
        /// Does no null check, unlike the struct FromManaged methods; Detach leaves the receiver
        /// owning the returned reference.
        /// </summary>
        public static unsafe nint FromManaged(global::WinUIEditor.FocusInHandler managedDelegate) => global::ABI.WinUIEditor.FocusInHandler.CreateMarshaler2(managedDelegate).Detach();

        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInHandler>.DisposeMarshaler(value);

        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInHandler>.DisposeAbi(abi);

        public static unsafe global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInHandler>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.FocusInHandler[] array)
        {
            // Creates one marshaler per delegate through CreateMarshaler2, to be released with
            // DisposeMarshalerArray.
            return global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInHandler>.CreateMarshalerArray2(array, (o) => global::ABI.WinUIEditor.FocusInHandler.CreateMarshaler2(o));
        }
        public static (int length, global::System.IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInHandler>.GetAbiArray(box);

        public static unsafe global::WinUIEditor.FocusInHandler[] FromAbiArray(object box)
        {
            // Converts each native pointer in the box with FromAbi into a new array of delegates.
            return global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInHandler>.FromAbiArray(box, global::ABI.WinUIEditor.FocusInHandler.FromAbi);
        }
        public static unsafe void CopyAbiArray(global::WinUIEditor.FocusInHandler[] array, object box)
        {
            // Fills the caller's array in place, using FromAbi for each element.
            global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInHandler>.CopyAbiArray(array, box, global::ABI.WinUIEditor.FocusInHandler.FromAbi);
        }
        public static unsafe (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.FocusInHandler[] array)
        {
            // Each delegate becomes a detached pointer through FromManaged, so the block is freed
            // with DisposeAbiArray.
            return global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInHandler>.FromManagedArray(array, (o) => global::ABI.WinUIEditor.FocusInHandler.FromManaged(o));
        }
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInHandler>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusInHandler>.DisposeMarshalerArray(array);

        /// <summary>
        /// Shares the element-independent release path that the other types use.
        /// </summary>
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);

        private sealed partial class NativeDelegateWrapper : global::WinRT.IWinRTObject
        {
            /// <summary>
            /// Holds the native delegate's reference for as long as the wrapper lives and is
            /// reported as the wrapper's NativeObject.
            /// </summary>
            private readonly global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> _nativeDelegate;

            /// <summary>
            /// Created on first use. It is volatile so that a thread reading it sees a dictionary
            /// that another thread has already stored.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
            {
                // CompareExchange stores the new dictionary only while the field is still null; if
                // two threads race, the dictionary built by the slower one is dropped.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
                // Returns the field rather than the dictionary just built, so both racing threads
                // end up with the one that was stored.
                return _queryInterfaceCache;
            }
            /// <summary>
            /// Skips the allocation once the cache exists and only calls MakeQueryInterfaceCache
            /// while the field is still null.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

            /// <summary>
            /// Exposes the wrapped native delegate, the same reference that CreateRcw passed in.
            /// </summary>
            global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _nativeDelegate;

            /// <summary>
            /// Always true for this wrapper, since it exists only to hold _nativeDelegate.
            /// </summary>
            bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

            /// <summary>
            /// Created lazily and published the same way as _queryInterfaceCache.
            /// </summary>
            private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
            private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
            {
                // Stores the dictionary only if none exists yet, so a racing thread's copy is
                // discarded.
                _ = global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
                return _additionalTypeData;
            }
            /// <summary>
            /// Allocates only on the first read and returns the stored dictionary after that.
            /// </summary>
            global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();


            public NativeDelegateWrapper(global::WinRT.ObjectReference<global::WinRT.Interop.IUnknownVftbl> nativeDelegate)
            {
                // Takes the reference as given; the wrapper does not query it again or add
                // anything to it.
                _nativeDelegate = nativeDelegate;
            }
        }
        /// <summary>
        /// The stdcall attribute makes this an entry point that native code calls through a
        /// function pointer to run a managed FocusInHandler; managed code cannot call it directly.
        /// </summary>
        [global::System.Runtime.InteropServices.UnmanagedCallersOnlyAttribute(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static unsafe int Do_Abi_Invoke(nint thisPtr, nint sender, nint args)
        {
            // An exception escaping an UnmanagedCallersOnly method cannot unwind into native
            // frames and ends the process, so every failure is caught and turned into an HRESULT.
            try
            {
                // thisPtr is the native object that wraps the managed delegate, and FindObject
                // recovers that delegate from it. The sender is converted with Editor.FromAbi, not
                // EditorBaseControl, and the arguments with FocusInEventArgs.FromAbi, before the
                // handler runs.
                global::WinRT.ComWrappersSupport.FindObject<global::WinUIEditor.FocusInHandler>(thisPtr).Invoke(global::ABI.WinUIEditor.Editor.FromAbi(sender), global::ABI.WinUIEditor.FocusInEventArgs.FromAbi(args));
            }
            catch (global::System.Exception __exception__)
            {
                // Records the exception's details for the native caller before the exception is
                // reduced to an HRESULT.
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                // Maps the exception to a failure HRESULT, which is the only error signal the
                // native caller receives.
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            // Returns 0, which is S_OK, only when the handler finished without throwing.
            return 0;
        }
    }
    /// <summary>
    /// Tells ComWrappers which interface entry to expose when a managed FocusInHandler is handed to
    /// native code.
    /// </summary>
    internal sealed class FocusInHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.FocusInHandler>
    {
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface() =>
            new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry()
            {
               // Pairs the delegate's IID with AbiToProjectionVftablePtr, so a native caller
               // asking for this IID gets that vtable.
               IID = FocusInHandler.IID,
               Vtable = FocusInHandler.AbiToProjectionVftablePtr
            };
    }
    /// <summary>
    /// Has the same static shape as FocusInEventArgs, for the focus-out event arguments.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "CsWinRT generated projections don't need to override 'Equals' since object identity defines instance equality.")]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct FocusOutEventArgs
    {
        /// <summary>
        /// The reference is requested for the IFocusOutEventArgsMethods IID; null gives null.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.FocusOutEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.FocusOutEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IFocusOutEventArgsMethods.IID) : null;

        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.FocusOutEventArgs obj) => global::WinRT.MarshalInspectable<global::WinUIEditor.FocusOutEventArgs>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IFocusOutEventArgsMethods.IID);

        public static nint GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusOutEventArgs>.GetAbi(value) : default;

        public static global::WinUIEditor.FocusOutEventArgs FromAbi(nint thisPtr) => global::WinUIEditor.FocusOutEventArgs.FromAbi(thisPtr);

        /// <summary>
        /// Null gives 0; otherwise the receiver owns the detached reference until DisposeAbi frees
        /// it.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.FocusOutEventArgs obj) => obj is not null ? global::ABI.WinUIEditor.FocusOutEventArgs.CreateMarshaler2(obj).Detach() : default;

        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusOutEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.FocusOutEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusOutEventArgs>.CreateMarshalerArray2(array, (o) => global::ABI.WinUIEditor.FocusOutEventArgs.CreateMarshaler2(o));

        public static (int length, global::System.IntPtr data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusOutEventArgs>.GetAbiArray(box);

        public static global::WinUIEditor.FocusOutEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusOutEventArgs>.FromAbiArray(box, global::ABI.WinUIEditor.FocusOutEventArgs.FromAbi);

        public static void CopyAbiArray(global::WinUIEditor.FocusOutEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusOutEventArgs>.CopyAbiArray(array, box, global::ABI.WinUIEditor.FocusOutEventArgs.FromAbi);

        /// <summary>
        /// Converts each element with FromManaged, so the whole block is freed with
        /// DisposeAbiArray.
        /// </summary>
        public static unsafe (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.FocusOutEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusOutEventArgs>.FromManagedArray(array, (o) => global::ABI.WinUIEditor.FocusOutEventArgs.FromManaged(o));

        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<global::WinUIEditor.FocusOutEventArgs>.DisposeMarshaler(value);

        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusOutEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.FocusOutEventArgs>.DisposeMarshalerArray(array);

        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInspectable<global::WinUIEditor.FocusOutEventArgs>.DisposeAbi(abi);

        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }

    /// <summary>
    /// Builds the managed FocusOutEventArgs around a native object already wrapped as IInspectable.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class FocusOutEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            // Shares the inspectable's ObjRef instead of taking a new native reference.
            return new global::WinUIEditor.FocusOutEventArgs(inspectable.ObjRef);
        }
    }
}
