/*
 * Tells ComWrappers how to expose a managed DoubleClickHandler delegate to native callers, as a
 * single COM interface entry.
 */
namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.Runtime.InteropServices;
    using global::WinRT;
    using global::WinRT.Interop;

    internal sealed unsafe class DoubleClickHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.DoubleClickHandler>
    {
        /// <summary>
        /// Builds a new entry on each call, pairing the IID with the vtable pointer, both read from
        /// the ABI DoubleClickHandler class.
        /// </summary>
        public override global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry GetDelegateInterface() => new global::System.Runtime.InteropServices.ComWrappers.ComInterfaceEntry() { IID = global::ABI.WinUIEditor.DoubleClickHandler.IID, Vtable = global::ABI.WinUIEditor.DoubleClickHandler.AbiToProjectionVftablePtr };
    }
}
