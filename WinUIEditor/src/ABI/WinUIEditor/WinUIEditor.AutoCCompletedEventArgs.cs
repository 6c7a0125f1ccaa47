/*
 * Converts the editor's autocompletion-completed event-argument object between its managed class
 * and the native WinRT interface pointer that crosses the ABI. The struct's static methods wrap
 * the C#/WinRT marshaling helpers, using the IID of IAutoCCompletedEventArgsMethods whenever a
 * native reference is made. The attribute class does the reverse step and turns an existing
 * inspectable into the managed class. A pointer or marshaler handed out by FromManaged or
 * CreateMarshaler is released later through the matching Dispose method.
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
    public unsafe struct AutoCCompletedEventArgs
    {
        /// <summary>
        /// A null argument yields a null reference instead of a marshaler; otherwise the object is
        /// marshaled as the IAutoCCompletedEventArgsMethods interface.
        /// </summary>
        public static IObjectReference CreateMarshaler(global::WinUIEditor.AutoCCompletedEventArgs obj) => obj is not null ? MarshalInspectable<global::WinUIEditor.AutoCCompletedEventArgs>.CreateMarshaler<global::WinRT.Interop.IUnknownVftbl>(obj, global::ABI.WinUIEditor.IAutoCCompletedEventArgsMethods.IID) : null;
        public static ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.AutoCCompletedEventArgs obj) => MarshalInspectable<object>.CreateMarshaler2(obj, global::ABI.WinUIEditor.IAutoCCompletedEventArgsMethods.IID);
        /// <summary>
        /// A null reference maps to a zero pointer rather than reaching the helper.
        /// </summary>
        public static nint GetAbi(IObjectReference value) => value is not null ? MarshalInterfaceHelper<object>.GetAbi(value) : default;

        public static global::WinUIEditor.AutoCCompletedEventArgs FromAbi(IntPtr thisPtr) => global::WinUIEditor.AutoCCompletedEventArgs.FromAbi(thisPtr);

        /// <summary>
        /// Detach takes the raw pointer out of the marshaler value, so the reference it carries
        /// belongs to the caller and is released with DisposeAbi; a null object gives zero.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.AutoCCompletedEventArgs obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default;
        /// <summary>
        /// Each array element is marshaled through CreateMarshaler2, so elements share its IID and
        /// behaviour.
        /// </summary>
        public static MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedEventArgs>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.AutoCCompletedEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedEventArgs>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, IntPtr data) GetAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedEventArgs>.GetAbiArray(box);

        /// <summary>
        /// Elements are rebuilt one by one with FromAbi above.
        /// </summary>
        public static global::WinUIEditor.AutoCCompletedEventArgs[] FromAbiArray(object box) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedEventArgs>.FromAbiArray(box, FromAbi);

        public static void CopyAbiArray(global::WinUIEditor.AutoCCompletedEventArgs[] array, object box) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedEventArgs>.CopyAbiArray(array, box, FromAbi);

        public static (int length, IntPtr data) FromManagedArray(global::WinUIEditor.AutoCCompletedEventArgs[] array) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedEventArgs>.FromManagedArray(array, (o) => FromManaged(o));

        public static void DisposeMarshaler(IObjectReference value) => MarshalInspectable<object>.DisposeMarshaler(value);
        public static void DisposeMarshalerArray(MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedEventArgs>.MarshalerArray array) => MarshalInterfaceHelper<global::WinUIEditor.AutoCCompletedEventArgs>.DisposeMarshalerArray(array);
        public static void DisposeAbi(IntPtr abi) => MarshalInspectable<object>.DisposeAbi(abi);
        public static void DisposeAbiArray(object box) => MarshalInspectable<object>.DisposeAbiArray(box);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class AutoCCompletedEventArgsRcwFactoryAttribute : WinRTImplementationTypeRcwFactoryAttribute
    {
        public override unsafe object CreateInstance(IInspectable inspectable)
        {
            // Wraps the inspectable's existing object reference in a new managed event-argument
            // instance instead of marshaling it again.
            return new global::WinUIEditor.AutoCCompletedEventArgs(inspectable.ObjRef);
        }
    }

}
