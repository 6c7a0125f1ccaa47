namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.Runtime.InteropServices;
    using global::WinRT;
    using global::WinRT.Interop;

    /// <summary>
    /// ABI helpers for DwellStartEventArgs; conversions use the IDwellStartEventArgs interface ID,
    /// and null maps to a zero pointer.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct DwellStartEventArgs
    {
        /// <summary>
        /// Creates a marshaler for the specified object.
        /// </summary>
        /// <param name="obj">The object to create the marshaler for.</param>
        /// <returns>A marshaler for the specified object.</returns>
        public static IObjectReference CreateMarshaler(global::WinUIEditor.DwellStartEventArgs obj) => obj is null ? null : MarshalInspectable<global::WinUIEditor.DwellStartEventArgs>.CreateMarshaler<IUnknownVftbl>(obj, ABI.WinUIEditor.IDwellStartEventArgsMethods.IID);

        /// <summary>
        /// Creates a marshaler for the specified object.
        /// </summary>
        /// <param name="obj">The object to create the marshaler for.</param>
        /// <returns>A marshaler for the specified object.</returns>
        public static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.DwellStartEventArgs obj) => MarshalInspectable<object>.CreateMarshaler2(obj, ABI.WinUIEditor.IDwellStartEventArgsMethods.IID);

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
        public static global::WinUIEditor.DwellStartEventArgs FromAbi(IntPtr thisPtr) => global::WinUIEditor.DwellStartEventArgs.FromAbi(thisPtr);

        /// <summary>
        /// Converts the projected object to its corresponding ABI.
        /// </summary>
        /// <param name="obj">The object to convert.</param>
        /// <returns>An ABI representation of the object.</returns>
        public static global::System.IntPtr FromManaged(global::WinUIEditor.DwellStartEventArgs obj) => obj is null ? default : CreateMarshaler2(obj).Detach();

        /// <summary>
        /// Elements are marshaled with CreateMarshaler2; release them afterwards with
        /// DisposeMarshalerArray.
        /// </summary>
        public static MarshalInterfaceHelper<global::WinUIEditor.DwellStartEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.DwellStartEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        /// <summary>
        /// Reads the length and native pointer from a boxed ABI array.
        /// </summary>
        public static (int length, global::System.IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartEventArgs>.GetAbiArray(box);
        /// <summary>
        /// Each entry is projected through FromAbi.
        /// </summary>
        public static global::WinUIEditor.DwellStartEventArgs[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartEventArgs>.FromAbiArray(box, FromAbi);
        /// <summary>
        /// Writes into the caller's existing array.
        /// </summary>
        public static void CopyAbiArray(global::WinUIEditor.DwellStartEventArgs[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Elements are detached, so the native side owns them until DisposeAbiArray is called.
        /// </summary>
        public static (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.DwellStartEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartEventArgs>.FromManagedArray(array, (o) => FromManaged(o));

        /// <summary>
        /// Disposes the marshaler.
        /// </summary>
        /// <param name="value">The marshaler to dispose.</param>
        public static void DisposeMarshaler(IObjectReference value) => MarshalInspectable<object>.DisposeMarshaler(value);

        /// <summary>
        /// Releases the per-element marshalers from CreateMarshalerArray.
        /// </summary>
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.DwellStartEventArgs>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.DwellStartEventArgs>.DisposeMarshalerArray(array);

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
    /// Builds a DwellStartEventArgs projection from a native inspectable object.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed unsafe class DwellStartEventArgsRcwFactoryAttribute : WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Reuses the incoming object reference rather than creating a new native object.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.DwellStartEventArgs(inspectable.ObjRef);
    }
}
