/*
 * Wraps a native WinUIEditor control object so managed XAML code can use it as a Control. The
 * public constructor activates a new native instance through a cached activation factory and
 * registers this wrapper for it, while FromAbi and the internal constructor wrap a native object
 * that already exists. Members forward to the native object through two references: _inner for the
 * control's own interface (Editor, DpiChanged), and a reference fetched on first use for
 * IEditorAccess (SendMessage, NotifyMessageReceived). Equality and hashing compare native
 * pointers, and the custom QueryInterface hands most interface requests on to the native object.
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
    [WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.EditorBaseControl))]
    [ABI.WinUIEditor.EditorBaseControlRcwFactory]
    [ProjectedRuntimeClass(typeof(global::WinUIEditor.IEditorBaseControl))]
    public sealed class EditorBaseControl : global::Microsoft.UI.Xaml.Controls.Control, global::WinUIEditor.IEditorAccess, global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.Runtime.InteropServices.IDynamicInterfaceCastable, global::System.Runtime.InteropServices.Marshalling.IUnmanagedVirtualMethodTableProvider, global::System.IEquatable<global::WinUIEditor.EditorBaseControl>
    {
        /// <summary>
        /// Native reference cast to the control's own interface, set once by a constructor;
        /// NativeObject, ThisPtr, Editor and DpiChanged all go through it.
        /// </summary>
        private readonly WinRT.IObjectReference _inner;
        private volatile WinRT.IObjectReference ___objRef_global__WinUIEditor_IEditorAccess;
        /// <summary>
        /// Queries IEditorAccess from the native object and stores it with CompareExchange only if
        /// the field is still null, so threads racing on first use all return the one stored
        /// reference.
        /// </summary>
        private WinRT.IObjectReference Make___objRef_global__WinUIEditor_IEditorAccess()
        {
            _ = System.Threading.Interlocked.CompareExchange(ref ___objRef_global__WinUIEditor_IEditorAccess, ((WinRT.IWinRTObject)this).NativeObject.As<global::WinRT.Interop.IUnknownVftbl>(global::ABI.WinUIEditor.IEditorAccessMethods.IID), null);
            return ___objRef_global__WinUIEditor_IEditorAccess;
        }
        /// <summary>
        /// Reads the cached IEditorAccess reference, querying the native object only while the
        /// field is still empty.
        /// </summary>
        private WinRT.IObjectReference _objRef_global__WinUIEditor_IEditorAccess => ___objRef_global__WinUIEditor_IEditorAccess ?? Make___objRef_global__WinUIEditor_IEditorAccess();
        
        /// <summary>
        /// Native pointer that identifies this wrapper; equality and the hash code are built on it
        /// rather than on the managed instance.
        /// </summary>
        private nint ThisPtr => _inner is null ? ((WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        private WinRT.IObjectReference _objRef_global__WinUIEditor_IEditorBaseControl => _inner;
        
        private static volatile WinRT.IObjectReference ___objRef_global__WinUIEditor_EditorBaseControl;
        /// <summary>
        /// The cached factory is reused only while IsInCurrentContext is true; otherwise a fresh
        /// one is fetched and stored, so a factory from another COM context is not used here.
        /// </summary>
        private static WinRT.IObjectReference _objRef_global__WinUIEditor_EditorBaseControl => ___objRef_global__WinUIEditor_EditorBaseControl?.IsInCurrentContext == true ? ___objRef_global__WinUIEditor_EditorBaseControl : (___objRef_global__WinUIEditor_EditorBaseControl = WinRT.ActivationFactory.Get("WinUIEditor.EditorBaseControl"));
        public EditorBaseControl() : base(WinRT.DerivedComposed.Instance)
        {
            // Activation must come first, because ThisPtr and the registration below read _inner.
            _inner = ABI.WinRT.Interop.IActivationFactoryMethods.ActivateInstanceUnsafe(_objRef_global__WinUIEditor_EditorBaseControl, ABI.WinUIEditor.IEditorBaseControlMethods.IID);
            // Registers this wrapper for its native pointer so that pointer can later be mapped
            // back to this same managed object.
            WinRT.ComWrappersSupport.RegisterObjectForInterface(this, ThisPtr);
            WinRT.ComWrappersHelper.Init(_inner, false);
        }
        /// <summary>
        /// Maps a native pointer to its managed wrapper; a zero pointer gives null instead of a
        /// wrapper.
        /// </summary>
        public static global::WinUIEditor.EditorBaseControl FromAbi(nint thisPtr)
        {
            if (thisPtr == default)
            {
                return null;
            }
            return (global::WinUIEditor.EditorBaseControl)WinRT.MarshalInspectable<global::WinUIEditor.EditorBaseControl>.FromAbi(thisPtr);
        }
        /// <summary>
        /// Wraps an existing native reference without activating a new instance or registering; As
        /// queries the control's interface from it.
        /// </summary>
        internal EditorBaseControl(WinRT.IObjectReference objRef) : base(WinRT.DerivedComposed.Instance)
        {
            _inner = objRef.As(ABI.WinUIEditor.IEditorBaseControlMethods.IID);
        }
        /// <summary>
        /// Compares native pointers with null treated as zero: two nulls are equal, null never
        /// equals a live wrapper, and two distinct managed wrappers over the same native object are
        /// equal.
        /// </summary>
        public static bool operator ==(global::WinUIEditor.EditorBaseControl x, global::WinUIEditor.EditorBaseControl y) => (x?.ThisPtr ?? default) == (y?.ThisPtr ?? default);
        public static bool operator !=(global::WinUIEditor.EditorBaseControl x, global::WinUIEditor.EditorBaseControl y) => !(x == y);
        public bool Equals(global::WinUIEditor.EditorBaseControl other) => this == other;
        public override bool Equals(object obj) => (obj is global::WinUIEditor.EditorBaseControl that) && (this == that);
        /// <summary>
        /// Hashes the same pointer that == compares, so equal wrappers give equal hash codes.
        /// </summary>
        public override int GetHashCode() => ThisPtr.GetHashCode();
        bool WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        WinRT.IObjectReference WinRT.IWinRTObject.NativeObject => _inner;

        public event EventHandler<double> DpiChanged
        {
            add => ABI.WinUIEditor.IEditorBaseControlMethods.Get_DpiChanged2(_objRef_global__WinUIEditor_IEditorBaseControl, this).Subscribe(value);
            remove => ABI.WinUIEditor.IEditorBaseControlMethods.Get_DpiChanged2(_objRef_global__WinUIEditor_IEditorBaseControl, this).Unsubscribe(value);
        }

        /// <summary>
        /// Passes the ScintillaMessage and both parameters to the native editor through
        /// IEditorAccess and returns its long result unchanged.
        /// </summary>
        public long SendMessage(global::WinUIEditor.ScintillaMessage message, ulong wParam, long lParam) => ABI.WinUIEditor.IEditorAccessMethods.SendMessage(_objRef_global__WinUIEditor_IEditorAccess, message, wParam, lParam);

        public event EventHandler<long> NotifyMessageReceived
        {
            add => ABI.WinUIEditor.IEditorAccessMethods.Get_NotifyMessageReceived2(_objRef_global__WinUIEditor_IEditorAccess, this).Subscribe(value);
            remove => ABI.WinUIEditor.IEditorAccessMethods.Get_NotifyMessageReceived2(_objRef_global__WinUIEditor_IEditorAccess, this).Unsubscribe(value);
        }

        public global::WinUIEditor.Editor Editor => ABI.WinUIEditor.IEditorBaseControlMethods.get_Editor(_objRef_global__WinUIEditor_IEditorBaseControl);

        /// <summary>
        /// Defers to the base class; any interface it reports as overridable is left to the default
        /// QueryInterface path.
        /// </summary>
        protected override bool IsOverridableInterface(Guid iid)
        {
            return base.IsOverridableInterface(iid);
        }
        /// <summary>
        /// IInspectable and overridable interfaces return NotHandled so default handling answers
        /// them; any other IID is asked of the native object, giving Handled with ppv set when
        /// TryAs returns a non-negative HRESULT, and NotHandled otherwise.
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
