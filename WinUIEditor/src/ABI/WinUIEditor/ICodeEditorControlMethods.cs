/*
 * Supplies one event source per managed wrapper object for two events whose handlers take an
 * ElementTheme and whose add and remove calls live on a native object. Each event keeps its own
 * static ConditionalWeakTable keyed by the wrapper. The wrapper's EventSource is built on first
 * request, and the weak keying means the entry does not keep the wrapper alive.
 * Get_DefaultColorsChanged2 and Get_SyntaxHighlightingApplied2 read the native object's function
 * table and hand their event's add and remove entries to an EventHandlerEventSource. Both tables
 * are created lazily and are shared by all wrappers and threads.
 */
#pragma warning disable CS0419,CS1573,CS1591

namespace ABI.WinUIEditor
{
    internal static partial class ICodeEditorControlMethods
    {
        /// <summary>
        /// Backing field for the _DefaultColorsChanged property. It stays null until first use and
        /// is volatile, so a table published by one thread is seen by the others.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme>>> _DefaultColorsChanged_;
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme>>> _SyntaxHighlightingApplied_;

        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme>>> _DefaultColorsChanged
        {
            get => _DefaultColorsChanged_ ?? MakeDefaultColorsChangedTable();
        }
        /// <summary>
        /// CompareExchange stores the new table only while the field is still null, and the re-read
        /// returns whichever table won, so racing first callers all share one table and any extra
        /// instance is dropped. EnsureInitialized runs before the table is published, so it has run
        /// before any event source is made through it.
        /// </summary>
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme>>> MakeDefaultColorsChangedTable()
        {
            global::WinRT.GenericTypeInstantiations.Windows_Foundation_EventHandler_1_Microsoft_UI_Xaml_ElementTheme.EnsureInitialized();
            global::System.Threading.Interlocked.CompareExchange(ref _DefaultColorsChanged_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme>>>(), null);
            return _DefaultColorsChanged_;
        }


        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme>>> _SyntaxHighlightingApplied
        {
            get => _SyntaxHighlightingApplied_ ?? MakeSyntaxHighlightingAppliedTable();
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme>>> MakeSyntaxHighlightingAppliedTable()
        {
            global::WinRT.GenericTypeInstantiations.Windows_Foundation_EventHandler_1_Microsoft_UI_Xaml_ElementTheme.EnsureInitialized();
            global::System.Threading.Interlocked.CompareExchange(ref _SyntaxHighlightingApplied_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme>>>(), null);
            return _SyntaxHighlightingApplied_;
        }


        /// <summary>
        /// GetValue runs the factory only when _thisObj has no entry yet. The factory dereferences
        /// ThisPtr to reach the native function table and passes entries 9 and 10. Their signatures
        /// are an add call that writes an EventRegistrationToken and a remove call that takes one.
        /// </summary>
        internal static unsafe ABI.WinRT.Interop.EventSource<global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme>> Get_DefaultColorsChanged2(global::WinRT.IObjectReference _obj, object _thisObj) => _DefaultColorsChanged.GetValue(_thisObj, (key) =>
        {
            nint ThisPtr = _obj.ThisPtr;
            return new ABI.WinRT.Interop.EventHandlerEventSource<global::Microsoft.UI.Xaml.ElementTheme>(_obj,
                (delegate* unmanaged[Stdcall]<nint, nint, global::WinRT.EventRegistrationToken*, int>)(*(void***)ThisPtr)[9],
                (delegate* unmanaged[Stdcall]<nint, global::WinRT.EventRegistrationToken, int>)(*(void***)ThisPtr)[10],
                0);
        });

        /// <summary>
        /// Works like Get_DefaultColorsChanged2 but uses table entries 11 and 12 and its own weak
        /// table, so the two events never share an EventSource for the same wrapper.
        /// </summary>
        internal static unsafe ABI.WinRT.Interop.EventSource<global::System.EventHandler<global::Microsoft.UI.Xaml.ElementTheme>> Get_SyntaxHighlightingApplied2(global::WinRT.IObjectReference _obj, object _thisObj) => _SyntaxHighlightingApplied.GetValue(_thisObj, (key) =>
        {
            nint ThisPtr = _obj.ThisPtr;
            return new ABI.WinRT.Interop.EventHandlerEventSource<global::Microsoft.UI.Xaml.ElementTheme>(_obj,
                (delegate* unmanaged[Stdcall]<nint, nint, global::WinRT.EventRegistrationToken*, int>)(*(void***)ThisPtr)[11],
                (delegate* unmanaged[Stdcall]<nint, global::WinRT.EventRegistrationToken, int>)(*(void***)ThisPtr)[12],
                1);
        });
    }
}
