/*
 * Creates or wraps a native code-editor object as a WinUI Control subclass. The public constructor
 * activates a new native instance through an activation factory cached in a static field, while
 * the internal constructor wraps an existing reference. Two interface references serve different
 * members. The one stored at construction handles the editor's own methods, properties and two
 * events. A second one, for the editor-access interface, is obtained lazily and carries
 * SendMessage and NotifyMessageReceived. Equality and COM interface queries follow the same
 * pointer-based rules as the other wrappers.
 */
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.CodeEditorControl))]
    [global::ABI.WinUIEditor.CodeEditorControlRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(ICodeEditorControl))]
    public sealed class CodeEditorControl : global::Microsoft.UI.Xaml.Controls.Control, IEditorAccess, global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.IEquatable<CodeEditorControl>
    {
        private readonly global::WinRT.IObjectReference _inner;

        /// <summary>
        /// Static cache of the activation factory, shared by every instance; volatile so that a
        /// fetched factory is visible to other threads.
        /// </summary>
        private static volatile global::WinRT.IObjectReference ___objRef_global__WinUIEditor_CodeEditorControl;
        private static global::WinRT.IObjectReference _objRef_global__WinUIEditor_CodeEditorControl
        {
            get
            {
                var factory = ___objRef_global__WinUIEditor_CodeEditorControl;
                // The cached factory is reused only while it belongs to the caller's current
                // context. Otherwise it is fetched again and overwrites the cache.
                if (factory != null && factory.IsInCurrentContext)
                {
                    return factory;
                }
                // There is no lock here: threads racing on first use may each fetch a factory, and
                // the last write stays in the field.
                return ___objRef_global__WinUIEditor_CodeEditorControl = global::WinRT.ActivationFactory.Get("WinUIEditor.CodeEditorControl");
            }
        }

        public CodeEditorControl() : base(global::WinRT.DerivedComposed.Instance)
        {
            // Activation produces a new native instance already queried for the editor interface,
            // so _inner is usable straight away.
            _inner = global::ABI.WinRT.Interop.IActivationFactoryMethods.ActivateInstanceUnsafe(_objRef_global__WinUIEditor_CodeEditorControl, global::ABI.WinUIEditor.ICodeEditorControlMethods.IID);
            // Must run after _inner is assigned, because ThisPtr reads _inner. It records this
            // managed object for that native pointer.
            global::WinRT.ComWrappersSupport.RegisterObjectForInterface((global::System.Object)this, ThisPtr);
            global::WinRT.ComWrappersHelper.Init(_inner, false);
        }

        /// <summary>
        /// Lazily obtained reference to the editor-access interface; it stays null until
        /// SendMessage or NotifyMessageReceived first needs it.
        /// </summary>
        private volatile global::WinRT.IObjectReference ___objRef_global__WinUIEditor_IEditorAccess;
        /// <summary>
        /// CompareExchange returns the field's previous value. If that value was null, this thread
        /// won, and ?? reads back its own reference; otherwise the earlier thread's reference is
        /// returned, and this one is dropped.
        /// </summary>
        private global::WinRT.IObjectReference Make___objRef_global__WinUIEditor_IEditorAccess() =>
              global::System.Threading.Interlocked.CompareExchange(ref ___objRef_global__WinUIEditor_IEditorAccess, ((global::WinRT.IWinRTObject)this).NativeObject.As<global::WinRT.Interop.IUnknownVftbl>(global::ABI.WinUIEditor.IEditorAccessMethods.IID), null) ?? ___objRef_global__WinUIEditor_IEditorAccess;
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IEditorAccess => ___objRef_global__WinUIEditor_IEditorAccess ?? Make___objRef_global__WinUIEditor_IEditorAccess();

        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_ICodeEditorControl => _inner;

        /// <summary>
        /// Returns the underlying <see cref="global::System.IntPtr"/> instance pointer.
        /// </summary>
        /// <returns>The underlying <see cref="global::System.IntPtr"/> instance pointer.</returns>
        private global::System.IntPtr ThisPtr => _inner?.ThisPtr ?? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
        /// <summary>
        /// Creates a <see cref="global::WinUIEditor.CodeEditorControl"/> from the specified pointer.
        /// </summary>
        /// <param name="thisPtr">The <see cref="global::System.IntPtr"/> pointer to create the <see cref="global::WinUIEditor.CodeEditorControl"/> from.</param>
        /// <returns>A <see cref="global::WinUIEditor.CodeEditorControl"/> from a pointer to an instance. This will return <c>null</c> if the pointer is <c>null</c>.</returns>
        public static global::WinUIEditor.CodeEditorControl FromAbi(global::System.IntPtr thisPtr) =>
            thisPtr == global::System.IntPtr.Zero ? null : global::WinRT.MarshalInspectable<global::WinUIEditor.CodeEditorControl>.FromAbi(thisPtr);

        /// <summary>
        /// Wraps an existing native reference instead of activating a new one; the factory is not
        /// touched on this path.
        /// </summary>
        internal CodeEditorControl(global::WinRT.IObjectReference objRef) : base(global::WinRT.DerivedComposed.Instance)
        {
            _inner = objRef.As(global::ABI.WinUIEditor.ICodeEditorControlMethods.IID);
        }

        /// <summary>
        /// The two sides are equal when both resolve to the same native pointer, so a wrapper made
        /// by the internal constructor over an existing object can equal one made earlier for that
        /// object.
        /// </summary>
        public static bool operator ==(CodeEditorControl x, CodeEditorControl y) =>
            (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);

        public static bool operator !=(CodeEditorControl x, CodeEditorControl y) => !(x == y);

        /// <inheritdoc/>
        public bool Equals(CodeEditorControl other) => this == other;

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is CodeEditorControl other && this == other;

        /// <inheritdoc/>
        public override int GetHashCode() => ThisPtr.GetHashCode();

        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;

        public void ApplyDefaultsToDocument()
        {
            global::ABI.WinUIEditor.ICodeEditorControlMethods.ApplyDefaultsToDocument(_objRef_global__WinUIEditor_ICodeEditorControl);
        }

        public void ResetLexer()
        {
            global::ABI.WinUIEditor.ICodeEditorControlMethods.ResetLexer(_objRef_global__WinUIEditor_ICodeEditorControl);
        }

        // Events
        public event global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme> DefaultColorsChanged
        {
            // Each add and remove fetches the event source for this instance through the editor
            // interface and forwards the handler to it.
            add => global::ABI.WinUIEditor.ICodeEditorControlMethods.Get_DefaultColorsChanged2(_objRef_global__WinUIEditor_ICodeEditorControl, this).Subscribe(value);
            remove => global::ABI.WinUIEditor.ICodeEditorControlMethods.Get_DefaultColorsChanged2(_objRef_global__WinUIEditor_ICodeEditorControl, this).Unsubscribe(value);
        }

        public event global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme> SyntaxHighlightingApplied
        {
            // Uses the same pattern as DefaultColorsChanged, through the same interface reference.
            add => global::ABI.WinUIEditor.ICodeEditorControlMethods.Get_SyntaxHighlightingApplied2(_objRef_global__WinUIEditor_ICodeEditorControl, this).Subscribe(value);
            remove => global::ABI.WinUIEditor.ICodeEditorControlMethods.Get_SyntaxHighlightingApplied2(_objRef_global__WinUIEditor_ICodeEditorControl, this).Unsubscribe(value);
        }

        public global::System.Int64 SendMessage(global::WinUIEditor.ScintillaMessage message, global::System.UInt64 wParam, global::System.Int64 lParam)
        {
            // Goes through the editor-access reference, so the first call triggers its lazy query.
            // The three arguments are passed unchanged, and the native result is returned as is.
            return global::ABI.WinUIEditor.IEditorAccessMethods.SendMessage(_objRef_global__WinUIEditor_IEditorAccess, message, wParam, lParam);
        }

        // Events
        public event global::System.EventHandler<global::System.Int64> NotifyMessageReceived
        {
            // Uses the editor-access reference, unlike the two events above, so subscribing can
            // also trigger that reference's lazy creation.
            add => global::ABI.WinUIEditor.IEditorAccessMethods.Get_NotifyMessageReceived2(_objRef_global__WinUIEditor_IEditorAccess, this).Subscribe(value);
            remove => global::ABI.WinUIEditor.IEditorAccessMethods.Get_NotifyMessageReceived2(_objRef_global__WinUIEditor_IEditorAccess, this).Unsubscribe(value);
        }

        public global::WinUIEditor.Editor Editor
        {
            // Each read asks native code for the Editor object, and nothing is cached in this
            // wrapper.
            get => global::ABI.WinUIEditor.ICodeEditorControlMethods.get_Editor(_objRef_global__WinUIEditor_ICodeEditorControl);
        }

        public global::System.String HighlightingLanguage
        {
            get => global::ABI.WinUIEditor.ICodeEditorControlMethods.get_HighlightingLanguage(_objRef_global__WinUIEditor_ICodeEditorControl);
            // The string is handed to native code on every set; a later get reads back whatever
            // the native side holds.
            set => global::ABI.WinUIEditor.ICodeEditorControlMethods.set_HighlightingLanguage(_objRef_global__WinUIEditor_ICodeEditorControl, value);
        }

        /// <summary>
        /// Defers to the Control base, so interfaces it reports as overridable are declined in
        /// GetInterface.
        /// </summary>
        protected override bool IsOverridableInterface(global::System.Guid iid) => base.IsOverridableInterface(iid);
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out global::System.IntPtr ppv)
        {
            ppv = global::System.IntPtr.Zero;
            if (IsOverridableInterface(iid) ||
                global::WinRT.Interop.IID.IID_IInspectable == iid)
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;

            // Queries not declined above are forwarded to the native object through _inner; a
            // non-negative HRESULT returns Handled.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
