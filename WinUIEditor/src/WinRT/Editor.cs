/*
 * Supplies one event-source class per WinUIEditor handler delegate, each linking managed
 * subscriptions to a native WinRT event. Every class is built from a native object reference,
 * native add and remove function pointers and an index, and hands all four unchanged to the
 * library base class EventSource. The base class takes per-object state from
 * CreateEventSourceState and the single delegate given to native code from GetEventInvoke. It
 * turns that delegate into its ABI form with CreateMarshaler. The forwarding delegate reads
 * TargetDelegate on every call, so managed handlers are reached through it rather than being
 * registered natively one by one.
 */
using System;
using System.Runtime.InteropServices.Marshalling;
using WinRT;
using WinRT.Interop;

#nullable enable

#pragma warning disable 169 // The field 'xxx' is never used
#pragma warning disable 414 // The field 'xxx' is assigned but its value is never used
#pragma warning disable 649 // Field 'xxx' is never assigned to
#pragma warning disable CS0169
#pragma warning disable CS0649
#pragma warning disable CA1416
#pragma warning disable CS0169
#pragma warning disable CS0649
#pragma warning disable CA1416

namespace WinRT
{
    /// <summary>
    /// Event source for NeedShownHandler; beyond the base class it only chooses the handler's ABI
    /// marshaler and the EventState type below.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_NeedShownHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.NeedShownHandler>
    {
        /// <summary>
        /// addHandler takes the native object pointer, the marshaled delegate pointer and an out
        /// token, and removeHandler takes the object pointer and that token; both return an int
        /// status, and index is passed on unchanged.
        /// </summary>
        internal unsafe _EventSource_global__WinUIEditor_NeedShownHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.NeedShownHandler handler)
        {
            return global::ABI.WinUIEditor.NeedShownHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.NeedShownHandler> CreateEventSourceState()
        {
            // The state is keyed on the native pointer of the object reference, not on the managed
            // wrapper, together with Index.
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.NeedShownHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.NeedShownHandler GetEventInvoke()
            {
                return new global::WinUIEditor.NeedShownHandler((sender, args) =>
                {
                    // TargetDelegate is read once into a local, so a handler removed on another
                    // thread between the null check and the call cannot become a null invocation.
                    var __targetDelegate = TargetDelegate;
                    if (__targetDelegate != null)
                    {
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Same bridge for UpdateUIHandler; only the delegate type and its ABI helper differ from the
    /// other sources here.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_UpdateUIHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.UpdateUIHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_UpdateUIHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.UpdateUIHandler handler)
        {
            // CreateMarshaler2 yields an ObjectReferenceValue holding the ABI form of the handler,
            // which is the form the native add function receives.
            return global::ABI.WinUIEditor.UpdateUIHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.UpdateUIHandler> CreateEventSourceState()
        {
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        /// <summary>
        /// The suppression only silences an IDE style hint; WinRTExposedType marks the nested state
        /// type for the WinRT runtime support.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.UpdateUIHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.UpdateUIHandler GetEventInvoke()
            {
                // One forwarding delegate stands in for all subscribers: native code holds this
                // wrapper, and managed handlers are looked up through TargetDelegate at call time,
                // so changes to TargetDelegate take effect without building a new delegate.
                return new global::WinUIEditor.UpdateUIHandler((sender, args) =>
                {
                    var __targetDelegate = TargetDelegate;
                    if (__targetDelegate != null)
                    {
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Links CallTipClickHandler subscriptions to the native event whose add and remove entry
    /// points are given to the constructor.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_CallTipClickHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.CallTipClickHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_CallTipClickHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.CallTipClickHandler handler)
        {
            return global::ABI.WinUIEditor.CallTipClickHandler.CreateMarshaler2(handler);
        }

        /// <summary>
        /// Called by the base class when it needs per-object state; this override builds a new
        /// EventState on each call instead of caching one.
        /// </summary>
        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.CallTipClickHandler> CreateEventSourceState()
        {
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.CallTipClickHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.CallTipClickHandler GetEventInvoke()
            {
                return new global::WinUIEditor.CallTipClickHandler((sender, args) =>
                {
                    var __targetDelegate = TargetDelegate;
                    // When no managed handler is attached, for example after the last one was
                    // removed, the native call is ignored and nothing is raised.
                    if (__targetDelegate != null)
                    {
                        // sender and args are passed through exactly as the native call supplied
                        // them, with no conversion in this lambda.
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Event source for MacroRecordHandler, built the same way as the others in this file.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_MacroRecordHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.MacroRecordHandler>
    {
        /// <summary>
        /// The constructor is unsafe only because it takes unmanaged Stdcall function pointers; it
        /// stores nothing itself and forwards all four arguments to the base class.
        /// </summary>
        internal unsafe _EventSource_global__WinUIEditor_MacroRecordHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.MacroRecordHandler handler)
        {
            return global::ABI.WinUIEditor.MacroRecordHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.MacroRecordHandler> CreateEventSourceState()
        {
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.MacroRecordHandler>
        {
            /// <summary>
            /// EventState needs only the raw native pointer and the index, both taken from the
            /// owning event source.
            /// </summary>
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.MacroRecordHandler GetEventInvoke()
            {
                // The lambda reads TargetDelegate through this EventState instance, so the
                // delegate stays tied to this one state.
                return new global::WinUIEditor.MacroRecordHandler((sender, args) =>
                {
                    var __targetDelegate = TargetDelegate;
                    if (__targetDelegate != null)
                    {
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Event source for ZoomChangedHandler, differing from its neighbours only in delegate type.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_ZoomChangedHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.ZoomChangedHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_ZoomChangedHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.ZoomChangedHandler handler)
        {
            // Marshaling is left to the ABI helper of ZoomChangedHandler, so this class never
            // handles raw delegate pointers itself.
            return global::ABI.WinUIEditor.ZoomChangedHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.ZoomChangedHandler> CreateEventSourceState()
        {
            // ObjectReference.ThisPtr is the native interface pointer held by the reference passed
            // in at construction.
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.ZoomChangedHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.ZoomChangedHandler GetEventInvoke()
            {
                return new global::WinUIEditor.ZoomChangedHandler((sender, args) =>
                {
                    // Copying TargetDelegate to a local and testing it covers both an empty
                    // subscriber list and a removal on another thread.
                    var __targetDelegate = TargetDelegate;
                    if (__targetDelegate != null)
                    {
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Event source for IndicatorClickHandler in the same pattern as the rest of the file.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_IndicatorClickHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.IndicatorClickHandler>
    {
        /// <summary>
        /// The add function writes an EventRegistrationToken through the pointer argument, and the
        /// remove function later takes that token by value to detach the same registration.
        /// </summary>
        internal unsafe _EventSource_global__WinUIEditor_IndicatorClickHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.IndicatorClickHandler handler)
        {
            return global::ABI.WinUIEditor.IndicatorClickHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.IndicatorClickHandler> CreateEventSourceState()
        {
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.IndicatorClickHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.IndicatorClickHandler GetEventInvoke()
            {
                // The wrapper has the exact IndicatorClickHandler type because CreateMarshaler in
                // this class accepts only that type.
                return new global::WinUIEditor.IndicatorClickHandler((sender, args) =>
                {
                    var __targetDelegate = TargetDelegate;
                    // A null TargetDelegate is a normal state here, not an error, so the callback
                    // returns without doing anything.
                    if (__targetDelegate != null)
                    {
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Event source for PaintedHandler; like the others it keeps no fields of its own.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_PaintedHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.PaintedHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_PaintedHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.PaintedHandler handler)
        {
            // The marshaler comes from the ABI side of PaintedHandler, matching the delegate type
            // this source is declared with.
            return global::ABI.WinUIEditor.PaintedHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.PaintedHandler> CreateEventSourceState()
        {
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        /// <summary>
        /// The state class is private and sealed, so only this event source creates it.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.PaintedHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.PaintedHandler GetEventInvoke()
            {
                return new global::WinUIEditor.PaintedHandler((sender, args) =>
                {
                    // A single read of TargetDelegate means the null check and the call use the
                    // same delegate even if subscribers change meanwhile.
                    var __targetDelegate = TargetDelegate;
                    if (__targetDelegate != null)
                    {
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Event source for ModifiedHandler.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_ModifiedHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.ModifiedHandler>
    {
        /// <summary>
        /// The four constructor arguments must describe the same native event: the object reference
        /// owns the pointer the add and remove functions are called with.
        /// </summary>
        internal unsafe _EventSource_global__WinUIEditor_ModifiedHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.ModifiedHandler handler)
        {
            return global::ABI.WinUIEditor.ModifiedHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.ModifiedHandler> CreateEventSourceState()
        {
            // ThisPtr is taken at the moment state is created, from the reference the source was
            // built with.
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.ModifiedHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.ModifiedHandler GetEventInvoke()
            {
                // The returned delegate is what native code calls; it holds no handler itself and
                // only forwards to TargetDelegate.
                return new global::WinUIEditor.ModifiedHandler((sender, args) =>
                {
                    var __targetDelegate = TargetDelegate;
                    if (__targetDelegate != null)
                    {
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Event source for AutoCCancelledHandler, the same bridge with a different delegate type.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_AutoCCancelledHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCancelledHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_AutoCCancelledHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.AutoCCancelledHandler handler)
        {
            // Returning the ABI marshaler value lets the base class pass a native-callable form of
            // the handler to addHandler.
            return global::ABI.WinUIEditor.AutoCCancelledHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.AutoCCancelledHandler> CreateEventSourceState()
        {
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.AutoCCancelledHandler>
        {
            /// <summary>
            /// The constructor only forwards its arguments; all state lives in the base
            /// EventSourceState.
            /// </summary>
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.AutoCCancelledHandler GetEventInvoke()
            {
                return new global::WinUIEditor.AutoCCancelledHandler((sender, args) =>
                {
                    var __targetDelegate = TargetDelegate;
                    // No handler attached means the native notification is silently dropped.
                    if (__targetDelegate != null)
                    {
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Event source for KeyHandler.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_KeyHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.KeyHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_KeyHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.KeyHandler handler)
        {
            // CreateMarshaler must use the KeyHandler ABI helper; another delegate's helper would
            // not match the declared type.
            return global::ABI.WinUIEditor.KeyHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.KeyHandler> CreateEventSourceState()
        {
            // Each call hands the base class a new state bound to the current native pointer and
            // Index.
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.KeyHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.KeyHandler GetEventInvoke()
            {
                // Arguments go straight to TargetDelegate, so managed subscribers see the same
                // sender and args objects this lambda receives.
                return new global::WinUIEditor.KeyHandler((sender, args) =>
                {
                    var __targetDelegate = TargetDelegate;
                    if (__targetDelegate != null)
                    {
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Event source for SavePointReachedHandler.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_SavePointReachedHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.SavePointReachedHandler>
    {
        /// <summary>
        /// Index reaches the base class and, through CreateEventSourceState, each EventState
        /// unchanged.
        /// </summary>
        internal unsafe _EventSource_global__WinUIEditor_SavePointReachedHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.SavePointReachedHandler handler)
        {
            return global::ABI.WinUIEditor.SavePointReachedHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.SavePointReachedHandler> CreateEventSourceState()
        {
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        /// <summary>
        /// The attributes are the same as on every EventState in this file: one silences a style
        /// hint, the other marks the type for the WinRT runtime support.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.SavePointReachedHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.SavePointReachedHandler GetEventInvoke()
            {
                return new global::WinUIEditor.SavePointReachedHandler((sender, args) =>
                {
                    // Reading TargetDelegate once avoids a second read that could see null after
                    // the check passed.
                    var __targetDelegate = TargetDelegate;
                    if (__targetDelegate != null)
                    {
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Event source for HotSpotClickHandler.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_HotSpotClickHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotClickHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_HotSpotClickHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.HotSpotClickHandler handler)
        {
            // The ABI helper of HotSpotClickHandler produces the marshaled form handed to native
            // code.
            return global::ABI.WinUIEditor.HotSpotClickHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.HotSpotClickHandler> CreateEventSourceState()
        {
            // The EventState built here is the one whose GetEventInvoke supplies the delegate
            // given to native code.
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.HotSpotClickHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.HotSpotClickHandler GetEventInvoke()
            {
                return new global::WinUIEditor.HotSpotClickHandler((sender, args) =>
                {
                    var __targetDelegate = TargetDelegate;
                    // When TargetDelegate is null the event is dropped instead of throwing.
                    if (__targetDelegate != null)
                    {
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Event source for UserListSelectionHandler.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_UserListSelectionHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.UserListSelectionHandler>
    {
        /// <summary>
        /// Function pointers use the Stdcall convention to match the native entry points they point
        /// to.
        /// </summary>
        internal unsafe _EventSource_global__WinUIEditor_UserListSelectionHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.UserListSelectionHandler handler)
        {
            return global::ABI.WinUIEditor.UserListSelectionHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.UserListSelectionHandler> CreateEventSourceState()
        {
            // State pairs the native pointer with Index so that each state refers to one native
            // object.
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.UserListSelectionHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.UserListSelectionHandler GetEventInvoke()
            {
                // Wrapping the call in a lambda keeps the delegate given to native code fixed
                // while the set of managed handlers behind TargetDelegate changes.
                return new global::WinUIEditor.UserListSelectionHandler((sender, args) =>
                {
                    var __targetDelegate = TargetDelegate;
                    if (__targetDelegate != null)
                    {
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Event source for FocusInHandler.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_FocusInHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.FocusInHandler>
    {
        internal unsafe _EventSource_global__WinUIEditor_FocusInHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.FocusInHandler handler)
        {
            // The marshaled value comes from the FocusInHandler ABI type, so delegate and
            // marshaler stay in step.
            return global::ABI.WinUIEditor.FocusInHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.FocusInHandler> CreateEventSourceState()
        {
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.FocusInHandler>
        {
            /// <summary>
            /// The EventState constructor passes the native pointer and index to the base state
            /// without checking them.
            /// </summary>
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.FocusInHandler GetEventInvoke()
            {
                return new global::WinUIEditor.FocusInHandler((sender, args) =>
                {
                    var __targetDelegate = TargetDelegate;
                    // The null test covers the time after every managed handler has been removed.
                    if (__targetDelegate != null)
                    {
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }

    /// <summary>
    /// Event source for DoubleClickHandler, the last of the same bridges in this file.
    /// </summary>
    internal sealed class _EventSource_global__WinUIEditor_DoubleClickHandler : ABI.WinRT.Interop.EventSource<global::WinUIEditor.DoubleClickHandler>
    {
        /// <summary>
        /// The base class receives the object reference together with both native function
        /// pointers, so subscribing and unsubscribing go through the entry points passed here.
        /// </summary>
        internal unsafe _EventSource_global__WinUIEditor_DoubleClickHandler(
            WinRT.IObjectReference obj,
            delegate* unmanaged[Stdcall]<IntPtr, IntPtr, EventRegistrationToken*, int> addHandler,
            delegate* unmanaged[Stdcall]<IntPtr, EventRegistrationToken, int> removeHandler,
            int index)
            : base(obj, addHandler, removeHandler, index) { }

        protected override ObjectReferenceValue CreateMarshaler(global::WinUIEditor.DoubleClickHandler handler)
        {
            return global::ABI.WinUIEditor.DoubleClickHandler.CreateMarshaler2(handler);
        }

        protected override ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.DoubleClickHandler> CreateEventSourceState()
        {
            // State creation reads ObjectReference.ThisPtr and Index from the base class, the same
            // values the constructor supplied.
            return new EventState(ObjectReference.ThisPtr, Index);
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0008:Use explicit type", Justification = "Generated ABI type names are not easily known in advance and vary (e.g. pointers for blittable types, ABI struct names, etc).")]
        [WinRTExposedType]
        private sealed class EventState : ABI.WinRT.Interop.EventSourceState<global::WinUIEditor.DoubleClickHandler>
        {
            public EventState(IntPtr obj, int index) : base(obj, index) { }

            protected override global::WinUIEditor.DoubleClickHandler GetEventInvoke()
            {
                // Managed subscribers are reached only through TargetDelegate, read fresh on each
                // native call.
                return new global::WinUIEditor.DoubleClickHandler((sender, args) =>
                {
                    var __targetDelegate = TargetDelegate;
                    if (__targetDelegate != null)
                    {
                        // The call runs synchronously on whichever thread native code raised the
                        // event on.
                        __targetDelegate(sender, args);
                    }
                });
            }
        }
    }
}
