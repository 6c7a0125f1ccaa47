/*
 * Presents a native object as a WinUI ToolTip subclass, reaching its own interface through one
 * stored reference. Instances are only built from an existing native reference and are never
 * activated here. Like the other wrappers, instances compare equal by native pointer. Incoming COM
 * interface queries are split: IInspectable and any interface the ToolTip base reports as
 * overridable are left to default handling, and the rest are answered by the wrapped native
 * object.
 */
namespace WinUIEditor
{
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.CallTipControl))]
    [global::ABI.WinUIEditor.CallTipControlRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(ICallTipControl))]
    public sealed class CallTipControl : global::Microsoft.UI.Xaml.Controls.ToolTip, global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.IEquatable<CallTipControl>
    {
        private readonly global::WinRT.IObjectReference _inner;

        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_ICallTipControl => _inner;

        /// <summary>
        /// Returns the underlying <see cref="global::System.IntPtr"/> instance pointer.
        /// </summary>
        /// <returns>The underlying <see cref="global::System.IntPtr"/> instance pointer.</returns>
        private global::System.IntPtr ThisPtr => _inner?.ThisPtr ?? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr;
        /// <summary>
        /// Creates a <see cref="global::WinUIEditor.CallTipControl"/> from the specified pointer.
        /// </summary>
        /// <param name="thisPtr">The <see cref="global::System.IntPtr"/> pointer to create the <see cref="global::WinUIEditor.CallTipControl"/> from.</param>
        /// <returns>A <see cref="global::WinUIEditor.CallTipControl"/> from a pointer to an instance. This will return <c>null</c> if the pointer is <c>null</c>.</returns>
        public static global::WinUIEditor.CallTipControl FromAbi(global::System.IntPtr thisPtr) =>
            thisPtr == global::System.IntPtr.Zero ? null : global::WinRT.MarshalInspectable<global::WinUIEditor.CallTipControl>.FromAbi(thisPtr);

        /// <summary>
        /// The base is built with the DerivedComposed marker, and this wrapper's native interface
        /// comes only from objRef, which As queries for the call-tip interface.
        /// </summary>
        internal CallTipControl(global::WinRT.IObjectReference objRef) : base(global::WinRT.DerivedComposed.Instance)
        {
            _inner = objRef.As(global::ABI.WinUIEditor.ICallTipControlMethods.IID);
        }

        /// <summary>
        /// Uses the same pointer-identity rule as the other wrappers: the two sides are equal when
        /// they resolve to the same native pointer, with null treated as IntPtr.Zero.
        /// </summary>
        public static bool operator ==(CallTipControl x, CallTipControl y) =>
            (x?.ThisPtr ?? global::System.IntPtr.Zero) == (y?.ThisPtr ?? global::System.IntPtr.Zero);

        public static bool operator !=(CallTipControl x, CallTipControl y) => !(x == y);

        /// <inheritdoc/>
        public bool Equals(CallTipControl other) => this == other;

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is CallTipControl other && this == other;

        /// <inheritdoc/>
        public override int GetHashCode() => ThisPtr.GetHashCode();

        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;

        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;

        /// <summary>
        /// Defers to the ToolTip base, so any interface the base treats as overridable is excluded
        /// from the forwarding in GetInterface.
        /// </summary>
        protected override bool IsOverridableInterface(global::System.Guid iid) => base.IsOverridableInterface(iid);
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref global::System.Guid iid, out global::System.IntPtr ppv)
        {
            ppv = global::System.IntPtr.Zero;
            if (IsOverridableInterface(iid) ||
                global::WinRT.Interop.IID.IID_IInspectable == iid)
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;

            // Anything else is answered by the native object. An HRESULT of zero or above returns
            // Handled, with the interface pointer in ppv.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
