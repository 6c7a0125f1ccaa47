/*
 * Wraps a native WinRT object that implements the XAML metadata provider interface, letting XAML
 * look up type information by Type or by full name and list namespace definitions. It can be built
 * in two ways: the public constructor activates a new native instance through the activation
 * factory for the class name, while the internal constructor wraps an existing object reference.
 * Either way _inner holds the metadata-provider interface, and all three lookup methods forward to
 * it. The activation factory is kept in a static field and fetched again when it does not belong
 * to the current context.
 */
namespace WinUIEditor
{
#pragma warning disable CA1060 // Move pinvokes to native methods class
    [global::WinRT.WindowsRuntimeTypeAttribute("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperTypeAttribute(typeof(global::ABI.WinUIEditor.XamlMetaDataProvider))]
    [global::ABI.WinUIEditor.XamlMetaDataProviderRcwFactory]
    [global::WinRT.ProjectedRuntimeClassAttribute(typeof(global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider))]
    public sealed class XamlMetaDataProvider : global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider, global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<XamlMetaDataProvider>
    {
        /// <summary>
        /// Holds the metadata-provider interface for both construction paths; every lookup method
        /// and the equality members read through it.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;

        public XamlMetaDataProvider()
        {
            // Activates a new native instance from the cached factory and asks for the
            // metadata-provider interface in the same call, so _inner is ready before the next two
            // steps use it.
            _inner = global::ABI.WinRT.Interop.IActivationFactoryMethods.ActivateInstanceUnsafe(_objRef_global__WinUIEditor_XamlMetaDataProvider, global::ABI.Microsoft.UI.Xaml.Markup.IXamlMetadataProviderMethods.IID);
            // ThisPtr reads _inner, so this registration must follow the activation line; it
            // associates the native pointer with this managed instance.
            global::WinRT.ComWrappersSupport.RegisterObjectForInterface(this, ThisPtr);
            global::WinRT.ComWrappersHelper.Init(_inner, false);
        }
        /// <summary>
        /// Static cache of the activation factory shared by all instances; volatile so a factory
        /// stored by one thread is visible to the rest.
        /// </summary>
        private static volatile global::WinRT.IObjectReference ___objRef_global__WinUIEditor_XamlMetaDataProvider;

        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;
        private global::System.IntPtr ThisPtr
        {
            get
            {
                return _inner != null ? _inner.ThisPtr : ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
            }
        }
        private global::WinRT.IObjectReference _objRef_global__Microsoft_UI_Xaml_Markup_IXamlMetadataProvider => _inner;

        private static global::WinRT.IObjectReference _objRef_global__WinUIEditor_XamlMetaDataProvider
        {
            get
            {
                var objRef = ___objRef_global__WinUIEditor_XamlMetaDataProvider;
                // The cached factory is reused only while it belongs to the current context; on
                // first use, or from another context, the factory for the class name is fetched
                // again and stored. If two threads both fetch it, the later store replaces the
                // earlier.
                return (objRef is not null && objRef.IsInCurrentContext) ? objRef : (___objRef_global__WinUIEditor_XamlMetaDataProvider = global::WinRT.ActivationFactory.Get("WinUIEditor.XamlMetaDataProvider"));
            }
        }

        /// <summary>Creates a <see cref="global::WinUIEditor.XamlMetaDataProvider"/> from a pointer.</summary>
        public static global::WinUIEditor.XamlMetaDataProvider FromAbi(global::System.IntPtr thisPtr)
        {
            // A zero pointer yields null; otherwise the WinRT marshaler supplies the wrapper that
            // is cast here.
            if (thisPtr == global::System.IntPtr.Zero) return null;
            return (global::WinUIEditor.XamlMetaDataProvider)global::WinRT.MarshalInspectable<global::WinUIEditor.XamlMetaDataProvider>.FromAbi(thisPtr);
        }

        internal XamlMetaDataProvider(global::WinRT.IObjectReference objRef)
        {
            // Wraps an existing native object rather than activating a new one, querying it for
            // the metadata-provider interface.
            _inner = objRef.As(global::ABI.Microsoft.UI.Xaml.Markup.IXamlMetadataProviderMethods.IID);
        }

        public static bool operator ==(global::WinUIEditor.XamlMetaDataProvider x, global::WinUIEditor.XamlMetaDataProvider y)
        {
            // Null is treated as a zero pointer, so two nulls are equal and a wrapper never equals
            // null; two wrapper instances over the same interface pointer are equal.
            return (x is not null ? x.ThisPtr : global::System.IntPtr.Zero) == (y is not null ? y.ThisPtr : global::System.IntPtr.Zero);
        }

        public static bool operator !=(global::WinUIEditor.XamlMetaDataProvider x, global::WinUIEditor.XamlMetaDataProvider y)
        {
            return !(x == y);
        }

        /// <inheritdoc cref="global::System.IEquatable{T}.Equals(T)" />
        public bool Equals(global::WinUIEditor.XamlMetaDataProvider other)
        {
            return this == other;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is global::WinUIEditor.XamlMetaDataProvider that && this == that;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashes the same pointer that == compares, keeping hashing consistent with equality.
            return ThisPtr.GetHashCode();
        }
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // Publishes a dictionary only if the field is still null; when threads race, every
            // caller returns the one dictionary left in the field.
            _ = global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new(), null);
            return _queryInterfaceCache;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache => _queryInterfaceCache ?? MakeQueryInterfaceCache();

        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            _ = global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new(), null);
            return _additionalTypeData;
        }
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData => _additionalTypeData ?? MakeAdditionalTypeData();
        public global::Microsoft.UI.Xaml.Markup.IXamlType GetXamlType(global::System.Type type)
        {
            // Looks up XAML type information for a managed Type by forwarding it to the native
            // provider.
            return global::ABI.Microsoft.UI.Xaml.Markup.IXamlMetadataProviderMethods.GetXamlType(_objRef_global__Microsoft_UI_Xaml_Markup_IXamlMetadataProvider, type);
        }

        public global::Microsoft.UI.Xaml.Markup.IXamlType GetXamlType(string fullName)
        {
            // Same lookup keyed by a full type name string instead of a Type.
            return global::ABI.Microsoft.UI.Xaml.Markup.IXamlMetadataProviderMethods.GetXamlType(_objRef_global__Microsoft_UI_Xaml_Markup_IXamlMetadataProvider, fullName);
        }

        public global::Microsoft.UI.Xaml.Markup.XmlnsDefinition[] GetXmlnsDefinitions()
        {
            // The namespace definitions are returned as an array obtained from the native provider
            // on each call.
            return global::ABI.Microsoft.UI.Xaml.Markup.IXamlMetadataProviderMethods.GetXmlnsDefinitions(_objRef_global__Microsoft_UI_Xaml_Markup_IXamlMetadataProvider);
        }

        private bool IsOverridableInterface(global::System.Guid iid)
        {
            return false;
        }
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out global::System.IntPtr ppv)
        {
            ppv = global::System.IntPtr.Zero;
            // IInspectable goes back NotHandled for the runtime's default handling;
            // IsOverridableInterface is false for every IID, so no other interface exits early.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }

            // A non-negative HRESULT from TryAs means the native object supplied the interface,
            // and ppv carries its pointer to the caller.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
#pragma warning restore CA1060 // Move pinvokes to native methods class
}
