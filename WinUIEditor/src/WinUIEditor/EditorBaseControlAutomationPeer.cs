/*
 * Wraps a native automation peer for EditorBaseControl so UI Automation clients can read and edit
 * the editor's text through the text, text-edit and value provider interfaces. The public
 * constructor has a native factory build the peer around its owning control, takes a managed
 * reference to the peer's interface, releases the raw pointer and registers this wrapper; FromAbi
 * and the internal constructor wrap native peers that already exist. Each provider member forwards
 * a single call through a reference to the matching provider interface, queried from the native
 * peer on first use and cached afterwards. Equality, hashing and QueryInterface work on the native
 * pointer.
 */
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Microsoft.UI.Xaml;
using WinRT;
using static WinRT.Interop.IID;

namespace WinUIEditor
{
    [WindowsRuntimeType("WinUIEditor")]
    [WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.EditorBaseControlAutomationPeer))]
    [ABI.WinUIEditor.EditorBaseControlAutomationPeerRcwFactory]
    [ProjectedRuntimeClass(typeof(global::WinUIEditor.IEditorBaseControlAutomationPeer))]
    public sealed partial class EditorBaseControlAutomationPeer : global::Microsoft.UI.Xaml.Automation.Peers.FrameworkElementAutomationPeer, global::Microsoft.UI.Xaml.Automation.Provider.ITextEditProvider, global::Microsoft.UI.Xaml.Automation.Provider.ITextProvider, global::Microsoft.UI.Xaml.Automation.Provider.ITextProvider2, global::Microsoft.UI.Xaml.Automation.Provider.IValueProvider, global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<global::WinUIEditor.EditorBaseControlAutomationPeer>
    {
        /// <summary>
        /// Native reference cast to the peer's own interface, set once by a constructor;
        /// NativeObject and ThisPtr read it.
        /// </summary>
        private readonly WinRT.IObjectReference _inner;
        /// <summary>
        /// Holds the ITextEditProvider reference once queried; volatile so a thread that reads it
        /// as non-null gets the fully published reference.
        /// </summary>
        private volatile WinRT.IObjectReference ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextEditProvider;
        /// <summary>
        /// Queries ITextEditProvider from the native peer and stores it only if the field is still
        /// null; when two threads race, the first store wins and both return that stored reference.
        /// </summary>
        private WinRT.IObjectReference Make___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextEditProvider()
        {
            _ = System.Threading.Interlocked.CompareExchange(ref ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextEditProvider, ((WinRT.IWinRTObject)this).NativeObject.As<global::WinRT.Interop.IUnknownVftbl>(global::ABI.Microsoft.UI.Xaml.Automation.Provider.ITextEditProviderMethods.IID), null);
            return ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextEditProvider;
        }
        /// <summary>
        /// Returns the cached reference and queries only on the first call; GetActiveComposition
        /// and GetConversionTarget use it.
        /// </summary>
        private WinRT.IObjectReference _objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextEditProvider => ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextEditProvider ?? Make___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextEditProvider();
        /// <summary>
        /// Same lazy, first-store-wins pattern for ITextProvider, used by GetSelection,
        /// GetVisibleRanges, RangeFromChild, RangeFromPoint, DocumentRange and
        /// SupportedTextSelection.
        /// </summary>
        private volatile WinRT.IObjectReference ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider;
        private WinRT.IObjectReference Make___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider()
        {
            _ = System.Threading.Interlocked.CompareExchange(ref ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider, ((WinRT.IWinRTObject)this).NativeObject.As<global::WinRT.Interop.IUnknownVftbl>(global::ABI.Microsoft.UI.Xaml.Automation.Provider.ITextProviderMethods.IID), null);
            return ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider;
        }
        private WinRT.IObjectReference _objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider => ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider ?? Make___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider();
        /// <summary>
        /// Same lazy pattern for ITextProvider2, used by RangeFromAnnotation and GetCaretRange.
        /// </summary>
        private volatile WinRT.IObjectReference ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider2;
        private WinRT.IObjectReference Make___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider2()
        {
            _ = System.Threading.Interlocked.CompareExchange(ref ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider2, ((WinRT.IWinRTObject)this).NativeObject.As<global::WinRT.Interop.IUnknownVftbl>(global::ABI.Microsoft.UI.Xaml.Automation.Provider.ITextProvider2Methods.IID), null);
            return ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider2;
        }
        private WinRT.IObjectReference _objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider2 => ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider2 ?? Make___objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider2();
        /// <summary>
        /// Same lazy pattern for IValueProvider, used by SetValue, IsReadOnly and Value.
        /// </summary>
        private volatile WinRT.IObjectReference ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_IValueProvider;
        private WinRT.IObjectReference Make___objRef_global__Microsoft_UI_Xaml_Automation_Provider_IValueProvider()
        {
            _ = System.Threading.Interlocked.CompareExchange(ref ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_IValueProvider, ((WinRT.IWinRTObject)this).NativeObject.As<global::WinRT.Interop.IUnknownVftbl>(global::ABI.Microsoft.UI.Xaml.Automation.Provider.IValueProviderMethods.IID), null);
            return ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_IValueProvider;
        }
        private WinRT.IObjectReference _objRef_global__Microsoft_UI_Xaml_Automation_Provider_IValueProvider => ___objRef_global__Microsoft_UI_Xaml_Automation_Provider_IValueProvider ?? Make___objRef_global__Microsoft_UI_Xaml_Automation_Provider_IValueProvider();
        
        /// <summary>
        /// Native pointer that identifies this peer; equality and the hash code depend on it.
        /// </summary>
        private nint ThisPtr => _inner is null ? ((WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        private WinRT.IObjectReference _objRef_global__WinUIEditor_IEditorBaseControlAutomationPeer => _inner;
        
        private static volatile WinRT.IObjectReference ___objRef_global__WinUIEditor_IEditorBaseControlAutomationPeerFactory;
        /// <summary>
        /// Caches the peer's factory interface for the class and reuses it only while it is valid
        /// in the current COM context, fetching it again otherwise.
        /// </summary>
        private static WinRT.IObjectReference _objRef_global__WinUIEditor_IEditorBaseControlAutomationPeerFactory => ___objRef_global__WinUIEditor_IEditorBaseControlAutomationPeerFactory?.IsInCurrentContext == true ? ___objRef_global__WinUIEditor_IEditorBaseControlAutomationPeerFactory : (___objRef_global__WinUIEditor_IEditorBaseControlAutomationPeerFactory = WinRT.ActivationFactory.Get("WinUIEditor.EditorBaseControlAutomationPeer", ABI.WinUIEditor.IEditorBaseControlAutomationPeerFactoryMethods.IID));
        public EditorBaseControlAutomationPeer(global::WinUIEditor.EditorBaseControl owner) : base(WinRT.DerivedComposed.Instance)
        {
            // The native factory builds the peer for the given owner control and returns a raw
            // pointer that this constructor has to release.
            nint thisPtr = ABI.WinUIEditor.IEditorBaseControlAutomationPeerFactoryMethods.CreateInstance(_objRef_global__WinUIEditor_IEditorBaseControlAutomationPeerFactory, owner);
            try
            {
                // Builds the managed reference to the peer interface from the raw pointer; _inner
                // must be set before ThisPtr is read below.
                _inner = WinRT.ComWrappersSupport.GetObjectReferenceForInterface(thisPtr, ABI.WinUIEditor.IEditorBaseControlAutomationPeerMethods.IID, false);
            }
            finally
            {
                // Releasing in finally frees the raw pointer even when building the reference
                // throws; on success _inner keeps its own reference to the peer.
                WinRT.MarshalInspectable<object>.DisposeAbi(thisPtr);
            }
            // Registers this wrapper for its native pointer so later lookups of that pointer find
            // this object rather than creating a new wrapper.
            WinRT.ComWrappersSupport.RegisterObjectForInterface(this, ThisPtr);
            WinRT.ComWrappersHelper.Init(_inner, false);
        }
        /// <summary>
        /// Maps a native pointer to its managed peer wrapper; a zero pointer gives null.
        /// </summary>
        public static global::WinUIEditor.EditorBaseControlAutomationPeer FromAbi(nint thisPtr)
        {
            if (thisPtr == default)
            {
                return null;
            }
            return (global::WinUIEditor.EditorBaseControlAutomationPeer)WinRT.MarshalInspectable<global::WinUIEditor.EditorBaseControlAutomationPeer>.FromAbi(thisPtr);
        }
        /// <summary>
        /// Wraps an existing native peer without calling the factory or registering; As queries the
        /// peer interface from the given reference.
        /// </summary>
        internal EditorBaseControlAutomationPeer(WinRT.IObjectReference objRef) : base(WinRT.DerivedComposed.Instance)
        {
            _inner = objRef.As(ABI.WinUIEditor.IEditorBaseControlAutomationPeerMethods.IID);
        }
        /// <summary>
        /// Compares native pointers with null treated as zero, so two wrappers over the same native
        /// peer are equal and null equals only null.
        /// </summary>
        public static bool operator ==(global::WinUIEditor.EditorBaseControlAutomationPeer x, global::WinUIEditor.EditorBaseControlAutomationPeer y) => (x?.ThisPtr ?? default) == (y?.ThisPtr ?? default);
        public static bool operator !=(global::WinUIEditor.EditorBaseControlAutomationPeer x, global::WinUIEditor.EditorBaseControlAutomationPeer y) => !(x == y);
        public bool Equals(global::WinUIEditor.EditorBaseControlAutomationPeer other) => this == other;
        public override bool Equals(object obj) => (obj is global::WinUIEditor.EditorBaseControlAutomationPeer that) && (this == that);
        /// <summary>
        /// Hashes the same pointer that == compares, keeping Equals and GetHashCode consistent.
        /// </summary>
        public override int GetHashCode() => ThisPtr.GetHashCode();
        bool WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        WinRT.IObjectReference WinRT.IWinRTObject.NativeObject => _inner;
        /// <summary>
        /// Forwarded through the ITextEditProvider reference; the range object comes back from the
        /// native peer.
        /// </summary>
        public global::Microsoft.UI.Xaml.Automation.Provider.ITextRangeProvider GetActiveComposition() => ABI.Microsoft.UI.Xaml.Automation.Provider.ITextEditProviderMethods.GetActiveComposition(_objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextEditProvider);

        public global::Microsoft.UI.Xaml.Automation.Provider.ITextRangeProvider GetConversionTarget() => ABI.Microsoft.UI.Xaml.Automation.Provider.ITextEditProviderMethods.GetConversionTarget(_objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextEditProvider);

        /// <summary>
        /// Returns the ranges the native peer reports, marshaled into a managed array by the call.
        /// </summary>
        public global::Microsoft.UI.Xaml.Automation.Provider.ITextRangeProvider[] GetSelection() => ABI.Microsoft.UI.Xaml.Automation.Provider.ITextProviderMethods.GetSelection(_objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider);

        public global::Microsoft.UI.Xaml.Automation.Provider.ITextRangeProvider[] GetVisibleRanges() => ABI.Microsoft.UI.Xaml.Automation.Provider.ITextProviderMethods.GetVisibleRanges(_objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider);

        public global::Microsoft.UI.Xaml.Automation.Provider.ITextRangeProvider RangeFromChild(global::Microsoft.UI.Xaml.Automation.Provider.IRawElementProviderSimple childElement) => ABI.Microsoft.UI.Xaml.Automation.Provider.ITextProviderMethods.RangeFromChild(_objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider, childElement);

        /// <summary>
        /// Forwards the screen point unchanged; the native peer resolves it to a text range.
        /// </summary>
        public global::Microsoft.UI.Xaml.Automation.Provider.ITextRangeProvider RangeFromPoint(global::Windows.Foundation.Point screenLocation) => ABI.Microsoft.UI.Xaml.Automation.Provider.ITextProviderMethods.RangeFromPoint(_objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider, screenLocation);

        public global::Microsoft.UI.Xaml.Automation.Provider.ITextRangeProvider RangeFromAnnotation(global::Microsoft.UI.Xaml.Automation.Provider.IRawElementProviderSimple annotationElement) => ABI.Microsoft.UI.Xaml.Automation.Provider.ITextProvider2Methods.RangeFromAnnotation(_objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider2, annotationElement);

        /// <summary>
        /// The native call fills isActive together with the returned caret range.
        /// </summary>
        public global::Microsoft.UI.Xaml.Automation.Provider.ITextRangeProvider GetCaretRange(out bool isActive) => ABI.Microsoft.UI.Xaml.Automation.Provider.ITextProvider2Methods.GetCaretRange(_objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider2, out isActive);

        /// <summary>
        /// Forwards the string unchanged to the native peer's value provider.
        /// </summary>
        public void SetValue(string value) => ABI.Microsoft.UI.Xaml.Automation.Provider.IValueProviderMethods.SetValue(_objRef_global__Microsoft_UI_Xaml_Automation_Provider_IValueProvider, value);

        /// <summary>
        /// Each read makes a fresh native call; nothing is cached in this wrapper, and the same
        /// holds for IsReadOnly, SupportedTextSelection and Value below.
        /// </summary>
        public global::Microsoft.UI.Xaml.Automation.Provider.ITextRangeProvider DocumentRange => ABI.Microsoft.UI.Xaml.Automation.Provider.ITextProviderMethods.get_DocumentRange(_objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider);

        public bool IsReadOnly => ABI.Microsoft.UI.Xaml.Automation.Provider.IValueProviderMethods.get_IsReadOnly(_objRef_global__Microsoft_UI_Xaml_Automation_Provider_IValueProvider);

        public global::Microsoft.UI.Xaml.Automation.SupportedTextSelection SupportedTextSelection => ABI.Microsoft.UI.Xaml.Automation.Provider.ITextProviderMethods.get_SupportedTextSelection(_objRef_global__Microsoft_UI_Xaml_Automation_Provider_ITextProvider);

        public string Value => ABI.Microsoft.UI.Xaml.Automation.Provider.IValueProviderMethods.get_Value(_objRef_global__Microsoft_UI_Xaml_Automation_Provider_IValueProvider);

        /// <summary>
        /// Defers to the base class; interfaces it reports as overridable bypass the forwarding in
        /// GetInterface.
        /// </summary>
        protected override bool IsOverridableInterface(Guid iid)
        {
            return base.IsOverridableInterface(iid);
        }
        /// <summary>
        /// IInspectable and overridable interfaces return NotHandled for default handling; any
        /// other IID is queried on the native peer, returning Handled with ppv set when TryAs
        /// succeeds and NotHandled when it fails.
        /// </summary>
        unsafe global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out nint ppv)
        {
            ppv = default;
            if (this.IsOverridableInterface(iid) ||
                IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            if (((WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
