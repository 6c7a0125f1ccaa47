/*
 * Moves the editor's autocompletion-selection-change event-argument object between its managed
 * class and the native WinRT interface pointer. Static helpers in the struct delegate to the
 * C#/WinRT marshaling classes, creating native references under the IID of
 * IAutoCSelectionChangeEventArgsMethods, and read native pointers back through the managed class's
 * FromAbi. The attribute class builds the managed object around an inspectable that already
 * exists. References created by FromManaged or the marshaler methods are freed afterwards with the
 * matching Dispose method.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Windows.Foundation;
using Windows.UI.Xaml.Interop;
using WinRT;

#pragma warning disable 169

#pragma warning disable 8981 // The names of types and namespaces are a single lowercase word exclusively using [a-z] characters.

namespace ABI.WinUIEditor
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public unsafe struct AutoCSelectionChangeEventArgs
    {
        /// <summary>
        /// Returns null for a null object; otherwise creates a marshaler for the
        /// IAutoCSelectionChangeEventArgsMethods interface.
        /// </summary>
        public static IObjectReference CreateMarshaler(global::WinUIEditor.AutoCSelectionChangeEventArgs obj) => obj is not null ? MarshalInspectable<global::WinUIEditor.AutoCSelectionChangeEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IAutoCSelectionChangeEventArgsMethods.IID) : null;
        public static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.AutoCSelectionChangeEventArgs obj) => MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IAutoCSelectionChangeEventArgsMethods.IID);
        /// <summary>
        /// Zero is returned for a null reference.
        /// </summary>
        public static nint GetAbi(IObjectReference value) => value is not null ? MarshalInterfaceHelper<object>.GetAbi(value) : default;

        public static global::WinUIEditor.AutoCSelectionChangeEventArgs FromAbi(IntPtr thisPtr) => global::WinUIEditor.AutoCSelectionChangeEventArgs.FromAbi(thisPtr);

        /// <summary>
        /// After Detach the returned pointer no longer belongs to the marshaler value; the caller
        /// holds that reference and frees it with DisposeAbi. Null maps to zero.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.AutoCSelectionChangeEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;
        /// <summary>
        /// Every element is marshaled with CreateMarshaler2, the same path as a single object.
        /// </summary>
        public static MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.AutoCSelectionChangeEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeEventArgs>.GetAbiArray(box);

        /// <summary>
        /// Managed elements are produced one at a time by FromAbi.
        /// </summary>
        public static global::WinUIEditor.AutoCSelectionChangeEventArgs[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeEventArgs>.FromAbiArray(box, FromAbi);

        public static void CopyAbiArray(global::WinUIEditor.AutoCSelectionChangeEventArgs[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeEventArgs>.CopyAbiArray(array, box, FromAbi);

        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.AutoCSelectionChangeEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeEventArgs>.FromManagedArray(array, (o) => FromManaged(o));

        public static void DisposeMarshaler(IObjectReference value) => MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeEventArgs>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.AutoCSelectionChangeEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(IntPtr abi) => MarshalInspectable<object>.DisposeAbi(abi);
        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class AutoCSelectionChangeEventArgsRcwFactoryAttribute : WinRTImplementationTypeRcwFactoryAttribute
    {
        public override unsafe object CreateInstance(IInspectable inspectable)
        {
            // Reuses the inspectable's object reference for the new managed instance rather than
            // creating another native reference.
            return new global::WinUIEditor.AutoCSelectionChangeEventArgs(inspectable.ObjRef);
        }
    }

}
