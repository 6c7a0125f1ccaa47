/*
 * Supplies, for each of 32 editor events, one shared event-source object per managed wrapper,
 * built on first request from two native function pointers read out of the wrapped interface's
 * vtable. Every event uses the same four pieces: a volatile static field holding a
 * ConditionalWeakTable, a Make method that installs that table once with
 * Interlocked.CompareExchange, a property that returns the table and creates it on first use, and
 * a Get_ method that finds or creates the entry keyed by the caller's wrapper object. The Get_
 * methods take the interface reference that supplies the native pointer and the object the cached
 * source belongs to. An entry goes away once its key object is collected. No call order is
 * required, because every table and every entry is created lazily on first access from any thread.
 */
#pragma warning disable 649 // addition of marshaler types that we aren't using
#pragma warning disable 169 // generic instantiation that we aren't using
#pragma warning disable 1591 // publicly visible type or member doc comments
#pragma warning disable 1573 // param doc comments

namespace ABI.WinUIEditor {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;
    using global::System.Runtime.InteropServices.Marshalling;
    using global::WinRT;
    
    internal static unsafe partial class IEditorMethods
    {
        /// <summary>
        /// Stays null until the first AutoCCancelled lookup. It is volatile so that a thread
        /// reading it gets the table reference published by another thread's CompareExchange, not a
        /// stale null.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCancelledHandler>> _AutoCCancelled_;
        /// <summary>
        /// Installs a new table only if the field is still null, then reads the field again instead
        /// of returning its own instance. When two threads race, both allocate a table, one
        /// CompareExchange wins, and both threads return the winning table. Every caller therefore
        /// shares one table, and the losing allocation is simply dropped.
        /// </summary>
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCancelledHandler>> MakeAutoCCancelledTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _AutoCCancelled_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCancelledHandler>>(), null);
            return _AutoCCancelled_;
        }
        /// <summary>
        /// The fast path is a single volatile read. Only the first access, or a few concurrent
        /// first accesses, reach MakeAutoCCancelledTable.
        /// </summary>
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCancelledHandler>> _AutoCCancelled => _AutoCCancelled_ ?? MakeAutoCCancelledTable();
        /// <summary>
        /// Returns the single event source tied to _thisObj and creates it on the first call for
        /// that object. The table holds _thisObj weakly, so the source lives at least as long as
        /// _thisObj and needs no explicit removal. A null _thisObj makes GetValue throw
        /// ArgumentNullException. The factory captures _obj, so a later call with the same _thisObj
        /// but a different _obj still returns the source built from the first _obj.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCancelledHandler> Get_AutoCCancelled2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            // GetValue runs the callback only when _thisObj has no entry yet. In a race the
            // callback may run on more than one thread, but only one result is stored, and every
            // caller receives that stored result. The key parameter goes unused because _obj
            // already identifies the native interface.
            return _AutoCCancelled.GetValue(_thisObj, (key) =>
            {
                // ThisPtr is read only while the entry is being created. The vtable entries below
                // are fetched once, at that moment, and are not read again on later lookups for
                // the same object.
                var thisPtr = _obj.ThisPtr;
                // thisPtr is treated as a pointer to a vtable pointer. [0] dereferences the
                // object's first word to reach the vtable, and [54] and [55] select two adjacent
                // entries. The first signature takes the interface pointer, a handler pointer and
                // an out EventRegistrationToken. The second takes the interface pointer and a
                // token. Both use stdcall and return an int status. The last argument, 0, is this
                // event's own number; the numbers run from 0 through 31 in the order the events
                // appear in this class.
                return new global::WinRT._EventSource_global__WinUIEditor_AutoCCancelledHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][54],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][55],
                    0);
            });
        }

        /// <summary>
        /// This is a separate table from the one for AutoCCancelled. A wrapper that uses both
        /// events therefore has one entry in each table, and the two entries never interfere.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCharDeletedHandler>> _AutoCCharDeleted_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCharDeletedHandler>> MakeAutoCCharDeletedTable()
        {
            // Passing null as the comparand means the exchange happens only on the very first
            // successful call. After that the field never changes again for the life of the
            // process.
            global::System.Threading.Interlocked.CompareExchange(ref _AutoCCharDeleted_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCharDeletedHandler>>(), null);
            return _AutoCCharDeleted_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCharDeletedHandler>> _AutoCCharDeleted => _AutoCCharDeleted_ ?? MakeAutoCCharDeletedTable();
        /// <summary>
        /// Works like Get_AutoCCancelled2 but caches AutoCCharDeleted sources. Repeated calls with
        /// the same wrapper return the same instance, so both handlers and tokens stay attached to
        /// one source.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCharDeletedHandler> Get_AutoCCharDeleted2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _AutoCCharDeleted.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // For AutoCCharDeleted, with vtable base V, the two pointers are V[56] and V[57],
                // and the event passes 1 as its number. The two entries are adjacent, and the
                // lower one is even, which holds for every event in this class.
                return new global::WinRT._EventSource_global__WinUIEditor_AutoCCharDeletedHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][56],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][57],
                    1);
            });
        }

        /// <summary>
        /// Like every table field here, it is written only through CompareExchange in its Make
        /// method and is read through the property that follows.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCompletedHandler>> _AutoCCompleted_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCompletedHandler>> MakeAutoCCompletedTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _AutoCCompleted_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCompletedHandler>>(), null);
            return _AutoCCompleted_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCompletedHandler>> _AutoCCompleted => _AutoCCompleted_ ?? MakeAutoCCompletedTable();
        /// <summary>
        /// Returns the cached AutoCCompleted source for _thisObj. On a miss it builds one from the
        /// current ThisPtr of _obj.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCCompletedHandler> Get_AutoCCompleted2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _AutoCCompleted.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // The slots are 64 and 65, and the number is 2. The slots do not follow the order
                // of the events: AutoCCompleted comes third here, yet it uses higher slots than
                // AutoCSelection, which comes fourth and uses 48 and 49.
                return new global::WinRT._EventSource_global__WinUIEditor_AutoCCompletedHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][64],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][65],
                    2);
            });
        }

        /// <summary>
        /// Holds one entry per live wrapper that has asked for the AutoCSelection source. Entries
        /// whose wrapper has been collected drop out without any code in this class.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCSelectionHandler>> _AutoCSelection_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCSelectionHandler>> MakeAutoCSelectionTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _AutoCSelection_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCSelectionHandler>>(), null);
            return _AutoCSelection_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCSelectionHandler>> _AutoCSelection => _AutoCSelection_ ?? MakeAutoCSelectionTable();
        /// <summary>
        /// Same lookup-or-create flow as the other Get_ methods, applied to AutoCSelection.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCSelectionHandler> Get_AutoCSelection2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _AutoCSelection.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This reads vtable entries 48 and 49 and passes 3. A wrong index here would bind
                // the source to another event's entries, or to a member with a different
                // signature, and the stdcall call through that pointer would not match.
                return new global::WinRT._EventSource_global__WinUIEditor_AutoCSelectionHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][48],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][49],
                    3);
            });
        }

        /// <summary>
        /// Initialised lazily, like the others, so a process that never asks for
        /// AutoCSelectionChange allocates no table for it.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCSelectionChangeHandler>> _AutoCSelectionChange_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCSelectionChangeHandler>> MakeAutoCSelectionChangeTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _AutoCSelectionChange_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCSelectionChangeHandler>>(), null);
            return _AutoCSelectionChange_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCSelectionChangeHandler>> _AutoCSelectionChange => _AutoCSelectionChange_ ?? MakeAutoCSelectionChangeTable();
        /// <summary>
        /// Looks up or creates the AutoCSelectionChange source tied to _thisObj.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.AutoCSelectionChangeHandler> Get_AutoCSelectionChange2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _AutoCSelectionChange.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 68 and 69, the highest pair in this class, and passes 4.
                return new global::WinRT._EventSource_global__WinUIEditor_AutoCSelectionChangeHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][68],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][69],
                    4);
            });
        }

        /// <summary>
        /// Lazy, volatile table for CallTipClick sources, keyed weakly by wrapper object.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.CallTipClickHandler>> _CallTipClick_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.CallTipClickHandler>> MakeCallTipClickTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _CallTipClick_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.CallTipClickHandler>>(), null);
            return _CallTipClick_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.CallTipClickHandler>> _CallTipClick => _CallTipClick_ ?? MakeCallTipClickTable();
        /// <summary>
        /// Returns the CallTipClick source for _thisObj and creates it on the first request.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.CallTipClickHandler> Get_CallTipClick2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _CallTipClick.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 46 and 47, with number 5. The cast reads the vtable through
                // the raw pointer, which is why the class is declared unsafe.
                return new global::WinRT._EventSource_global__WinUIEditor_CallTipClickHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][46],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][47],
                    5);
            });
        }

        /// <summary>
        /// Table field for CharAdded. It is null until MakeCharAddedTable runs once.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.CharAddedHandler>> _CharAdded_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.CharAddedHandler>> MakeCharAddedTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _CharAdded_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.CharAddedHandler>>(), null);
            return _CharAdded_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.CharAddedHandler>> _CharAdded => _CharAdded_ ?? MakeCharAddedTable();
        /// <summary>
        /// Returns the one CharAdded source per wrapper. Two wrappers that share the same _obj
        /// still get two separate sources, because the key is _thisObj, not _obj.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.CharAddedHandler> Get_CharAdded2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _CharAdded.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 8 and 9 and number 6. The vtable pointer is fetched from
                // thisPtr afresh inside this callback, so the entries come from whatever object
                // _obj points to at creation time.
                return new global::WinRT._EventSource_global__WinUIEditor_CharAddedHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][8],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][9],
                    6);
            });
        }

        /// <summary>
        /// Table field for DoubleClick sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.DoubleClickHandler>> _DoubleClick_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.DoubleClickHandler>> MakeDoubleClickTable()
        {
            // Same single-winner publication as the other Make methods. If several threads call it
            // at once, all of them leave with the same table.
            global::System.Threading.Interlocked.CompareExchange(ref _DoubleClick_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.DoubleClickHandler>>(), null);
            return _DoubleClick_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.DoubleClickHandler>> _DoubleClick => _DoubleClick_ ?? MakeDoubleClickTable();
        /// <summary>
        /// Lookup-or-create for the DoubleClick source of _thisObj.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.DoubleClickHandler> Get_DoubleClick2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _DoubleClick.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 18 and 19 and passes 7.
                return new global::WinRT._EventSource_global__WinUIEditor_DoubleClickHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][18],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][19],
                    7);
            });
        }

        /// <summary>
        /// Table field for DwellEnd sources, created on first use.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.DwellEndHandler>> _DwellEnd_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.DwellEndHandler>> MakeDwellEndTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _DwellEnd_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.DwellEndHandler>>(), null);
            return _DwellEnd_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.DwellEndHandler>> _DwellEnd => _DwellEnd_ ?? MakeDwellEndTable();
        /// <summary>
        /// Returns the DwellEnd source for _thisObj.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.DwellEndHandler> Get_DwellEnd2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _DwellEnd.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 38 and 39, with number 8. DwellEnd is listed before
                // DwellStart, yet its slots are two higher than DwellStart's 36 and 37.
                return new global::WinRT._EventSource_global__WinUIEditor_DwellEndHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][38],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][39],
                    8);
            });
        }

        /// <summary>
        /// Table field for DwellStart sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.DwellStartHandler>> _DwellStart_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.DwellStartHandler>> MakeDwellStartTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _DwellStart_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.DwellStartHandler>>(), null);
            return _DwellStart_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.DwellStartHandler>> _DwellStart => _DwellStart_ ?? MakeDwellStartTable();
        /// <summary>
        /// Returns the DwellStart source for _thisObj and creates it on the first call.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.DwellStartHandler> Get_DwellStart2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _DwellStart.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 36 and 37 and passes 9.
                return new global::WinRT._EventSource_global__WinUIEditor_DwellStartHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][36],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][37],
                    9);
            });
        }

        /// <summary>
        /// Table field for FocusIn sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.FocusInHandler>> _FocusIn_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.FocusInHandler>> MakeFocusInTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _FocusIn_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.FocusInHandler>>(), null);
            return _FocusIn_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.FocusInHandler>> _FocusIn => _FocusIn_ ?? MakeFocusInTable();
        /// <summary>
        /// Lookup-or-create for FocusIn.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.FocusInHandler> Get_FocusIn2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _FocusIn.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 60 and 61, with number 10. FocusIn and FocusOut sit on
                // consecutive pairs, 60 to 63.
                return new global::WinRT._EventSource_global__WinUIEditor_FocusInHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][60],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][61],
                    10);
            });
        }

        /// <summary>
        /// Table field for FocusOut sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.FocusOutHandler>> _FocusOut_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.FocusOutHandler>> MakeFocusOutTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _FocusOut_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.FocusOutHandler>>(), null);
            return _FocusOut_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.FocusOutHandler>> _FocusOut => _FocusOut_ ?? MakeFocusOutTable();
        /// <summary>
        /// Returns the FocusOut source for _thisObj.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.FocusOutHandler> Get_FocusOut2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _FocusOut.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 62 and 63 and passes 11.
                return new global::WinRT._EventSource_global__WinUIEditor_FocusOutHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][62],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][63],
                    11);
            });
        }

        /// <summary>
        /// Table field for HotSpotClick sources, one entry per live wrapper.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotClickHandler>> _HotSpotClick_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotClickHandler>> MakeHotSpotClickTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _HotSpotClick_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotClickHandler>>(), null);
            return _HotSpotClick_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotClickHandler>> _HotSpotClick => _HotSpotClick_ ?? MakeHotSpotClickTable();
        /// <summary>
        /// Lookup-or-create for HotSpotClick.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotClickHandler> Get_HotSpotClick2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _HotSpotClick.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 42 and 43, with number 12.
                return new global::WinRT._EventSource_global__WinUIEditor_HotSpotClickHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][42],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][43],
                    12);
            });
        }

        /// <summary>
        /// Table field for HotSpotDoubleClick sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotDoubleClickHandler>> _HotSpotDoubleClick_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotDoubleClickHandler>> MakeHotSpotDoubleClickTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _HotSpotDoubleClick_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotDoubleClickHandler>>(), null);
            return _HotSpotDoubleClick_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotDoubleClickHandler>> _HotSpotDoubleClick => _HotSpotDoubleClick_ ?? MakeHotSpotDoubleClickTable();
        /// <summary>
        /// Returns the HotSpotDoubleClick source for _thisObj.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotDoubleClickHandler> Get_HotSpotDoubleClick2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _HotSpotDoubleClick.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 44 and 45 and passes 13, directly after HotSpotClick's pair.
                return new global::WinRT._EventSource_global__WinUIEditor_HotSpotDoubleClickHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][44],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][45],
                    13);
            });
        }

        /// <summary>
        /// Table field for HotSpotReleaseClick sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotReleaseClickHandler>> _HotSpotReleaseClick_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotReleaseClickHandler>> MakeHotSpotReleaseClickTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _HotSpotReleaseClick_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotReleaseClickHandler>>(), null);
            return _HotSpotReleaseClick_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotReleaseClickHandler>> _HotSpotReleaseClick => _HotSpotReleaseClick_ ?? MakeHotSpotReleaseClickTable();
        /// <summary>
        /// Lookup-or-create for HotSpotReleaseClick.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.HotSpotReleaseClickHandler> Get_HotSpotReleaseClick2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _HotSpotReleaseClick.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 58 and 59, with number 14. Unlike the other two hot-spot
                // events, its pair does not sit next to 42 to 45.
                return new global::WinRT._EventSource_global__WinUIEditor_HotSpotReleaseClickHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][58],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][59],
                    14);
            });
        }

        /// <summary>
        /// Table field for IndicatorClick sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.IndicatorClickHandler>> _IndicatorClick_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.IndicatorClickHandler>> MakeIndicatorClickTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _IndicatorClick_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.IndicatorClickHandler>>(), null);
            return _IndicatorClick_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.IndicatorClickHandler>> _IndicatorClick => _IndicatorClick_ ?? MakeIndicatorClickTable();
        /// <summary>
        /// Returns the IndicatorClick source for _thisObj and creates it once per wrapper.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.IndicatorClickHandler> Get_IndicatorClick2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _IndicatorClick.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 50 and 51 and passes 15.
                return new global::WinRT._EventSource_global__WinUIEditor_IndicatorClickHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][50],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][51],
                    15);
            });
        }

        /// <summary>
        /// Table field for IndicatorRelease sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.IndicatorReleaseHandler>> _IndicatorRelease_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.IndicatorReleaseHandler>> MakeIndicatorReleaseTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _IndicatorRelease_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.IndicatorReleaseHandler>>(), null);
            return _IndicatorRelease_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.IndicatorReleaseHandler>> _IndicatorRelease => _IndicatorRelease_ ?? MakeIndicatorReleaseTable();
        /// <summary>
        /// Lookup-or-create for IndicatorRelease.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.IndicatorReleaseHandler> Get_IndicatorRelease2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _IndicatorRelease.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 52 and 53, with number 16.
                return new global::WinRT._EventSource_global__WinUIEditor_IndicatorReleaseHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][52],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][53],
                    16);
            });
        }

        /// <summary>
        /// Table field for Key sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.KeyHandler>> _Key_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.KeyHandler>> MakeKeyTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _Key_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.KeyHandler>>(), null);
            return _Key_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.KeyHandler>> _Key => _Key_ ?? MakeKeyTable();
        /// <summary>
        /// Returns the Key source for _thisObj. The lambda's parameter is also named key but is
        /// unrelated to this event and goes unused.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.KeyHandler> Get_Key2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _Key.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 16 and 17 and passes 17. Here the number happens to equal the
                // second slot index, which shows that the two values are independent and must not
                // be swapped when this block is edited.
                return new global::WinRT._EventSource_global__WinUIEditor_KeyHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][16],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][17],
                    17);
            });
        }

        /// <summary>
        /// Table field for MacroRecord sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.MacroRecordHandler>> _MacroRecord_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.MacroRecordHandler>> MakeMacroRecordTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _MacroRecord_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.MacroRecordHandler>>(), null);
            return _MacroRecord_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.MacroRecordHandler>> _MacroRecord => _MacroRecord_ ?? MakeMacroRecordTable();
        /// <summary>
        /// Lookup-or-create for MacroRecord.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.MacroRecordHandler> Get_MacroRecord2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _MacroRecord.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 24 and 25, with number 18.
                return new global::WinRT._EventSource_global__WinUIEditor_MacroRecordHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][24],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][25],
                    18);
            });
        }

        /// <summary>
        /// Table field for MarginClick sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.MarginClickHandler>> _MarginClick_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.MarginClickHandler>> MakeMarginClickTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _MarginClick_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.MarginClickHandler>>(), null);
            return _MarginClick_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.MarginClickHandler>> _MarginClick => _MarginClick_ ?? MakeMarginClickTable();
        /// <summary>
        /// Returns the MarginClick source for _thisObj.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.MarginClickHandler> Get_MarginClick2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _MarginClick.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 26 and 27 and passes 19.
                return new global::WinRT._EventSource_global__WinUIEditor_MarginClickHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][26],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][27],
                    19);
            });
        }

        /// <summary>
        /// Table field for MarginRightClick sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.MarginRightClickHandler>> _MarginRightClick_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.MarginRightClickHandler>> MakeMarginRightClickTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _MarginRightClick_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.MarginRightClickHandler>>(), null);
            return _MarginRightClick_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.MarginRightClickHandler>> _MarginRightClick => _MarginRightClick_ ?? MakeMarginRightClickTable();
        /// <summary>
        /// Lookup-or-create for MarginRightClick.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.MarginRightClickHandler> Get_MarginRightClick2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _MarginRightClick.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 66 and 67, with number 20, far from MarginClick's 26 and 27.
                return new global::WinRT._EventSource_global__WinUIEditor_MarginRightClickHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][66],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][67],
                    20);
            });
        }

        /// <summary>
        /// Table field for Modified sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.ModifiedHandler>> _Modified_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.ModifiedHandler>> MakeModifiedTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _Modified_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.ModifiedHandler>>(), null);
            return _Modified_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.ModifiedHandler>> _Modified => _Modified_ ?? MakeModifiedTable();
        /// <summary>
        /// Returns the Modified source for _thisObj and creates it once per wrapper.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.ModifiedHandler> Get_Modified2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _Modified.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 22 and 23 and passes 21.
                return new global::WinRT._EventSource_global__WinUIEditor_ModifiedHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][22],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][23],
                    21);
            });
        }

        /// <summary>
        /// Table field for ModifyAttemptRO sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.ModifyAttemptROHandler>> _ModifyAttemptRO_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.ModifyAttemptROHandler>> MakeModifyAttemptROTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _ModifyAttemptRO_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.ModifyAttemptROHandler>>(), null);
            return _ModifyAttemptRO_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.ModifyAttemptROHandler>> _ModifyAttemptRO => _ModifyAttemptRO_ ?? MakeModifyAttemptROTable();
        /// <summary>
        /// Lookup-or-create for ModifyAttemptRO.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.ModifyAttemptROHandler> Get_ModifyAttemptRO2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _ModifyAttemptRO.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 14 and 15, with number 22.
                return new global::WinRT._EventSource_global__WinUIEditor_ModifyAttemptROHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][14],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][15],
                    22);
            });
        }

        /// <summary>
        /// Table field for NeedShown sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.NeedShownHandler>> _NeedShown_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.NeedShownHandler>> MakeNeedShownTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _NeedShown_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.NeedShownHandler>>(), null);
            return _NeedShown_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.NeedShownHandler>> _NeedShown => _NeedShown_ ?? MakeNeedShownTable();
        /// <summary>
        /// Returns the NeedShown source for _thisObj.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.NeedShownHandler> Get_NeedShown2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _NeedShown.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 28 and 29 and passes 23.
                return new global::WinRT._EventSource_global__WinUIEditor_NeedShownHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][28],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][29],
                    23);
            });
        }

        /// <summary>
        /// Table field for Painted sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.PaintedHandler>> _Painted_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.PaintedHandler>> MakePaintedTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _Painted_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.PaintedHandler>>(), null);
            return _Painted_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.PaintedHandler>> _Painted => _Painted_ ?? MakePaintedTable();
        /// <summary>
        /// Lookup-or-create for Painted.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.PaintedHandler> Get_Painted2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _Painted.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 30 and 31, with number 24.
                return new global::WinRT._EventSource_global__WinUIEditor_PaintedHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][30],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][31],
                    24);
            });
        }

        /// <summary>
        /// Table field for SavePointLeft sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.SavePointLeftHandler>> _SavePointLeft_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.SavePointLeftHandler>> MakeSavePointLeftTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _SavePointLeft_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.SavePointLeftHandler>>(), null);
            return _SavePointLeft_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.SavePointLeftHandler>> _SavePointLeft => _SavePointLeft_ ?? MakeSavePointLeftTable();
        /// <summary>
        /// Returns the SavePointLeft source for _thisObj.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.SavePointLeftHandler> Get_SavePointLeft2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _SavePointLeft.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 12 and 13 and passes 25, directly above SavePointReached's 10
                // and 11 even though it is listed first.
                return new global::WinRT._EventSource_global__WinUIEditor_SavePointLeftHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][12],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][13],
                    25);
            });
        }

        /// <summary>
        /// Table field for SavePointReached sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.SavePointReachedHandler>> _SavePointReached_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.SavePointReachedHandler>> MakeSavePointReachedTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _SavePointReached_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.SavePointReachedHandler>>(), null);
            return _SavePointReached_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.SavePointReachedHandler>> _SavePointReached => _SavePointReached_ ?? MakeSavePointReachedTable();
        /// <summary>
        /// Lookup-or-create for SavePointReached.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.SavePointReachedHandler> Get_SavePointReached2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _SavePointReached.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 10 and 11, with number 26.
                return new global::WinRT._EventSource_global__WinUIEditor_SavePointReachedHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][10],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][11],
                    26);
            });
        }

        /// <summary>
        /// Table field for StyleNeeded sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.StyleNeededHandler>> _StyleNeeded_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.StyleNeededHandler>> MakeStyleNeededTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _StyleNeeded_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.StyleNeededHandler>>(), null);
            return _StyleNeeded_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.StyleNeededHandler>> _StyleNeeded => _StyleNeeded_ ?? MakeStyleNeededTable();
        /// <summary>
        /// Returns the StyleNeeded source for _thisObj.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.StyleNeededHandler> Get_StyleNeeded2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _StyleNeeded.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 6 and 7, the lowest slots read anywhere in this class, yet it
                // passes 27. The number follows the order of the events here, not the slot
                // position.
                return new global::WinRT._EventSource_global__WinUIEditor_StyleNeededHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][6],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][7],
                    27);
            });
        }

        /// <summary>
        /// Table field for URIDropped sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.URIDroppedHandler>> _URIDropped_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.URIDroppedHandler>> MakeURIDroppedTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _URIDropped_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.URIDroppedHandler>>(), null);
            return _URIDropped_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.URIDroppedHandler>> _URIDropped => _URIDropped_ ?? MakeURIDroppedTable();
        /// <summary>
        /// Lookup-or-create for URIDropped.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.URIDroppedHandler> Get_URIDropped2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _URIDropped.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 34 and 35 and passes 28.
                return new global::WinRT._EventSource_global__WinUIEditor_URIDroppedHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][34],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][35],
                    28);
            });
        }

        /// <summary>
        /// Table field for UpdateUI sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.UpdateUIHandler>> _UpdateUI_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.UpdateUIHandler>> MakeUpdateUITable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _UpdateUI_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.UpdateUIHandler>>(), null);
            return _UpdateUI_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.UpdateUIHandler>> _UpdateUI => _UpdateUI_ ?? MakeUpdateUITable();
        /// <summary>
        /// Returns the UpdateUI source for _thisObj and creates it once per wrapper.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.UpdateUIHandler> Get_UpdateUI2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _UpdateUI.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 20 and 21, with number 29.
                return new global::WinRT._EventSource_global__WinUIEditor_UpdateUIHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][20],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][21],
                    29);
            });
        }

        /// <summary>
        /// Table field for UserListSelection sources.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.UserListSelectionHandler>> _UserListSelection_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.UserListSelectionHandler>> MakeUserListSelectionTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _UserListSelection_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.UserListSelectionHandler>>(), null);
            return _UserListSelection_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.UserListSelectionHandler>> _UserListSelection => _UserListSelection_ ?? MakeUserListSelectionTable();
        /// <summary>
        /// Lookup-or-create for UserListSelection.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.UserListSelectionHandler> Get_UserListSelection2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _UserListSelection.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 32 and 33 and passes 30.
                return new global::WinRT._EventSource_global__WinUIEditor_UserListSelectionHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][32],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][33],
                    30);
            });
        }

        /// <summary>
        /// Table field for ZoomChanged sources, the last of the 32 per-event tables.
        /// </summary>
        private static volatile global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.ZoomChangedHandler>> _ZoomChanged_;
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.ZoomChangedHandler>> MakeZoomChangedTable()
        {
            global::System.Threading.Interlocked.CompareExchange(ref _ZoomChanged_, new global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.ZoomChangedHandler>>(), null);
            return _ZoomChanged_;
        }
        private static global::System.Runtime.CompilerServices.ConditionalWeakTable<object, ABI.WinRT.Interop.EventSource<global::WinUIEditor.ZoomChangedHandler>> _ZoomChanged => _ZoomChanged_ ?? MakeZoomChangedTable();
        /// <summary>
        /// Returns the ZoomChanged source for _thisObj, following the same weak-keyed, create-once
        /// rule as every other Get_ method.
        /// </summary>
        internal static ABI.WinRT.Interop.EventSource<global::WinUIEditor.ZoomChangedHandler> Get_ZoomChanged2(global::WinRT.IObjectReference _obj, object _thisObj)
        {
            return _ZoomChanged.GetValue(_thisObj, (key) =>
            {
                var thisPtr = _obj.ThisPtr;
                // This uses entries 40 and 41 and passes 31, the highest number. Across the class,
                // the 32 first slots are exactly the even values 6 through 68, so the pairs fill
                // slots 6 to 69 with no gap and no overlap. Any new or moved event must keep both
                // its slot pair and its number unique.
                return new global::WinRT._EventSource_global__WinUIEditor_ZoomChangedHandler(_obj,
                    ((delegate* unmanaged[Stdcall]<IntPtr, IntPtr, global::WinRT.EventRegistrationToken*, int>**)thisPtr)[0][40],
                    ((delegate* unmanaged[Stdcall]<IntPtr, global::WinRT.EventRegistrationToken, int>**)thisPtr)[0][41],
                    31);
            });
        }
    }
}
