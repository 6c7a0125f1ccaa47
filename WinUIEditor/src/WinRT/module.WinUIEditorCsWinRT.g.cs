#pragma warning disable

using System;

namespace WinRT
{
    internal sealed class _EventSource_global__WinUIEditor_AutoCCharDeletedHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCharDeletedHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_AutoCCharDeletedHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.AutoCCharDeletedHandler handler) => ABI.WinUIEditor.AutoCCharDeletedHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.AutoCCharDeletedHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.AutoCCharDeletedHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.AutoCCharDeletedHandler GetEventInvoke() => new global::WinUIEditor.AutoCCharDeletedHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCCharDeletedEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_DwellEndHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.DwellEndHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_DwellEndHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.DwellEndHandler handler) => ABI.WinUIEditor.DwellEndHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.DwellEndHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.DwellEndHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.DwellEndHandler GetEventInvoke() => new global::WinUIEditor.DwellEndHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.DwellEndEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_AutoCCompletedHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCompletedHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_AutoCCompletedHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.AutoCCompletedHandler handler) => ABI.WinUIEditor.AutoCCompletedHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.AutoCCompletedHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.AutoCCompletedHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.AutoCCompletedHandler GetEventInvoke() => new global::WinUIEditor.AutoCCompletedHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCCompletedEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_URIDroppedHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.URIDroppedHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_URIDroppedHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.URIDroppedHandler handler) => ABI.WinUIEditor.URIDroppedHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.URIDroppedHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.URIDroppedHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.URIDroppedHandler GetEventInvoke() => new global::WinUIEditor.URIDroppedHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.URIDroppedEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_MarginRightClickHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.MarginRightClickHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_MarginRightClickHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.MarginRightClickHandler handler) => ABI.WinUIEditor.MarginRightClickHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.MarginRightClickHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.MarginRightClickHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.MarginRightClickHandler GetEventInvoke() => new global::WinUIEditor.MarginRightClickHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.MarginRightClickEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_MarginClickHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.MarginClickHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_MarginClickHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.MarginClickHandler handler) => ABI.WinUIEditor.MarginClickHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.MarginClickHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.MarginClickHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.MarginClickHandler GetEventInvoke() => new global::WinUIEditor.MarginClickHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.MarginClickEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_FocusOutHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.FocusOutHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_FocusOutHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.FocusOutHandler handler) => ABI.WinUIEditor.FocusOutHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.FocusOutHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.FocusOutHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.FocusOutHandler GetEventInvoke() => new global::WinUIEditor.FocusOutHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.FocusOutEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_CharAddedHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.CharAddedHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_CharAddedHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.CharAddedHandler handler) => ABI.WinUIEditor.CharAddedHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.CharAddedHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.CharAddedHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.CharAddedHandler GetEventInvoke() => new global::WinUIEditor.CharAddedHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.CharAddedEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_DwellStartHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.DwellStartHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_DwellStartHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.DwellStartHandler handler) => ABI.WinUIEditor.DwellStartHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.DwellStartHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.DwellStartHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.DwellStartHandler GetEventInvoke() => new global::WinUIEditor.DwellStartHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.DwellStartEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_IndicatorReleaseHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.IndicatorReleaseHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_IndicatorReleaseHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.IndicatorReleaseHandler handler) => ABI.WinUIEditor.IndicatorReleaseHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.IndicatorReleaseHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.IndicatorReleaseHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.IndicatorReleaseHandler GetEventInvoke() => new global::WinUIEditor.IndicatorReleaseHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.IndicatorReleaseEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_ModifyAttemptROHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.ModifyAttemptROHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_ModifyAttemptROHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.ModifyAttemptROHandler handler) => ABI.WinUIEditor.ModifyAttemptROHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.ModifyAttemptROHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.ModifyAttemptROHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.ModifyAttemptROHandler GetEventInvoke() => new global::WinUIEditor.ModifyAttemptROHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.ModifyAttemptROEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_HotSpotReleaseClickHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotReleaseClickHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_HotSpotReleaseClickHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.HotSpotReleaseClickHandler handler) => ABI.WinUIEditor.HotSpotReleaseClickHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.HotSpotReleaseClickHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.HotSpotReleaseClickHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.HotSpotReleaseClickHandler GetEventInvoke() => new global::WinUIEditor.HotSpotReleaseClickHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.HotSpotReleaseClickEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_SavePointLeftHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.SavePointLeftHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_SavePointLeftHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.SavePointLeftHandler handler) => ABI.WinUIEditor.SavePointLeftHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.SavePointLeftHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.SavePointLeftHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.SavePointLeftHandler GetEventInvoke() => new global::WinUIEditor.SavePointLeftHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.SavePointLeftEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_StyleNeededHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.StyleNeededHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_StyleNeededHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.StyleNeededHandler handler) => ABI.WinUIEditor.StyleNeededHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.StyleNeededHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.StyleNeededHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.StyleNeededHandler GetEventInvoke() => new global::WinUIEditor.StyleNeededHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.StyleNeededEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_HotSpotDoubleClickHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotDoubleClickHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_HotSpotDoubleClickHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.HotSpotDoubleClickHandler handler) => ABI.WinUIEditor.HotSpotDoubleClickHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.HotSpotDoubleClickHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.HotSpotDoubleClickHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.HotSpotDoubleClickHandler GetEventInvoke() => new global::WinUIEditor.HotSpotDoubleClickHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.HotSpotDoubleClickEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_AutoCSelectionChangeHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCSelectionChangeHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_AutoCSelectionChangeHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.AutoCSelectionChangeHandler handler) => ABI.WinUIEditor.AutoCSelectionChangeHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.AutoCSelectionChangeHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.AutoCSelectionChangeHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.AutoCSelectionChangeHandler GetEventInvoke() => new global::WinUIEditor.AutoCSelectionChangeHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCSelectionChangeEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

    internal sealed class _EventSource_global__WinUIEditor_AutoCSelectionHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCSelectionHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_AutoCSelectionHandler(global::WinRT.IObjectReference obj,
        delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int> addHandler,
        delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int> removeHandler, int index) : base (obj, addHandler, removeHandler, index) { }
        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.AutoCSelectionHandler handler) => ABI.WinUIEditor.AutoCSelectionHandler.CreateMarshaler2(handler);
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.AutoCSelectionHandler> CreateEventSourceState() => new EventState(ObjectReference.ThisPtr, Index);
        
        [global::WinRT.WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.AutoCSelectionHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }
            protected override global::WinUIEditor.AutoCSelectionHandler GetEventInvoke() => new global::WinUIEditor.AutoCSelectionHandler((global::WinUIEditor.Editor sender, global::WinUIEditor.AutoCSelectionEventArgs args) =>
            {
                var targetDelegate = TargetDelegate;
                if (targetDelegate is not null)
                {
                    targetDelegate(sender, args);
                }
            });
        }
    }

}

namespace WinRT.GenericTypeInstantiations
{
    internal static partial class Windows_Foundation_EventHandler_1_Microsoft_UI_Xaml_ElementTheme
    {
        public static bool EnsureInitialized() => Initialized;

        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(IntPtr thisPtr, IntPtr sender, Microsoft.UI.Xaml.ElementTheme args)
        {
            try
            {
                ABI.System.EventHandlerMethods<global::Microsoft.UI.Xaml.ElementTheme, global::Microsoft.UI.Xaml.ElementTheme>.Abi_Invoke(thisPtr, MarshalInspectable<global::System.Object>.FromAbi(sender), args);
            }
            catch (Exception __exception__)
            {
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            return 0;
        }

        private static bool Initialized { get; } = Init();
    }
    internal static partial class Windows_Foundation_EventHandler_1_Double
    {
        public static bool EnsureInitialized() => Initialized;

        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(IntPtr thisPtr, IntPtr sender, double args)
        {
            try
            {
                ABI.System.EventHandlerMethods<double, double>.Abi_Invoke(thisPtr, MarshalInspectable<global::System.Object>.FromAbi(sender), args);
            }
            catch (Exception __exception__)
            {
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            return 0;
        }

        private static bool Initialized { get; } = Init();
    }
    internal static partial class Windows_Foundation_EventHandler_1_Int64
    {
        public static bool EnsureInitialized() => Initialized;

        [global::System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new global::System.Type[] { typeof(global::System.Runtime.CompilerServices.CallConvStdcall) })]
        private static int Do_Abi_Invoke(IntPtr thisPtr, IntPtr sender, long args)
        {
            try
            {
                ABI.System.EventHandlerMethods<long, long>.Abi_Invoke(thisPtr, MarshalInspectable<global::System.Object>.FromAbi(sender), args);
            }
            catch (Exception __exception__)
            {
                global::WinRT.ExceptionHelpers.SetErrorInfo(__exception__);
                return global::WinRT.ExceptionHelpers.GetHRForException(__exception__);
            }
            return 0;
        }

        private static bool Initialized { get; } = Init();
    }
}
