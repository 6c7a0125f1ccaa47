/*
 * Tells the WinRT delegate support how to expose a managed FocusOutHandler to native code:
 * GetDelegateInterface pairs the delegate's IID with its AbiToProjectionVftablePtr vtable.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices.Marshalling;
using System.Runtime.InteropServices;
using WinRT;

namespace ABI.WinUIEditor
{
    internal sealed class FocusOutHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.FocusOutHandler>
    {
        public override unsafe ComWrappers.ComInterfaceEntry GetDelegateInterface() =>
            new()
            {
                IID = global::ABI.WinUIEditor.FocusOutHandler.IID,
                Vtable = global::ABI.WinUIEditor.FocusOutHandler.AbiToProjectionVftablePtr
            };
    }
}
