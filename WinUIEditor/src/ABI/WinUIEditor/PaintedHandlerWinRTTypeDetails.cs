/*
 * Supplies the COM interface entry that lets ComWrappers expose a managed PaintedHandler to native
 * code, pairing PaintedHandler.IID with PaintedHandler.AbiToProjectionVftablePtr.
 */
#pragma warning disable

namespace ABI.WinUIEditor
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.InteropServices;
    using global::System.Runtime.InteropServices.Marshalling;
    using global::WinRT;
    using global::WinRT.Interop;
    using global::ABI.System;

    internal sealed class PaintedHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.PaintedHandler>
    {
        public override ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new ComWrappers.ComInterfaceEntry { IID = global::ABI.WinUIEditor.PaintedHandler.IID, Vtable = global::ABI.WinUIEditor.PaintedHandler.AbiToProjectionVftablePtr };
        }
    }
}

#pragma warning restore
