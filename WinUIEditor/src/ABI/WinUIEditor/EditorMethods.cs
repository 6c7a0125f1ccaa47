// Written from the member list of WinUIEditor/Editor.cs and the ABI files beside it (names, types, Guids, slot order).
#pragma warning disable CS1591

namespace ABI.WinUIEditor
{
    using global::System;
    using global::WinRT;

    // Getters of the event-args interfaces. Slots start at 6 (after IInspectable) and follow the
    // order of the members in each class's file. Each call returns an HRESULT; the value comes back
    // through the trailing pointer.
    internal static unsafe class IAutoCCancelledEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
    }
    internal static unsafe class IAutoCCharDeletedEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
    }
    internal static unsafe class IAutoCCompletedEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Ch(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static global::WinUIEditor.CompletionMethods get_ListCompletionMethod(IObjectReference _obj) { var __p = _obj.ThisPtr; global::WinUIEditor.CompletionMethods __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, global::WinUIEditor.CompletionMethods*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][8](__p, &__r), _obj); return __r; }
        internal static string get_Text(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][9](__p, &__r), _obj); return MarshalString.FromAbi(__r); } finally { MarshalString.DisposeAbi(__r); } }
        internal static global::Windows.Storage.Streams.IBuffer get_TextAsBuffer(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][10](__p, &__r), _obj); return MarshalInterface<global::Windows.Storage.Streams.IBuffer>.FromAbi(__r); } finally { MarshalInterface<global::Windows.Storage.Streams.IBuffer>.DisposeAbi(__r); } }
    }
    internal static unsafe class IAutoCSelectionEventArgsMethods
    {
        internal static Guid IID { get; } = new Guid("36C20A6F-BB6D-5C98-8D89-2F95907A15ED");
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Ch(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static global::WinUIEditor.CompletionMethods get_ListCompletionMethod(IObjectReference _obj) { var __p = _obj.ThisPtr; global::WinUIEditor.CompletionMethods __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, global::WinUIEditor.CompletionMethods*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][8](__p, &__r), _obj); return __r; }
        internal static string get_Text(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][9](__p, &__r), _obj); return MarshalString.FromAbi(__r); } finally { MarshalString.DisposeAbi(__r); } }
        internal static global::Windows.Storage.Streams.IBuffer get_TextAsBuffer(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][10](__p, &__r), _obj); return MarshalInterface<global::Windows.Storage.Streams.IBuffer>.FromAbi(__r); } finally { MarshalInterface<global::Windows.Storage.Streams.IBuffer>.DisposeAbi(__r); } }
    }
    internal static unsafe class IAutoCSelectionChangeEventArgsMethods
    {
        internal static Guid IID { get; } = new Guid("CB8A52A2-8244-52FB-8171-907920A01CC9");
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_ListType(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
        internal static string get_Text(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][8](__p, &__r), _obj); return MarshalString.FromAbi(__r); } finally { MarshalString.DisposeAbi(__r); } }
        internal static global::Windows.Storage.Streams.IBuffer get_TextAsBuffer(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][9](__p, &__r), _obj); return MarshalInterface<global::Windows.Storage.Streams.IBuffer>.FromAbi(__r); } finally { MarshalInterface<global::Windows.Storage.Streams.IBuffer>.DisposeAbi(__r); } }
    }
    internal static unsafe class ICallTipClickEventArgsMethods
    {
        internal static Guid IID { get; } = new Guid("1B7A22B2-2515-598D-9D7D-FA95CBB94392");
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class ICharAddedEventArgsMethods
    {
        internal static Guid IID { get; } = new Guid("075BD1B1-DEEA-5958-8C69-BDDB2FCB7776");
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Ch(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_CharacterSource(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IDoubleClickEventArgsMethods
    {
        internal static Guid IID { get; } = new Guid("13D2F457-599C-54E8-8E53-44676F8E3E60");
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Line(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_Modifiers(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][8](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IDwellEndEventArgsMethods
    {
        internal static Guid IID { get; } = new Guid("8818EF05-7DB9-5C73-905B-388924FBA2AC");
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_X(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
        internal static int get_Y(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][8](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IDwellStartEventArgsMethods
    {
        internal static Guid IID { get; } = new Guid("A4795D3A-C907-5A53-AC62-120047B25B58");
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_X(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
        internal static int get_Y(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][8](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IFocusInEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
    }
    internal static unsafe class IFocusOutEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
    }
    internal static unsafe class IHotSpotClickEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Modifiers(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IHotSpotDoubleClickEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Modifiers(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IHotSpotReleaseClickEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Modifiers(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IIndicatorClickEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Modifiers(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IIndicatorReleaseEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Modifiers(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IKeyEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Ch(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_Modifiers(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IMacroRecordEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_LParam(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_Message(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
        internal static int get_WParam(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][8](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IMarginClickEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Margin(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_Modifiers(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][8](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IMarginRightClickEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Margin(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_Modifiers(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][8](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IModifiedEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_AnnotationLinesAdded(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_FoldLevelNow(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
        internal static int get_FoldLevelPrev(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][8](__p, &__r), _obj); return __r; }
        internal static int get_Length(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][9](__p, &__r), _obj); return __r; }
        internal static int get_Line(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][10](__p, &__r), _obj); return __r; }
        internal static int get_LinesAdded(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][11](__p, &__r), _obj); return __r; }
        internal static int get_ModificationType(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][12](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][13](__p, &__r), _obj); return __r; }
        internal static string get_Text(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][14](__p, &__r), _obj); return MarshalString.FromAbi(__r); } finally { MarshalString.DisposeAbi(__r); } }
        internal static global::Windows.Storage.Streams.IBuffer get_TextAsBuffer(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][15](__p, &__r), _obj); return MarshalInterface<global::Windows.Storage.Streams.IBuffer>.FromAbi(__r); } finally { MarshalInterface<global::Windows.Storage.Streams.IBuffer>.DisposeAbi(__r); } }
        internal static int get_Token(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][16](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IModifyAttemptROEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
    }
    internal static unsafe class INeedShownEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Length(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IPaintedEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
    }
    internal static unsafe class ISavePointLeftEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
    }
    internal static unsafe class ISavePointReachedEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
    }
    internal static unsafe class IStyleNeededEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IURIDroppedEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static string get_Text(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][6](__p, &__r), _obj); return MarshalString.FromAbi(__r); } finally { MarshalString.DisposeAbi(__r); } }
        internal static global::Windows.Storage.Streams.IBuffer get_TextAsBuffer(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][7](__p, &__r), _obj); return MarshalInterface<global::Windows.Storage.Streams.IBuffer>.FromAbi(__r); } finally { MarshalInterface<global::Windows.Storage.Streams.IBuffer>.DisposeAbi(__r); } }
    }
    internal static unsafe class IUpdateUIEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Updated(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
    }
    internal static unsafe class IUserListSelectionEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static int get_Ch(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][6](__p, &__r), _obj); return __r; }
        internal static global::WinUIEditor.CompletionMethods get_ListCompletionMethod(IObjectReference _obj) { var __p = _obj.ThisPtr; global::WinUIEditor.CompletionMethods __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, global::WinUIEditor.CompletionMethods*, int>**)__p)[0][7](__p, &__r), _obj); return __r; }
        internal static int get_ListType(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][8](__p, &__r), _obj); return __r; }
        internal static int get_Position(IObjectReference _obj) { var __p = _obj.ThisPtr; int __r = default; Check(((delegate* unmanaged[Stdcall]<IntPtr, int*, int>**)__p)[0][9](__p, &__r), _obj); return __r; }
        internal static string get_Text(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][10](__p, &__r), _obj); return MarshalString.FromAbi(__r); } finally { MarshalString.DisposeAbi(__r); } }
        internal static global::Windows.Storage.Streams.IBuffer get_TextAsBuffer(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][11](__p, &__r), _obj); return MarshalInterface<global::Windows.Storage.Streams.IBuffer>.FromAbi(__r); } finally { MarshalInterface<global::Windows.Storage.Streams.IBuffer>.DisposeAbi(__r); } }
    }
    internal static unsafe class IZoomChangedEventArgsMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
    }
    internal static class ICallTipControlMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
    }
    internal static class IEditorBaseControlAutomationPeerMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
    }
    internal static unsafe class IEditorBaseControlAutomationPeerFactoryMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        /// <summary>
        /// Slot 6 of the factory: creates the native peer for the owner control. The returned
        /// pointer is an owned reference that the caller releases.
        /// </summary>
        internal static IntPtr CreateInstance(IObjectReference factory, global::WinUIEditor.EditorBaseControl owner)
        {
            var __p = factory.ThisPtr;
            var __owner = global::ABI.WinUIEditor.EditorBaseControl.CreateMarshaler2(owner);
            try
            {
                IntPtr __r = default;
                ExceptionHelpers.ThrowExceptionForHR(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, IntPtr*, int>**)__p)[0][6](__p, MarshalInspectable<object>.GetAbi(__owner), &__r));
                GC.KeepAlive(factory);
                return __r;
            }
            finally
            {
                MarshalInspectable<object>.DisposeMarshaler(__owner);
            }
        }
    }

    // Parts of classes that the existing files begin: ICodeEditorControlMethods (slots in the order
    // of WinUIEditor/ICodeEditorControl.cs; 9-12 are its two events), IEditorBaseControlMethods
    // (its event is 7/8) and IEditorAccessMethods (its event is 7/8).
    internal static unsafe partial class ICodeEditorControlMethods
    {
        internal static Guid IID { get; } = new Guid("1283AC1D-356C-5191-ACCA-891CBA979D38");
        private static void Check(int hr, IObjectReference obj) { ExceptionHelpers.ThrowExceptionForHR(hr); GC.KeepAlive(obj); }
        internal static global::WinUIEditor.Editor get_Editor(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][6](__p, &__r), _obj); return global::ABI.WinUIEditor.Editor.FromAbi(__r); } finally { MarshalInspectable<object>.DisposeAbi(__r); } }
        internal static string get_HighlightingLanguage(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][7](__p, &__r), _obj); return MarshalString.FromAbi(__r); } finally { MarshalString.DisposeAbi(__r); } }
        internal static void set_HighlightingLanguage(IObjectReference _obj, string value) { var __p = _obj.ThisPtr; IntPtr __s0 = default; try { __s0 = MarshalString.FromManaged(value); Check(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, int>**)__p)[0][8](__p, __s0), _obj); } finally { MarshalString.DisposeAbi(__s0); } }
        internal static void ApplyDefaultsToDocument(IObjectReference _obj) { var __p = _obj.ThisPtr; Check(((delegate* unmanaged[Stdcall]<IntPtr, int>**)__p)[0][13](__p), _obj); }
        internal static void ResetLexer(IObjectReference _obj) { var __p = _obj.ThisPtr; Check(((delegate* unmanaged[Stdcall]<IntPtr, int>**)__p)[0][14](__p), _obj); }
    }
    internal static unsafe partial class IEditorBaseControlMethods
    {
        // The code gives no IID for this interface, so none is made up: calls through it can't reach the native control.
        internal static Guid IID { get; } = Guid.Empty;
        internal static global::WinUIEditor.Editor get_Editor(IObjectReference _obj) { var __p = _obj.ThisPtr; IntPtr __r = default; try { ExceptionHelpers.ThrowExceptionForHR(((delegate* unmanaged[Stdcall]<IntPtr, IntPtr*, int>**)__p)[0][6](__p, &__r)); GC.KeepAlive(_obj); return global::ABI.WinUIEditor.Editor.FromAbi(__r); } finally { MarshalInspectable<object>.DisposeAbi(__r); } }
    }
    public static unsafe partial class IEditorAccessMethods
    {
        public static Guid IID { get; } = new Guid("B7121507-7A58-5CC2-8D40-534160D20A05");
        public static long SendMessage(IObjectReference _obj, global::WinUIEditor.ScintillaMessage message, ulong wParam, long lParam) { var __p = _obj.ThisPtr; long __r = default; ExceptionHelpers.ThrowExceptionForHR(((delegate* unmanaged[Stdcall]<IntPtr, global::WinUIEditor.ScintillaMessage, ulong, long, long*, int>**)__p)[0][6](__p, message, wParam, lParam, &__r)); GC.KeepAlive(_obj); return __r; }
    }
}
