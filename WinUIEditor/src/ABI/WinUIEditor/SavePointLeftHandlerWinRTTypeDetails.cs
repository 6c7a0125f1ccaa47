/*
 * Gives ComWrappers the interface entry, SavePointLeftHandler.IID with
 * SavePointLeftHandler.AbiToProjectionVftablePtr, used to expose a managed SavePointLeftHandler to
 * native callers.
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

    internal sealed class SavePointLeftHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.SavePointLeftHandler>
    {
        public override ComWrappers.ComInterfaceEntry GetDelegateInterface()
        {
            return new ComWrappers.ComInterfaceEntry { IID = global::ABI.WinUIEditor.SavePointLeftHandler.IID, Vtable = global::ABI.WinUIEditor.SavePointLeftHandler.AbiToProjectionVftablePtr };
        }
    }
}

#pragma warning restore
