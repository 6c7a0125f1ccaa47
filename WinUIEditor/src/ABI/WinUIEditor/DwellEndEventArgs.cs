namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.Runtime.InteropServices;
    using global::WinRT;
    using global::WinRT.Interop;

    /// <summary>
    /// ABI helpers for DwellEndEventArgs; every conversion goes through the IDwellEndEventArgs
    /// interface ID, and a null object maps to a zero pointer.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct DwellEndEventArgs
    {
        /// <summary>
        /// Creates a marshaler for the specified object.
        /// </summary>
        /// <param name="obj">The object to create the marshaler for.</param>
        /// <returns>A marshaler for the specified object.</returns>
        public static IObjectReference CreateMarshaler(global::WinUIEditor.DwellEndEventArgs obj) => obj is null ? null : MarshalInspectable<global::WinUIEditor.DwellEndEventArgs>.CreateMarshaler<IUnknownVftbl>(obj, ABI.WinUIEditor.IDwellEndEventArgsMethods.IID);

        /// <summary>
        /// Creates a marshaler for the specified object.
        /// </summary>
        /// <param name="obj">The object to create the marshaler for.</param>
        /// <returns>A marshaler for the specified object.</returns>
        public static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.DwellEndEventArgs obj) => MarshalInspectable<object>.CreateMarshaler2(obj, ABI.WinUIEditor.IDwellEndEventArgsMethods.IID);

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
        public static global::WinUIEditor.DwellEndEventArgs FromAbi(IntPtr thisPtr) => global::WinUIEditor.DwellEndEventArgs.FromAbi(thisPtr);

        /// <summary>
        /// Converts the projected object to its corresponding ABI.
        /// </summary>
        /// <param name="obj">The object to convert.</param>
        /// <returns>An ABI representation of the object.</returns>
        public static global::System.IntPtr FromManaged(global::WinUIEditor.DwellEndEventArgs obj) => obj is null ? default : CreateMarshaler2(obj).Detach();

        /// <summary>
        /// Each element is marshaled with CreateMarshaler2; dispose the result with
        /// DisposeMarshalerArray once the native call returns.
        /// </summary>
        public static MarshalInterfaceHelper<global::WinUIEditor.DwellEndEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.DwellEndEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        /// <summary>
        /// Reads the length and native data pointer out of a boxed ABI array produced by the
        /// marshaler.
        /// </summary>
        public static (int length, global::System.IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndEventArgs>.GetAbiArray(box);
        /// <summary>
        /// Rebuilds managed objects element by element through FromAbi, so each entry is a
        /// projection of the native object.
        /// </summary>
        public static global::WinUIEditor.DwellEndEventArgs[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndEventArgs>.FromAbiArray(box, FromAbi);
        /// <summary>
        /// Writes the converted elements into the caller's existing array instead of allocating a
        /// new one.
        /// </summary>
        public static void CopyAbiArray(global::WinUIEditor.DwellEndEventArgs[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndEventArgs>.CopyAbiArray(array, box, FromAbi);
        /// <summary>
        /// Each element is detached through FromManaged, so the native side owns the references and
        /// must release them with DisposeAbiArray.
        /// </summary>
        public static (int length, global::System.IntPtr data) FromManagedArray(global::WinUIEditor.DwellEndEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndEventArgs>.FromManagedArray(array, (o) => FromManaged(o));

        /// <summary>
        /// Disposes the marshaler.
        /// </summary>
        /// <param name="value">The marshaler to dispose.</param>
        public static void DisposeMarshaler(IObjectReference value) => MarshalInspectable<object>.DisposeMarshaler(value);

        /// <summary>
        /// Releases the per-element marshalers created by CreateMarshalerArray.
        /// </summary>
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.DwellEndEventArgs>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.DwellEndEventArgs>.DisposeMarshalerArray(array);

        /// <summary>
        /// Disposes the ABI.
        /// </summary>
        /// <param name="abi">A pointer to the ABI value.</param>
        public static void DisposeAbi(global::System.IntPtr abi) => MarshalInspectable<object>.DisposeAbi(abi);
        /// <summary>
        /// Frees the references and storage behind an array returned by FromManagedArray.
        /// </summary>
        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);
    }

    /// <summary>
    /// Lets the runtime build a DwellEndEventArgs projection directly from a native inspectable
    /// object.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed unsafe class DwellEndEventArgsRcwFactoryAttribute : WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Wraps the existing object reference, so no new native object is created.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable) => new global::WinUIEditor.DwellEndEventArgs(inspectable.ObjRef);
    }
}
