/*
 * Marshals UserListSelectionEventArgs objects between managed instances and native ABI pointers,
 * singly and in arrays. Outgoing objects go through CreateMarshaler2 for the
 * IUserListSelectionEventArgsMethods interface ID, with FromManaged detaching a pointer the caller
 * owns. Incoming pointers return through the projected class's FromAbi. The array methods apply
 * these per element through MarshalInterfaceHelper. UserListSelectionEventArgsRcwFactoryAttribute
 * creates the managed instance from an inspectable object's reference.
 */
#pragma warning disable
#nullable enable
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public unsafe struct UserListSelectionEventArgs
    {
        /// <summary>
        /// A null object yields a null reference; otherwise the object is marshaled for the
        /// IUserListSelectionEventArgsMethods interface ID.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.UserListSelectionEventArgs obj) => obj is not null ? global::WinRT.MarshalInspectable<global::WinUIEditor.UserListSelectionEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IUserListSelectionEventArgsMethods.IID, true) : null;
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.UserListSelectionEventArgs obj) => global::WinRT.MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IUserListSelectionEventArgsMethods.IID, true);
        /// <summary>
        /// A null reference gives a zero pointer rather than being passed to the helper.
        /// </summary>
        public static nint GetAbi(global::WinRT.IObjectReference value) => value is not null ?  global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : default;
        /// <summary>
        /// Forwards to the projected class, which owns the conversion from pointer to managed
        /// object.
        /// </summary>
        public static global::WinUIEditor.UserListSelectionEventArgs FromAbi(nint thisPtr) => global::WinUIEditor.UserListSelectionEventArgs.FromAbi(thisPtr);
        /// <summary>
        /// Null maps to a zero pointer. Otherwise Detach transfers the reference to the caller, to
        /// be released through DisposeAbi.
        /// </summary>
        public static nint FromManaged(global::WinUIEditor.UserListSelectionEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;
        /// <summary>
        /// Marshals each element through CreateMarshaler2; DisposeMarshalerArray frees the result.
        /// </summary>
        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.UserListSelectionEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionEventArgs>.GetAbiArray(box);
        public static global::WinUIEditor.UserListSelectionEventArgs[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionEventArgs>.FromAbiArray(box, FromAbi);
        public static void CopyAbiArray(global::WinUIEditor.UserListSelectionEventArgs[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionEventArgs>.CopyAbiArray(array, box, FromAbi);
        public static (int length, nint data) FromManagedArray(global::WinUIEditor.UserListSelectionEventArgs[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionEventArgs>.FromManagedArray(array, (o) => FromManaged(o));
        /// <summary>
        /// Uses the untyped inspectable helper, the same one whose CreateMarshaler2 built the
        /// reference.
        /// </summary>
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionEventArgs>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.UserListSelectionEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(nint abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);
        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class UserListSelectionEventArgsRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            // Wraps the inspectable's object reference in a new managed
            // UserListSelectionEventArgs.
            return new global::WinUIEditor.UserListSelectionEventArgs(inspectable.ObjRef);
        }
    }
}
