namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.Runtime.InteropServices;
    using global::WinRT;
    using global::WinRT.Interop;

    /// <summary>
    /// ABI helpers for Editor; conversions use the IEditor interface ID, and null maps to a zero
    /// pointer.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct Editor
    {
        /// <summary>
        /// Creates a marshaler for the specified object.
        /// </summary>
        /// <param name="obj">The object to create the marshaler for.</param>
        /// <returns>A marshaler for the specified object.</returns>
        public static IObjectReference CreateMarshaler(global::WinUIEditor.Editor obj) => obj is null ? null : MarshalInspectable<global::WinUIEditor.Editor>.CreateMarshaler<IUnknownVftbl>(obj, ABI.WinUIEditor.IEditorMethods.IID);

        /// <summary>
        /// Creates a marshaler for the specified object.
        /// </summary>
        /// <param name="obj">The object to create the marshaler for.</param>
        /// <returns>A marshaler for the specified object.</returns>
        public static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.Editor obj) => MarshalInspectable<object>.CreateMarshaler2(obj, ABI.WinUIEditor.IEditorMethods.IID);

        /// <summary>
        /// Gets the ABI representation of the object.
        /// </summary>
        /// <param name="value">The object to get the ABI for.</param>
        /// <returns>A pointer to the ABI representation.</returns>
        public static global::System.IntPtr GetAbi(IObjectReference value) => value is null ? default : MarshalInterfaceHelper<object>.GetAbi(value);

        /// <summary>
        /// Converts the ABI to its corresponding projected object.
        /// </summary>
        /// <param name="thisPtr">The ABI to convert.</param>
        /// <returns>The projected object.</returns>
        public static global::WinUIEditor.Editor FromAbi(IntPtr thisPtr) => global::WinUIEditor.Editor.FromAbi(thisPtr);

        /// <summary>
        /// Converts the projected object to its corresponding ABI.
        /// </summary>
        /// <param name="obj">The object to convert.</param>
        /// <returns>An ABI representation of the object.</returns>
        public static global::System.IntPtr FromManaged(global::WinUIEditor.Editor obj) => obj is null ? default : CreateMarshaler2(obj).Detach();

        /// <summary>
        /// Elements are marshaled with CreateMarshaler2; release them with DisposeMarshalerArray.
        /// </summary>
        public static MarshalInterfaceHelper<global::WinUIEditor.Editor>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.Editor[] array) => MarshalInterfaceHelper<global::WinUIEditor.Editor>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        /// <summary>
        /// Reads the length and native pointer from a boxed array.
        /// </summary>
        public static (int length, global::System.IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.Editor>.GetAbiArray(box);
        /// <summary>
        /// Each element is projected through FromAbi.
        /// </summary>
        public static global::WinUIEditor.Editor[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.Editor>.FromAbiArray(box, FromAbi);
        /// <summary>
        /// Writes into the caller's existing array.
        /// </summary>
        public static void CopyAbiArray(global::WinUIEditor.Editor[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.Editor>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Elements are detached, so the receiver owns the references until DisposeAbiArray.
        /// </summary>
        public static (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.Editor[] array) => MarshalInterfaceHelper<global::WinUIEditor.Editor>.FromManagedArray(array, (o) => FromManaged(o));

        /// <summary>
        /// Disposes the marshaler.
        /// </summary>
        /// <param name="value">The marshaler to dispose.</param>
        public static void DisposeMarshaler(IObjectReference value) => MarshalInspectable<object>.DisposeMarshaler(value);

        /// <summary>
        /// Releases the marshalers created by CreateMarshalerArray.
        /// </summary>
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.Editor>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.Editor>.DisposeMarshalerArray(array);

        /// <summary>
        /// Disposes the ABI.
        /// </summary>
        /// <param name="abi">A pointer to the ABI value.</param>
        public static void DisposeAbi(global::System.IntPtr abi) => MarshalInspectable<object>.DisposeAbi(abi);
        /// <summary>
        /// Frees an array produced by FromManagedArray.
        /// </summary>
        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);
    }

    /// <summary>
    /// Builds an Editor projection from a native inspectable object.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed unsafe class EditorRcwFactoryAttribute : WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Wraps the existing reference without creating a new native object.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.Editor(inspectable.ObjRef);
    }
}
