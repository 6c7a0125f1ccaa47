/*
 * Describes how a managed HotSpotClickHandler is exposed natively: GetDelegateInterface returns a
 * COM interface entry made of the delegate's IID and its AbiToProjectionVftablePtr vtable.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices.Marshalling;
using System.Runtime.InteropServices;
using WinRT;

namespace ABI.WinUIEditor
{
    internal sealed class HotSpotClickHandlerWinRTTypeDetails : global::WinRT.DelegateTypeDetails<global::WinUIEditor.HotSpotClickHandler>
    {
        public override unsafe ComWrappers.ComInterfaceEntry GetDelegateInterface() =>
            new()
            {
                IID = global::ABI.WinUIEditor.HotSpotClickHandler.IID,
                Vtable = global::ABI.WinUIEditor.HotSpotClickHandler.AbiToProjectionVftablePtr
            };
    }
}
