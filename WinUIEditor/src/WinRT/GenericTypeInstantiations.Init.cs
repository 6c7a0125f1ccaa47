// Written from the member list of WinUIEditor/Editor.cs and the ABI files beside it (names, types, Guids, slot order).
namespace WinRT.GenericTypeInstantiations
{
    // Hands each file's Do_Abi_Invoke to WinRT.Runtime, so that EventHandler<T> can be passed to native code.
    internal static partial class Windows_Foundation_EventHandler_1_Microsoft_UI_Xaml_ElementTheme
    {
        private static unsafe bool Init() => global::ABI.System.EventHandlerMethods<global::Microsoft.UI.Xaml.ElementTheme, global::Microsoft.UI.Xaml.ElementTheme>.InitCcw(&Do_Abi_Invoke);
    }
    internal static partial class Windows_Foundation_EventHandler_1_Double
    {
        private static unsafe bool Init() => global::ABI.System.EventHandlerMethods<double, double>.InitCcw(&Do_Abi_Invoke);
    }
    internal static partial class Windows_Foundation_EventHandler_1_Int64
    {
        private static unsafe bool Init() => global::ABI.System.EventHandlerMethods<long, long>.InitCcw(&Do_Abi_Invoke);
    }
}
