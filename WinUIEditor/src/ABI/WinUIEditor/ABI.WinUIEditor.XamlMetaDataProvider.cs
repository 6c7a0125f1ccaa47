/*
 * Converts the projected XamlMetaDataProvider class to and from native pointers. Native code
 * always sees the class through its IXamlMetadataProvider interface. The single-object converters
 * handle null themselves, the array helpers reuse them per element, and
 * XamlMetaDataProviderRcwFactoryAttribute builds the projected class around an incoming native
 * object.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using WinRT;
using static WinRT.ExceptionHelpers;

#pragma warning disable 
#nullable enable
namespace ABI.WinUIEditor
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public struct XamlMetaDataProvider
    {

        /// <summary>
        /// The object is cast to IXamlMetadataProvider and marshaled as that interface, so native
        /// code receives that interface rather than a class-specific one. Null gives a null
        /// reference.
        /// </summary>
        public static global::WinRT.IObjectReference CreateMarshaler(global::WinUIEditor.XamlMetaDataProvider obj) => obj is not null ? global::WinRT.MarshalInterface<global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider>.CreateMarshaler((global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider)obj) : null;
        /// <summary>
        /// Names the IXamlMetadataProvider IID explicitly, which matches the interface that
        /// CreateMarshaler exposes.
        /// </summary>
        public static global::WinRT.ObjectReferenceValue CreateMarshaler2(global::WinUIEditor.XamlMetaDataProvider obj) => global::WinRT.MarshalInterface<global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider>.CreateMarshaler2((global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider)obj, global::ABI.Microsoft.UI.Xaml.Markup.IXamlMetadataProviderMethods.IID);

        /// <summary>
        /// A null reference maps to a zero pointer without reaching the helper.
        /// </summary>
        public static IntPtr GetAbi(global::WinRT.IObjectReference value) => value is not null ? global::WinRT.MarshalInterfaceHelper<object>.GetAbi(value) : default(nint);

        /// <summary>
        /// Forwards to the projected class's own FromAbi, which builds the managed object from the
        /// pointer.
        /// </summary>
        public static global::WinUIEditor.XamlMetaDataProvider FromAbi(IntPtr thisPtr) => global::WinUIEditor.XamlMetaDataProvider.FromAbi(thisPtr);

        /// <summary>
        /// Null maps to a zero pointer. Otherwise the marshaled reference is detached, so ownership
        /// passes to the caller, who frees it with DisposeAbi.
        /// </summary>
        public static IntPtr FromManaged(global::WinUIEditor.XamlMetaDataProvider obj) => obj is not null ? CreateMarshaler2(obj).Detach() : default(nint);

        public static global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.XamlMetaDataProvider>.MarshalerArray CreateMarshalerArray(global::WinUIEditor.XamlMetaDataProvider[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.XamlMetaDataProvider>.CreateMarshalerArray2(array, (o) => CreateMarshaler2(o));
        public static (int length, nint data) GetAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.XamlMetaDataProvider>.GetAbiArray(box);
        /// <summary>
        /// Each native element is converted with FromAbi.
        /// </summary>
        public static global::WinUIEditor.XamlMetaDataProvider[] FromAbiArray(object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.XamlMetaDataProvider>.FromAbiArray(box, FromAbi);


        public static void CopyAbiArray(global::WinUIEditor.XamlMetaDataProvider[] array, object box) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.XamlMetaDataProvider>.CopyAbiArray(array, box, FromAbi);

        public static (int length, nint data) FromManagedArray(global::WinUIEditor.XamlMetaDataProvider[] array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.XamlMetaDataProvider>.FromManagedArray(array, (o) => FromManaged(o));


        /// <summary>
        /// Creation uses interface-specific helpers, but disposal goes through the general
        /// MarshalInspectable&lt;object&gt; helpers.
        /// </summary>
        public static void DisposeMarshaler(global::WinRT.IObjectReference value) => global::WinRT.MarshalInspectable<object>.DisposeMarshaler(value);

        public static void DisposeMarshalerArray(global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.XamlMetaDataProvider>.MarshalerArray array) => global::WinRT.MarshalInterfaceHelper<global::WinUIEditor.XamlMetaDataProvider>.DisposeMarshalerArray(array);

        public static void DisposeAbi(IntPtr abi) => global::WinRT.MarshalInspectable<object>.DisposeAbi(abi);

        public static void DisposeAbiArray(object box) => global::WinRT.MarshalInspectable<object>.DisposeAbiArray(box);
    }

    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class XamlMetaDataProviderRcwFactoryAttribute : global::WinRT.WinRTImplementationTypeRcwFactoryAttribute
    {
        /// <summary>
        /// Runs for an incoming inspectable object and constructs the projected class directly over
        /// its object reference.
        /// </summary>
        public override object CreateInstance(global::WinRT.IInspectable inspectable)
        {
            return new global::WinUIEditor.XamlMetaDataProvider(inspectable.ObjRef);
        }
    }
}
