/*
 * Wraps a native editor object reached through WinRT in a sealed .NET class. The _inner field
 * holds the reference to the editor interface, and each editor method, property accessor and event
 * accessor passes that reference and its arguments to the static helper of the same name on
 * IEditorMethods, then returns whatever comes back. Equality and hashing use the raw native
 * interface pointer rather than .NET object identity, so two wrappers over one native object
 * compare equal. Two concurrent dictionaries are created lazily on first use to back the
 * IWinRTObject interface-query cache and per-type data. A custom QueryInterface lets COM callers
 * reach further interfaces of the native object. FromAbi turns a raw pointer into a wrapper and
 * returns null for a zero pointer.
 */
using System;
using System.Collections.Concurrent;
using WinRT;

#pragma warning disable 0169 // The field 'xxx' is never used
#pragma warning disable 0649 // Field 'xxx' is never assigned to, and will always have its default value null
namespace WinUIEditor
{
    /// <summary>
    /// The attributes tie this sealed class to its ABI helper type, to the EditorRcwFactory
    /// attribute and to IEditor as the projected interface. The class has no public constructor, so
    /// instances come only from FromAbi or from the internal constructor that takes an object
    /// reference. It implements ICustomQueryInterface, IWinRTObject and IEquatable, and each of
    /// these is served from the single native reference held in _inner.
    /// </summary>
    [global::WinRT.WindowsRuntimeType("WinUIEditor")]
    [global::WinRT.WindowsRuntimeHelperType(typeof(global::ABI.WinUIEditor.Editor))]
    [global::ABI.WinUIEditor.EditorRcwFactory]
    [global::WinRT.ProjectedRuntimeClass(typeof(IEditor))]
    public sealed class Editor : global::System.Runtime.InteropServices.ICustomQueryInterface, global::WinRT.IWinRTObject, global::System.IEquatable<Editor>
    {
        /// <summary>
        /// The only reference to the native editor interface. Every native call in the class goes
        /// through it, and because it is readonly the constructor fixes it for the whole life of
        /// the wrapper.
        /// </summary>
        private readonly global::WinRT.IObjectReference _inner;


        /// <summary>
        /// Raw interface pointer taken from _inner. The == and != operators and GetHashCode compare
        /// and hash this value, not the managed object, so two wrappers over the same native object
        /// are equal and hash alike. For a null wrapper the operators use IntPtr.Zero instead, so
        /// two nulls are equal and a null never equals a live wrapper.
        /// </summary>
        private nint ThisPtr => _inner == null ? ((global::WinRT.IWinRTObject)this).NativeObject.ThisPtr : _inner.ThisPtr;
        /// <summary>
        /// Alias for _inner. Every forwarding member passes this same reference, which is either
        /// objRef itself or the result of As with the interface IID, depending on what the
        /// constructor chose.
        /// </summary>
        private global::WinRT.IObjectReference _objRef_global__WinUIEditor_IEditor { get { return _inner; } }
       
        /// <summary>
        /// Creates a Editor which can be used as a parameter for a WinRT API accepting Editor.
        /// </summary>
        /// <param name="thisPtr">Pointer to native object</param>
        /// <returns>Editor if the instance is alive, otherwise null.</returns>
        public static global::WinUIEditor.Editor FromAbi(nint thisPtr)
        {
            // A zero pointer means there is no native object, so null is returned before any
            // marshaling is tried. Callers must be ready for a null Editor.
            if (thisPtr == IntPtr.Zero)
                return null;
            // For a non-zero pointer, MarshalInspectable produces the managed Editor. Whether an
            // existing wrapper is reused is decided inside that call, not here.
            return global::WinRT.MarshalInspectable<global::WinUIEditor.Editor>.FromAbi(thisPtr);
        }
        /// <summary>
        /// Generated class used to construct a Editor instance from a native object.
        /// </summary>
        internal Editor(global::WinRT.IObjectReference objRef)
        {
            // WinRT hands a runtime class over as its default interface, so the reference given here
            // (the Editor getter's result, an event's sender) already is the editor interface. The
            // code gives no IID for it, so that reference is kept as it is; with a known IID the
            // reference is queried for the interface, and the query fails if the object lacks it.
            _inner = global::ABI.WinUIEditor.IEditorMethods.IID == Guid.Empty ? objRef : objRef.As(global::ABI.WinUIEditor.IEditorMethods.IID);
        }
       



        /// <summary>
        /// Gets a value indicating whether the objects refer to the same ABI object.
        /// </summary>
        public static bool operator ==(Editor x, Editor y) => ((x is null) ? IntPtr.Zero : x.ThisPtr) == ((y is null) ? IntPtr.Zero : y.ThisPtr);

        /// <summary>
        /// Gets a value indicating whether the objects do not refer to the same ABI object.
        /// </summary>
        public static bool operator !=(Editor x, Editor y) => !(x == y);

        /// <summary>
        /// Gets a value indicating whether the object and a second object refer to the same ABI object.
        /// </summary>
        public bool Equals(Editor other) => this == other;

        /// <summary>
        /// Gets a value indicating whether the object and a second object refer to the same ABI object.
        /// </summary>
        public override bool Equals(object obj) => obj is Editor additionalObj && this == additionalObj;

        /// <summary>
        /// Returns the hash code for the underlying ABI object.
        /// </summary>
        public override int GetHashCode() => ThisPtr.GetHashCode();

        /// <summary>
        /// This is true for every instance of the class, so the WinRT interop layer is told that a
        /// native object is available through NativeObject.
        /// </summary>
        bool global::WinRT.IWinRTObject.HasUnwrappableNativeObject => true;
        /// <summary>
        /// Cache of interface references keyed by .NET type handle and filled by the interop layer.
        /// The field stays null until first requested, and MakeQueryInterfaceCache then creates it
        /// once. The volatile modifier makes the null check in the getter and the read after the
        /// exchange see the dictionary that was published.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> _queryInterfaceCache;

        /// <summary>
        /// Exposes _inner to the interop layer. This is also the object that GetInterface queries
        /// for every interface other than IInspectable.
        /// </summary>
        global::WinRT.IObjectReference global::WinRT.IWinRTObject.NativeObject => _inner;
        /// <summary>
        /// Lazy getter. Once the field is set it is returned directly, so only the first access, or
        /// several first accesses racing each other, reach MakeQueryInterfaceCache.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> global::WinRT.IWinRTObject.QueryInterfaceCache
        {
            get { return _queryInterfaceCache ?? MakeQueryInterfaceCache(); }
        }

        /// <summary>
        /// Publishes one dictionary per wrapper. Several threads may each allocate a dictionary
        /// during a race, but only one of them is ever stored in the field.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference> MakeQueryInterfaceCache()
        {
            // CompareExchange stores the new dictionary only if the field is still null. If two
            // threads race, the first store wins and the other thread's dictionary is dropped
            // without being used.
            global::System.Threading.Interlocked.CompareExchange(ref _queryInterfaceCache, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, global::WinRT.IObjectReference>(), null);
            // Reading the field again, rather than returning the local allocation, gives back the
            // winning dictionary, so all callers share one cache. For example, threads A and B
            // both allocate and A stores first; B's exchange then finds a non-null field and
            // leaves it alone, and both threads return A's dictionary.
            return _queryInterfaceCache;
        }

        /// <summary>
        /// Per-type extra data for the interop layer, keyed by type handle and holding arbitrary
        /// objects. It is created lazily with the same race-tolerant pattern as the interface
        /// cache.
        /// </summary>
        private volatile global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> _additionalTypeData;

        /// <summary>
        /// Returns the existing dictionary, or builds it on first use through
        /// MakeAdditionalTypeData.
        /// </summary>
        global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> global::WinRT.IWinRTObject.AdditionalTypeData =>
            _additionalTypeData ?? MakeAdditionalTypeData();

        /// <summary>
        /// Mirrors MakeQueryInterfaceCache for the type-data dictionary. It may run more than once
        /// during a race, but only one result is kept.
        /// </summary>
        private global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object> MakeAdditionalTypeData()
        {
            // Only a null field is replaced, so a dictionary already handed out is never swapped
            // for a fresh empty one. Entries stored by an earlier caller therefore survive
            // concurrent first calls.
            global::System.Threading.Interlocked.CompareExchange(ref _additionalTypeData, new global::System.Collections.Concurrent.ConcurrentDictionary<global::System.RuntimeTypeHandle, object>(), null);
            // Returns whatever the field now holds. That is the single published dictionary, even
            // when this thread's allocation lost the race.
            return _additionalTypeData;
        }



        /// <summary>
        /// IBuffer counterpart of AddText. The length and the buffer go to their own native entry
        /// point exactly as given, and nothing here checks the length against the buffer's
        /// contents.
        /// </summary>
        public void AddTextFromBuffer(long length, global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.AddTextFromBuffer(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// String form of AddTextFromBuffer. The long length travels separately from the text, and
        /// this wrapper neither derives it from the string nor compares the two.
        /// </summary>
        public void AddText(long length, string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.AddText(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Takes the content as a byte array instead of a string or IBuffer. The array and the
        /// length are forwarded untouched, and how the bytes are laid out is left to the native
        /// method.
        /// </summary>
        public void AddStyledText(long length, byte[] c)
        {
            global::ABI.WinUIEditor.IEditorMethods.AddStyledText(_objRef_global__WinUIEditor_IEditor, length, c);
        }
        /// <summary>
        /// The insertion position is a long. This buffer variant calls its own ABI method rather
        /// than being converted to a string here.
        /// </summary>
        public void InsertTextFromBuffer(long pos, global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.InsertTextFromBuffer(_objRef_global__WinUIEditor_IEditor, pos, text);
        }
        /// <summary>
        /// String overload of InsertTextFromBuffer. The position is passed straight through, so any
        /// range handling happens on the native side.
        /// </summary>
        public void InsertText(long pos, string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.InsertText(_objRef_global__WinUIEditor_IEditor, pos, text);
        }
        /// <summary>
        /// Buffer overload of ChangeInsertion. The length and the IBuffer are forwarded together as
        /// one pair.
        /// </summary>
        public void ChangeInsertionFromBuffer(long length, global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.ChangeInsertionFromBuffer(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Same call shape as AddText, a long length followed by text, but it reaches a separate
        /// native entry point.
        /// </summary>
        public void ChangeInsertion(long length, string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.ChangeInsertion(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Takes no arguments and returns nothing. Its whole effect lies in the native call made
        /// through the interface reference.
        /// </summary>
        public void ClearAll()
        {
            global::ABI.WinUIEditor.IEditorMethods.ClearAll(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes a start position and a count, both long, so ranges past the 32-bit limit can be
        /// expressed. Neither value is bounds-checked in the wrapper.
        /// </summary>
        public void DeleteRange(long start, long lengthDelete)
        {
            global::ABI.WinUIEditor.IEditorMethods.DeleteRange(_objRef_global__WinUIEditor_IEditor, start, lengthDelete);
        }
        /// <summary>
        /// Command with no parameters, forwarded with only the interface reference.
        /// </summary>
        public void ClearDocumentStyle()
        {
            global::ABI.WinUIEditor.IEditorMethods.ClearDocumentStyle(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// CanRedo below can be asked first. Redo itself returns nothing, so the wrapper gives no
        /// sign of whether anything changed.
        /// </summary>
        public void Redo()
        {
            global::ABI.WinUIEditor.IEditorMethods.Redo(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Any selection this changes is held natively. Properties such as SelectionStart read
        /// selection state back through calls of their own.
        /// </summary>
        public void SelectAll()
        {
            global::ABI.WinUIEditor.IEditorMethods.SelectAll(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Returns no result. The Modify property and the SavePointReached and SavePointLeft events
        /// are separate members with their own native calls.
        /// </summary>
        public void SetSavePoint()
        {
            global::ABI.WinUIEditor.IEditorMethods.SetSavePoint(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes an unsigned 64-bit value, passes it through without interpreting it, and returns
        /// the long the native call produces.
        /// </summary>
        public long GetStyledText(ulong tr)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetStyledText(_objRef_global__WinUIEditor_IEditor, tr);
        }
        /// <summary>
        /// Same signature as GetStyledText but bound to a different native method. The ulong is
        /// likewise forwarded as it is.
        /// </summary>
        public long GetStyledTextFull(ulong tr)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetStyledTextFull(_objRef_global__WinUIEditor_IEditor, tr);
        }
        /// <summary>
        /// Reads a bool from the native side on every call. Nothing is cached, so the answer
        /// reflects the state at that moment.
        /// </summary>
        public bool CanRedo()
        {
            return global::ABI.WinUIEditor.IEditorMethods.CanRedo(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes an int handle, the type MarkerAdd returns, and yields the long the native call
        /// produces.
        /// </summary>
        public long MarkerLineFromHandle(int markerHandle)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarkerLineFromHandle(_objRef_global__WinUIEditor_IEditor, markerHandle);
        }
        /// <summary>
        /// Accepts the same int handle type as MarkerLineFromHandle and returns nothing.
        /// </summary>
        public void MarkerDeleteHandle(int markerHandle)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerDeleteHandle(_objRef_global__WinUIEditor_IEditor, markerHandle);
        }
        /// <summary>
        /// Forwards a long line and an int named which, in that order, and returns an int.
        /// </summary>
        public int MarkerHandleFromLine(long line, int which)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarkerHandleFromLine(_objRef_global__WinUIEditor_IEditor, line, which);
        }
        /// <summary>
        /// Takes the same argument pair as MarkerHandleFromLine but is bound to a separate native
        /// method, which also returns an int.
        /// </summary>
        public int MarkerNumberFromLine(long line, int which)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarkerNumberFromLine(_objRef_global__WinUIEditor_IEditor, line, which);
        }
        /// <summary>
        /// Two int arguments go in and a long comes out. The wrapper neither clamps nor validates
        /// the coordinates.
        /// </summary>
        public long PositionFromPoint(int x, int y)
        {
            return global::ABI.WinUIEditor.IEditorMethods.PositionFromPoint(_objRef_global__WinUIEditor_IEditor, x, y);
        }
        /// <summary>
        /// Same two int arguments as PositionFromPoint, routed to a different native method.
        /// </summary>
        public long PositionFromPointClose(int x, int y)
        {
            return global::ABI.WinUIEditor.IEditorMethods.PositionFromPointClose(_objRef_global__WinUIEditor_IEditor, x, y);
        }
        /// <summary>
        /// Forwards one long and returns nothing, so any resulting state has to be read back
        /// through other members.
        /// </summary>
        public void GotoLine(long line)
        {
            global::ABI.WinUIEditor.IEditorMethods.GotoLine(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Single long argument, like GotoLine, but sent to its own native method.
        /// </summary>
        public void GotoPos(long caret)
        {
            global::ABI.WinUIEditor.IEditorMethods.GotoPos(_objRef_global__WinUIEditor_IEditor, caret);
        }
        /// <summary>
        /// The caller supplies a length and its own IBuffer. The long result comes from the native
        /// call, and the buffer stays owned by the caller.
        /// </summary>
        public long GetCurLineWriteBuffer(long length, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetCurLineWriteBuffer(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// String-returning counterpart of GetCurLineWriteBuffer. It still takes a long length,
        /// which is passed through unchanged.
        /// </summary>
        public string GetCurLine(long length)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetCurLine(_objRef_global__WinUIEditor_IEditor, length);
        }
        /// <summary>
        /// Takes the EndOfLine enum, the same type as the EOLMode property. The value reaches
        /// native code without any range check here.
        /// </summary>
        public void ConvertEOLs(EndOfLine eolMode)
        {
            global::ABI.WinUIEditor.IEditorMethods.ConvertEOLs(_objRef_global__WinUIEditor_IEditor, eolMode);
        }
        /// <summary>
        /// The second argument is forwarded as given even though it is named unused.
        /// </summary>
        public void StartStyling(long start, int unused)
        {
            global::ABI.WinUIEditor.IEditorMethods.StartStyling(_objRef_global__WinUIEditor_IEditor, start, unused);
        }
        /// <summary>
        /// A long length and an int style, forwarded in that order.
        /// </summary>
        public void SetStyling(long length, int style)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetStyling(_objRef_global__WinUIEditor_IEditor, length, style);
        }
        /// <summary>
        /// Takes one line as a long. AddTabStop and GetNextTabStop use the same line type.
        /// </summary>
        public void ClearTabStops(long line)
        {
            global::ABI.WinUIEditor.IEditorMethods.ClearTabStops(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// The line is a long while the stop position is an int. Both are forwarded as given.
        /// </summary>
        public void AddTabStop(long line, int x)
        {
            global::ABI.WinUIEditor.IEditorMethods.AddTabStop(_objRef_global__WinUIEditor_IEditor, line, x);
        }
        /// <summary>
        /// Same arguments as AddTabStop. Returns an int straight from the native method.
        /// </summary>
        public int GetNextTabStop(long line, int x)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetNextTabStop(_objRef_global__WinUIEditor_IEditor, line, x);
        }
        /// <summary>
        /// Pairs an int marker number with the MarkerSymbol enum, in that order.
        /// </summary>
        public void MarkerDefine(int markerNumber, MarkerSymbol markerSymbol)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerDefine(_objRef_global__WinUIEditor_IEditor, markerNumber, markerSymbol);
        }
        /// <summary>
        /// Forwards a single bool switch directly.
        /// </summary>
        public void MarkerEnableHighlight(bool enabled)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerEnableHighlight(_objRef_global__WinUIEditor_IEditor, enabled);
        }
        /// <summary>
        /// Returns an int, the type that MarkerLineFromHandle and MarkerDeleteHandle accept.
        /// </summary>
        public int MarkerAdd(long line, int markerNumber)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarkerAdd(_objRef_global__WinUIEditor_IEditor, line, markerNumber);
        }
        /// <summary>
        /// Same argument order as MarkerAdd, line before marker number, but returns nothing.
        /// </summary>
        public void MarkerDelete(long line, int markerNumber)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerDelete(_objRef_global__WinUIEditor_IEditor, line, markerNumber);
        }
        /// <summary>
        /// Takes only a marker number, with no line argument.
        /// </summary>
        public void MarkerDeleteAll(int markerNumber)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerDeleteAll(_objRef_global__WinUIEditor_IEditor, markerNumber);
        }
        /// <summary>
        /// The int result has the same type as the markerMask argument of MarkerNext and
        /// MarkerPrevious, and it is passed back unchanged.
        /// </summary>
        public int MarkerGet(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarkerGet(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Starts from lineStart with an int mask and returns the native long.
        /// </summary>
        public long MarkerNext(long lineStart, int markerMask)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarkerNext(_objRef_global__WinUIEditor_IEditor, lineStart, markerMask);
        }
        /// <summary>
        /// Same signature as MarkerNext, routed to its own native method.
        /// </summary>
        public long MarkerPrevious(long lineStart, int markerMask)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarkerPrevious(_objRef_global__WinUIEditor_IEditor, lineStart, markerMask);
        }
        /// <summary>
        /// IBuffer overload of MarkerDefinePixmap, for data held as raw bytes.
        /// </summary>
        public void MarkerDefinePixmapFromBuffer(int markerNumber, global::Windows.Storage.Streams.IBuffer pixmap)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerDefinePixmapFromBuffer(_objRef_global__WinUIEditor_IEditor, markerNumber, pixmap);
        }
        /// <summary>
        /// String overload. The pixmap text is handed on without any parsing here.
        /// </summary>
        public void MarkerDefinePixmap(int markerNumber, string pixmap)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerDefinePixmap(_objRef_global__WinUIEditor_IEditor, markerNumber, pixmap);
        }
        /// <summary>
        /// Unlike MarkerAdd, this takes an int named markerSet and returns nothing.
        /// </summary>
        public void MarkerAddSet(long line, int markerSet)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerAddSet(_objRef_global__WinUIEditor_IEditor, line, markerSet);
        }
        /// <summary>
        /// Command with no parameters, forwarded through the interface reference.
        /// </summary>
        public void StyleClearAll()
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleClearAll(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Also takes no parameters. It is a separate native call from StyleClearAll.
        /// </summary>
        public void StyleResetDefault()
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleResetDefault(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes the Element enum, the same key type that GetElementColour and SetElementColour
        /// use.
        /// </summary>
        public void ResetElementColour(Element element)
        {
            global::ABI.WinUIEditor.IEditorMethods.ResetElementColour(_objRef_global__WinUIEditor_IEditor, element);
        }
        /// <summary>
        /// The bool useSetting comes first, then the int colour. Both values are forwarded even
        /// when useSetting is false.
        /// </summary>
        public void SetSelFore(bool useSetting, int fore)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetSelFore(_objRef_global__WinUIEditor_IEditor, useSetting, fore);
        }
        /// <summary>
        /// Same shape as SetSelFore, with the int named back instead of fore.
        /// </summary>
        public void SetSelBack(bool useSetting, int back)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetSelBack(_objRef_global__WinUIEditor_IEditor, useSetting, back);
        }
        /// <summary>
        /// Two ints, key definition then command, forwarded in that order.
        /// </summary>
        public void AssignCmdKey(int keyDefinition, int sciCommand)
        {
            global::ABI.WinUIEditor.IEditorMethods.AssignCmdKey(_objRef_global__WinUIEditor_IEditor, keyDefinition, sciCommand);
        }
        /// <summary>
        /// Takes only the key definition, the first argument of AssignCmdKey.
        /// </summary>
        public void ClearCmdKey(int keyDefinition)
        {
            global::ABI.WinUIEditor.IEditorMethods.ClearCmdKey(_objRef_global__WinUIEditor_IEditor, keyDefinition);
        }
        /// <summary>
        /// Takes no parameters. Any other keys are not touched in the wrapper.
        /// </summary>
        public void ClearAllCmdKeys()
        {
            global::ABI.WinUIEditor.IEditorMethods.ClearAllCmdKeys(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Buffer overload of SetStylingEx. The length and the IBuffer travel together.
        /// </summary>
        public void SetStylingExFromBuffer(long length, global::Windows.Storage.Streams.IBuffer styles)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetStylingExFromBuffer(_objRef_global__WinUIEditor_IEditor, length, styles);
        }
        /// <summary>
        /// String overload. The styles string and its length are passed separately and not compared
        /// here.
        /// </summary>
        public void SetStylingEx(long length, string styles)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetStylingEx(_objRef_global__WinUIEditor_IEditor, length, styles);
        }
        /// <summary>
        /// The wrapper keeps no state, so pairing this call with EndUndoAction is entirely up to
        /// the caller.
        /// </summary>
        public void BeginUndoAction()
        {
            global::ABI.WinUIEditor.IEditorMethods.BeginUndoAction(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Nothing in this class checks that this call follows BeginUndoAction.
        /// </summary>
        public void EndUndoAction()
        {
            global::ABI.WinUIEditor.IEditorMethods.EndUndoAction(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// An int type and a long position, forwarded as they are.
        /// </summary>
        public void PushUndoActionType(int type, long pos)
        {
            global::ABI.WinUIEditor.IEditorMethods.PushUndoActionType(_objRef_global__WinUIEditor_IEditor, type, pos);
        }
        /// <summary>
        /// Buffer overload of ChangeLastUndoActionText, with the same length-then-data order.
        /// </summary>
        public void ChangeLastUndoActionTextFromBuffer(long length, global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.ChangeLastUndoActionTextFromBuffer(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// String overload. The length is passed alongside the text and is not derived from it.
        /// </summary>
        public void ChangeLastUndoActionText(long length, string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.ChangeLastUndoActionText(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Follows the same useSetting-then-colour pattern as SetSelFore.
        /// </summary>
        public void SetWhitespaceFore(bool useSetting, int fore)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetWhitespaceFore(_objRef_global__WinUIEditor_IEditor, useSetting, fore);
        }
        /// <summary>
        /// Same two-argument shape as SetWhitespaceFore, with the int named back.
        /// </summary>
        public void SetWhitespaceBack(bool useSetting, int back)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetWhitespaceBack(_objRef_global__WinUIEditor_IEditor, useSetting, back);
        }
        /// <summary>
        /// Buffer overload of AutoCShow. The long lengthEntered comes first, then the item list
        /// buffer.
        /// </summary>
        public void AutoCShowFromBuffer(long lengthEntered, global::Windows.Storage.Streams.IBuffer itemList)
        {
            global::ABI.WinUIEditor.IEditorMethods.AutoCShowFromBuffer(_objRef_global__WinUIEditor_IEditor, lengthEntered, itemList);
        }
        /// <summary>
        /// The list string is neither split nor checked here. The separator character is a separate
        /// property, AutoCSeparator.
        /// </summary>
        public void AutoCShow(long lengthEntered, string itemList)
        {
            global::ABI.WinUIEditor.IEditorMethods.AutoCShow(_objRef_global__WinUIEditor_IEditor, lengthEntered, itemList);
        }
        /// <summary>
        /// Takes no arguments. AutoCActive can be queried afterwards through its own call.
        /// </summary>
        public void AutoCCancel()
        {
            global::ABI.WinUIEditor.IEditorMethods.AutoCCancel(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Asks the native side afresh on every call. Nothing is cached.
        /// </summary>
        public bool AutoCActive()
        {
            return global::ABI.WinUIEditor.IEditorMethods.AutoCActive(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Returns the native long with no conversion.
        /// </summary>
        public long AutoCPosStart()
        {
            return global::ABI.WinUIEditor.IEditorMethods.AutoCPosStart(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes no parameters. Handlers subscribed to AutoCCompleted are attached through the
        /// event accessor further down.
        /// </summary>
        public void AutoCComplete()
        {
            global::ABI.WinUIEditor.IEditorMethods.AutoCComplete(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Buffer overload of AutoCStops, for character sets held as raw bytes.
        /// </summary>
        public void AutoCStopsFromBuffer(global::Windows.Storage.Streams.IBuffer characterSet)
        {
            global::ABI.WinUIEditor.IEditorMethods.AutoCStopsFromBuffer(_objRef_global__WinUIEditor_IEditor, characterSet);
        }
        /// <summary>
        /// String overload. The character set is forwarded as a single string.
        /// </summary>
        public void AutoCStops(string characterSet)
        {
            global::ABI.WinUIEditor.IEditorMethods.AutoCStops(_objRef_global__WinUIEditor_IEditor, characterSet);
        }
        /// <summary>
        /// Buffer overload of AutoCSelect.
        /// </summary>
        public void AutoCSelectFromBuffer(global::Windows.Storage.Streams.IBuffer select)
        {
            global::ABI.WinUIEditor.IEditorMethods.AutoCSelectFromBuffer(_objRef_global__WinUIEditor_IEditor, select);
        }
        /// <summary>
        /// String overload. The text is handed on unchanged.
        /// </summary>
        public void AutoCSelect(string select)
        {
            global::ABI.WinUIEditor.IEditorMethods.AutoCSelect(_objRef_global__WinUIEditor_IEditor, select);
        }
        /// <summary>
        /// An int list type plus an IBuffer item list.
        /// </summary>
        public void UserListShowFromBuffer(int listType, global::Windows.Storage.Streams.IBuffer itemList)
        {
            global::ABI.WinUIEditor.IEditorMethods.UserListShowFromBuffer(_objRef_global__WinUIEditor_IEditor, listType, itemList);
        }
        /// <summary>
        /// String overload of UserListShowFromBuffer, with the list type first.
        /// </summary>
        public void UserListShow(int listType, string itemList)
        {
            global::ABI.WinUIEditor.IEditorMethods.UserListShow(_objRef_global__WinUIEditor_IEditor, listType, itemList);
        }
        /// <summary>
        /// Buffer overload of RegisterImage, with the int type first.
        /// </summary>
        public void RegisterImageFromBuffer(int type, global::Windows.Storage.Streams.IBuffer xpmData)
        {
            global::ABI.WinUIEditor.IEditorMethods.RegisterImageFromBuffer(_objRef_global__WinUIEditor_IEditor, type, xpmData);
        }
        /// <summary>
        /// String overload. The image data string is not parsed in the wrapper.
        /// </summary>
        public void RegisterImage(int type, string xpmData)
        {
            global::ABI.WinUIEditor.IEditorMethods.RegisterImage(_objRef_global__WinUIEditor_IEditor, type, xpmData);
        }
        /// <summary>
        /// Takes no parameters and is not tied to any type argument.
        /// </summary>
        public void ClearRegisteredImages()
        {
            global::ABI.WinUIEditor.IEditorMethods.ClearRegisteredImages(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Both ends are longs passed unchanged, and their order is not checked here.
        /// </summary>
        public long CountCharacters(long start, long end)
        {
            return global::ABI.WinUIEditor.IEditorMethods.CountCharacters(_objRef_global__WinUIEditor_IEditor, start, end);
        }
        /// <summary>
        /// Same range arguments as CountCharacters, sent to a separate native method.
        /// </summary>
        public long CountCodeUnits(long start, long end)
        {
            return global::ABI.WinUIEditor.IEditorMethods.CountCodeUnits(_objRef_global__WinUIEditor_IEditor, start, end);
        }
        /// <summary>
        /// Takes one long named caret.
        /// </summary>
        public void SetEmptySelection(long caret)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetEmptySelection(_objRef_global__WinUIEditor_IEditor, caret);
        }
        /// <summary>
        /// FindOption flags plus an opaque ulong, both forwarded as they are. The native long
        /// result is returned.
        /// </summary>
        public long FindText(FindOption searchFlags, ulong ft)
        {
            return global::ABI.WinUIEditor.IEditorMethods.FindText(_objRef_global__WinUIEditor_IEditor, searchFlags, ft);
        }
        /// <summary>
        /// Same signature as FindText, bound to its own native method.
        /// </summary>
        public long FindTextFull(FindOption searchFlags, ulong ft)
        {
            return global::ABI.WinUIEditor.IEditorMethods.FindTextFull(_objRef_global__WinUIEditor_IEditor, searchFlags, ft);
        }
        /// <summary>
        /// A bool named draw plus a ulong, forwarded without interpretation. Returns the native
        /// long.
        /// </summary>
        public long FormatRange(bool draw, ulong fr)
        {
            return global::ABI.WinUIEditor.IEditorMethods.FormatRange(_objRef_global__WinUIEditor_IEditor, draw, fr);
        }
        /// <summary>
        /// Same signature as FormatRange, routed to a different native method.
        /// </summary>
        public long FormatRangeFull(bool draw, ulong fr)
        {
            return global::ABI.WinUIEditor.IEditorMethods.FormatRangeFull(_objRef_global__WinUIEditor_IEditor, draw, fr);
        }
        /// <summary>
        /// Takes a long line and a caller-owned IBuffer, and returns the native long.
        /// </summary>
        public long GetLineWriteBuffer(long line, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetLineWriteBuffer(_objRef_global__WinUIEditor_IEditor, line, text);
        }
        /// <summary>
        /// String-returning counterpart of GetLineWriteBuffer. It takes only the line.
        /// </summary>
        public string GetLine(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetLine(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Note the order here: anchor before caret. SetSelection, further down, takes caret before
        /// anchor.
        /// </summary>
        public void SetSel(long anchor, long caret)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetSel(_objRef_global__WinUIEditor_IEditor, anchor, caret);
        }
        /// <summary>
        /// Takes only a caller-owned IBuffer, with no length argument, and returns the native long.
        /// </summary>
        public long GetSelTextWriteBuffer(global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSelTextWriteBuffer(_objRef_global__WinUIEditor_IEditor, text);
        }
        /// <summary>
        /// Returns the native string, with no buffer involved.
        /// </summary>
        public string GetSelText()
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSelText(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Opaque ulong in, native long out.
        /// </summary>
        public long GetTextRange(ulong tr)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetTextRange(_objRef_global__WinUIEditor_IEditor, tr);
        }
        /// <summary>
        /// Same signature as GetTextRange, bound to a separate native method.
        /// </summary>
        public long GetTextRangeFull(ulong tr)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetTextRangeFull(_objRef_global__WinUIEditor_IEditor, tr);
        }
        /// <summary>
        /// Forwards one bool. The SelectionHidden property reads state back through its own call.
        /// </summary>
        public void HideSelection(bool hide)
        {
            global::ABI.WinUIEditor.IEditorMethods.HideSelection(_objRef_global__WinUIEditor_IEditor, hide);
        }
        /// <summary>
        /// Takes a long position and returns an int.
        /// </summary>
        public int PointXFromPosition(long pos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.PointXFromPosition(_objRef_global__WinUIEditor_IEditor, pos);
        }
        /// <summary>
        /// Y counterpart of PointXFromPosition, with the same argument.
        /// </summary>
        public int PointYFromPosition(long pos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.PointYFromPosition(_objRef_global__WinUIEditor_IEditor, pos);
        }
        /// <summary>
        /// Long position in, long out.
        /// </summary>
        public long LineFromPosition(long pos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.LineFromPosition(_objRef_global__WinUIEditor_IEditor, pos);
        }
        /// <summary>
        /// Takes a long line and returns a long, the reverse argument pair of LineFromPosition.
        /// </summary>
        public long PositionFromLine(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.PositionFromLine(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Columns come before lines, both as longs.
        /// </summary>
        public void LineScroll(long columns, long lines)
        {
            global::ABI.WinUIEditor.IEditorMethods.LineScroll(_objRef_global__WinUIEditor_IEditor, columns, lines);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void ScrollCaret()
        {
            global::ABI.WinUIEditor.IEditorMethods.ScrollCaret(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Argument order is secondary first, then primary.
        /// </summary>
        public void ScrollRange(long secondary, long primary)
        {
            global::ABI.WinUIEditor.IEditorMethods.ScrollRange(_objRef_global__WinUIEditor_IEditor, secondary, primary);
        }
        /// <summary>
        /// Buffer overload of ReplaceSel. It takes no length argument.
        /// </summary>
        public void ReplaceSelFromBuffer(global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.ReplaceSelFromBuffer(_objRef_global__WinUIEditor_IEditor, text);
        }
        /// <summary>
        /// String overload. The text is forwarded unchanged.
        /// </summary>
        public void ReplaceSel(string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.ReplaceSel(_objRef_global__WinUIEditor_IEditor, text);
        }
        /// <summary>
        /// Forwards a call with no arguments and no result, like the other commands.
        /// </summary>
        public void Null()
        {
            global::ABI.WinUIEditor.IEditorMethods.Null(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// A fresh bool from the native side on each call.
        /// </summary>
        public bool CanPaste()
        {
            return global::ABI.WinUIEditor.IEditorMethods.CanPaste(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Counterpart of CanRedo, read natively each time.
        /// </summary>
        public bool CanUndo()
        {
            return global::ABI.WinUIEditor.IEditorMethods.CanUndo(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes no parameters. CanUndo reads the state back through its own call.
        /// </summary>
        public void EmptyUndoBuffer()
        {
            global::ABI.WinUIEditor.IEditorMethods.EmptyUndoBuffer(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Returns nothing. Call CanUndo first to learn whether there is anything to undo.
        /// </summary>
        public void Undo()
        {
            global::ABI.WinUIEditor.IEditorMethods.Undo(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters. Any clipboard handling happens on the native side.
        /// </summary>
        public void Cut()
        {
            global::ABI.WinUIEditor.IEditorMethods.Cut(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Same shape as Cut, with no arguments and no result.
        /// </summary>
        public void Copy()
        {
            global::ABI.WinUIEditor.IEditorMethods.Copy(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// CanPaste exists as a separate query, and nothing here checks it before pasting.
        /// </summary>
        public void Paste()
        {
            global::ABI.WinUIEditor.IEditorMethods.Paste(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters, distinct from ClearAll and ClearSelections.
        /// </summary>
        public void Clear()
        {
            global::ABI.WinUIEditor.IEditorMethods.Clear(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Buffer overload of SetText. Unlike AddText, no length is passed.
        /// </summary>
        public void SetTextFromBuffer(global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetTextFromBuffer(_objRef_global__WinUIEditor_IEditor, text);
        }
        /// <summary>
        /// String overload. The whole string is handed on.
        /// </summary>
        public void SetText(string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetText(_objRef_global__WinUIEditor_IEditor, text);
        }
        /// <summary>
        /// Takes a long length and a caller-owned IBuffer, and returns the native long.
        /// </summary>
        public long GetTextWriteBuffer(long length, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetTextWriteBuffer(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// String form of GetTextWriteBuffer. The length is still passed and is not derived from
        /// anything here.
        /// </summary>
        public string GetText(long length)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetText(_objRef_global__WinUIEditor_IEditor, length);
        }
        /// <summary>
        /// Start and end as longs. The TargetStart and TargetEnd properties are separate accessors.
        /// </summary>
        public void SetTargetRange(long start, long end)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetTargetRange(_objRef_global__WinUIEditor_IEditor, start, end);
        }
        /// <summary>
        /// Takes no parameters.
        /// </summary>
        public void TargetFromSelection()
        {
            global::ABI.WinUIEditor.IEditorMethods.TargetFromSelection(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes no parameters, separate from TargetFromSelection.
        /// </summary>
        public void TargetWholeDocument()
        {
            global::ABI.WinUIEditor.IEditorMethods.TargetWholeDocument(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Buffer overload of ReplaceTarget, returning the native long.
        /// </summary>
        public long ReplaceTargetFromBuffer(long length, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.ReplaceTargetFromBuffer(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Length and text are forwarded, and the long result comes back unchanged.
        /// </summary>
        public long ReplaceTarget(long length, string text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.ReplaceTarget(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Buffer overload of ReplaceTargetRE.
        /// </summary>
        public long ReplaceTargetREFromBuffer(long length, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.ReplaceTargetREFromBuffer(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Same shape as ReplaceTarget, bound to a different native method.
        /// </summary>
        public long ReplaceTargetRE(long length, string text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.ReplaceTargetRE(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Buffer overload of ReplaceTargetMinimal.
        /// </summary>
        public long ReplaceTargetMinimalFromBuffer(long length, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.ReplaceTargetMinimalFromBuffer(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// The third ReplaceTarget form, with the same length-plus-text arguments.
        /// </summary>
        public long ReplaceTargetMinimal(long length, string text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.ReplaceTargetMinimal(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Buffer overload of SearchInTarget, returning a long.
        /// </summary>
        public long SearchInTargetFromBuffer(long length, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.SearchInTargetFromBuffer(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Length and text are forwarded, and the native long is returned without change.
        /// </summary>
        public long SearchInTarget(long length, string text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.SearchInTarget(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Buffer overload of CallTipShow, with the position first.
        /// </summary>
        public void CallTipShowFromBuffer(long pos, global::Windows.Storage.Streams.IBuffer definition)
        {
            global::ABI.WinUIEditor.IEditorMethods.CallTipShowFromBuffer(_objRef_global__WinUIEditor_IEditor, pos, definition);
        }
        /// <summary>
        /// A long position and a definition string, forwarded in that order.
        /// </summary>
        public void CallTipShow(long pos, string definition)
        {
            global::ABI.WinUIEditor.IEditorMethods.CallTipShow(_objRef_global__WinUIEditor_IEditor, pos, definition);
        }
        /// <summary>
        /// Takes no parameters. CallTipActive reads the state back.
        /// </summary>
        public void CallTipCancel()
        {
            global::ABI.WinUIEditor.IEditorMethods.CallTipCancel(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Native bool, queried on each call.
        /// </summary>
        public bool CallTipActive()
        {
            return global::ABI.WinUIEditor.IEditorMethods.CallTipActive(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Returns the native long. CallTipSetPosStart is the matching setter method.
        /// </summary>
        public long CallTipPosStart()
        {
            return global::ABI.WinUIEditor.IEditorMethods.CallTipPosStart(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Two longs, highlightStart then highlightEnd.
        /// </summary>
        public void CallTipSetHlt(long highlightStart, long highlightEnd)
        {
            global::ABI.WinUIEditor.IEditorMethods.CallTipSetHlt(_objRef_global__WinUIEditor_IEditor, highlightStart, highlightEnd);
        }
        /// <summary>
        /// Long in, long out.
        /// </summary>
        public long VisibleFromDocLine(long docLine)
        {
            return global::ABI.WinUIEditor.IEditorMethods.VisibleFromDocLine(_objRef_global__WinUIEditor_IEditor, docLine);
        }
        /// <summary>
        /// Reverse argument pair of VisibleFromDocLine, with the same types.
        /// </summary>
        public long DocLineFromVisible(long displayLine)
        {
            return global::ABI.WinUIEditor.IEditorMethods.DocLineFromVisible(_objRef_global__WinUIEditor_IEditor, displayLine);
        }
        /// <summary>
        /// Takes a long document line and returns a long.
        /// </summary>
        public long WrapCount(long docLine)
        {
            return global::ABI.WinUIEditor.IEditorMethods.WrapCount(_objRef_global__WinUIEditor_IEditor, docLine);
        }
        /// <summary>
        /// lineStart then lineEnd, both longs.
        /// </summary>
        public void ShowLines(long lineStart, long lineEnd)
        {
            global::ABI.WinUIEditor.IEditorMethods.ShowLines(_objRef_global__WinUIEditor_IEditor, lineStart, lineEnd);
        }
        /// <summary>
        /// Same range arguments as ShowLines.
        /// </summary>
        public void HideLines(long lineStart, long lineEnd)
        {
            global::ABI.WinUIEditor.IEditorMethods.HideLines(_objRef_global__WinUIEditor_IEditor, lineStart, lineEnd);
        }
        /// <summary>
        /// Takes one long line.
        /// </summary>
        public void ToggleFold(long line)
        {
            global::ABI.WinUIEditor.IEditorMethods.ToggleFold(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Buffer overload of ToggleFoldShowText.
        /// </summary>
        public void ToggleFoldShowTextFromBuffer(long line, global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.ToggleFoldShowTextFromBuffer(_objRef_global__WinUIEditor_IEditor, line, text);
        }
        /// <summary>
        /// The line plus a text string, forwarded together.
        /// </summary>
        public void ToggleFoldShowText(long line, string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.ToggleFoldShowText(_objRef_global__WinUIEditor_IEditor, line, text);
        }
        /// <summary>
        /// Buffer overload of SetDefaultFoldDisplayText.
        /// </summary>
        public void SetDefaultFoldDisplayTextFromBuffer(global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetDefaultFoldDisplayTextFromBuffer(_objRef_global__WinUIEditor_IEditor, text);
        }
        /// <summary>
        /// Takes only the text, with no line.
        /// </summary>
        public void SetDefaultFoldDisplayText(string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetDefaultFoldDisplayText(_objRef_global__WinUIEditor_IEditor, text);
        }
        /// <summary>
        /// Returns an int, unlike the long returned by most WriteBuffer methods here.
        /// </summary>
        public int GetDefaultFoldDisplayTextWriteBuffer(global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetDefaultFoldDisplayTextWriteBuffer(_objRef_global__WinUIEditor_IEditor, text);
        }
        /// <summary>
        /// Returns the native string directly.
        /// </summary>
        public string GetDefaultFoldDisplayText()
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetDefaultFoldDisplayText(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes a long line and the FoldAction enum.
        /// </summary>
        public void FoldLine(long line, FoldAction action)
        {
            global::ABI.WinUIEditor.IEditorMethods.FoldLine(_objRef_global__WinUIEditor_IEditor, line, action);
        }
        /// <summary>
        /// Same arguments as FoldLine, sent to its own native method.
        /// </summary>
        public void FoldChildren(long line, FoldAction action)
        {
            global::ABI.WinUIEditor.IEditorMethods.FoldChildren(_objRef_global__WinUIEditor_IEditor, line, action);
        }
        /// <summary>
        /// Takes a long line and a FoldLevel, the type GetFoldLevel returns.
        /// </summary>
        public void ExpandChildren(long line, FoldLevel level)
        {
            global::ABI.WinUIEditor.IEditorMethods.ExpandChildren(_objRef_global__WinUIEditor_IEditor, line, level);
        }
        /// <summary>
        /// Takes only a FoldAction, with no line.
        /// </summary>
        public void FoldAll(FoldAction action)
        {
            global::ABI.WinUIEditor.IEditorMethods.FoldAll(_objRef_global__WinUIEditor_IEditor, action);
        }
        /// <summary>
        /// Takes one long line.
        /// </summary>
        public void EnsureVisible(long line)
        {
            global::ABI.WinUIEditor.IEditorMethods.EnsureVisible(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Same argument as EnsureVisible, on a separate native entry point.
        /// </summary>
        public void EnsureVisibleEnforcePolicy(long line)
        {
            global::ABI.WinUIEditor.IEditorMethods.EnsureVisibleEnforcePolicy(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// A long position and a bool, forwarded. Returns a long.
        /// </summary>
        public long WordStartPosition(long pos, bool onlyWordCharacters)
        {
            return global::ABI.WinUIEditor.IEditorMethods.WordStartPosition(_objRef_global__WinUIEditor_IEditor, pos, onlyWordCharacters);
        }
        /// <summary>
        /// Same arguments as WordStartPosition.
        /// </summary>
        public long WordEndPosition(long pos, bool onlyWordCharacters)
        {
            return global::ABI.WinUIEditor.IEditorMethods.WordEndPosition(_objRef_global__WinUIEditor_IEditor, pos, onlyWordCharacters);
        }
        /// <summary>
        /// Two long positions in, a native bool out.
        /// </summary>
        public bool IsRangeWord(long start, long end)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IsRangeWord(_objRef_global__WinUIEditor_IEditor, start, end);
        }
        /// <summary>
        /// An int style and an IBuffer. Returns an int.
        /// </summary>
        public int TextWidthFromBuffer(int style, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.TextWidthFromBuffer(_objRef_global__WinUIEditor_IEditor, style, text);
        }
        /// <summary>
        /// String overload of TextWidthFromBuffer.
        /// </summary>
        public int TextWidth(int style, string text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.TextWidth(_objRef_global__WinUIEditor_IEditor, style, text);
        }
        /// <summary>
        /// Takes a long line and returns an int.
        /// </summary>
        public int TextHeight(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.TextHeight(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Buffer overload of AppendText.
        /// </summary>
        public void AppendTextFromBuffer(long length, global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.AppendTextFromBuffer(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Same length-plus-text shape as AddText, on its own native method.
        /// </summary>
        public void AppendText(long length, string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.AppendText(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Takes no parameters.
        /// </summary>
        public void LinesJoin()
        {
            global::ABI.WinUIEditor.IEditorMethods.LinesJoin(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes one int pixel width.
        /// </summary>
        public void LinesSplit(int pixelWidth)
        {
            global::ABI.WinUIEditor.IEditorMethods.LinesSplit(_objRef_global__WinUIEditor_IEditor, pixelWidth);
        }
        /// <summary>
        /// useSetting first, then the colour int, like the other Set...Colour pairs.
        /// </summary>
        public void SetFoldMarginColour(bool useSetting, int back)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetFoldMarginColour(_objRef_global__WinUIEditor_IEditor, useSetting, back);
        }
        /// <summary>
        /// Same two-argument shape as SetFoldMarginColour.
        /// </summary>
        public void SetFoldMarginHiColour(bool useSetting, int fore)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetFoldMarginHiColour(_objRef_global__WinUIEditor_IEditor, useSetting, fore);
        }
        /// <summary>
        /// Command with no parameters. The Extend variant below is a separate native call.
        /// </summary>
        public void LineDown()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineDown(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of LineDown, also with no arguments.
        /// </summary>
        public void LineDownExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineDownExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters, the counterpart of LineDown.
        /// </summary>
        public void LineUp()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineUp(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of LineUp.
        /// </summary>
        public void LineUpExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineUpExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void CharLeft()
        {
            global::ABI.WinUIEditor.IEditorMethods.CharLeft(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of CharLeft.
        /// </summary>
        public void CharLeftExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.CharLeftExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void CharRight()
        {
            global::ABI.WinUIEditor.IEditorMethods.CharRight(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of CharRight.
        /// </summary>
        public void CharRightExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.CharRightExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void WordLeft()
        {
            global::ABI.WinUIEditor.IEditorMethods.WordLeft(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of WordLeft.
        /// </summary>
        public void WordLeftExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.WordLeftExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void WordRight()
        {
            global::ABI.WinUIEditor.IEditorMethods.WordRight(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of WordRight.
        /// </summary>
        public void WordRightExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.WordRightExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void Home()
        {
            global::ABI.WinUIEditor.IEditorMethods.Home(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of Home.
        /// </summary>
        public void HomeExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.HomeExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void LineEnd()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineEnd(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of LineEnd.
        /// </summary>
        public void LineEndExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineEndExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void DocumentStart()
        {
            global::ABI.WinUIEditor.IEditorMethods.DocumentStart(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of DocumentStart.
        /// </summary>
        public void DocumentStartExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.DocumentStartExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void DocumentEnd()
        {
            global::ABI.WinUIEditor.IEditorMethods.DocumentEnd(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of DocumentEnd.
        /// </summary>
        public void DocumentEndExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.DocumentEndExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void PageUp()
        {
            global::ABI.WinUIEditor.IEditorMethods.PageUp(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of PageUp.
        /// </summary>
        public void PageUpExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.PageUpExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void PageDown()
        {
            global::ABI.WinUIEditor.IEditorMethods.PageDown(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of PageDown.
        /// </summary>
        public void PageDownExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.PageDownExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes no parameters. The Overtype property reads and writes the same name through get
        /// and set calls.
        /// </summary>
        public void EditToggleOvertype()
        {
            global::ABI.WinUIEditor.IEditorMethods.EditToggleOvertype(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void Cancel()
        {
            global::ABI.WinUIEditor.IEditorMethods.Cancel(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters. DeleteBackNotLine further down is a separate call.
        /// </summary>
        public void DeleteBack()
        {
            global::ABI.WinUIEditor.IEditorMethods.DeleteBack(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void Tab()
        {
            global::ABI.WinUIEditor.IEditorMethods.Tab(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters, distinct from Tab.
        /// </summary>
        public void LineIndent()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineIndent(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void BackTab()
        {
            global::ABI.WinUIEditor.IEditorMethods.BackTab(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters, distinct from BackTab.
        /// </summary>
        public void LineDedent()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineDedent(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void NewLine()
        {
            global::ABI.WinUIEditor.IEditorMethods.NewLine(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void FormFeed()
        {
            global::ABI.WinUIEditor.IEditorMethods.FormFeed(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void VCHome()
        {
            global::ABI.WinUIEditor.IEditorMethods.VCHome(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of VCHome.
        /// </summary>
        public void VCHomeExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.VCHomeExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes no parameters. The Zoom property exposes the level through get and set calls.
        /// </summary>
        public void ZoomIn()
        {
            global::ABI.WinUIEditor.IEditorMethods.ZoomIn(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Counterpart of ZoomIn, with no arguments.
        /// </summary>
        public void ZoomOut()
        {
            global::ABI.WinUIEditor.IEditorMethods.ZoomOut(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void DelWordLeft()
        {
            global::ABI.WinUIEditor.IEditorMethods.DelWordLeft(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void DelWordRight()
        {
            global::ABI.WinUIEditor.IEditorMethods.DelWordRight(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters, distinct from DelWordRight.
        /// </summary>
        public void DelWordRightEnd()
        {
            global::ABI.WinUIEditor.IEditorMethods.DelWordRightEnd(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void LineCut()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineCut(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters, distinct from LineCut.
        /// </summary>
        public void LineDelete()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineDelete(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void LineTranspose()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineTranspose(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void LineReverse()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineReverse(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void LineDuplicate()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineDuplicate(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void LowerCase()
        {
            global::ABI.WinUIEditor.IEditorMethods.LowerCase(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Counterpart of LowerCase.
        /// </summary>
        public void UpperCase()
        {
            global::ABI.WinUIEditor.IEditorMethods.UpperCase(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void LineScrollDown()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineScrollDown(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Counterpart of LineScrollDown.
        /// </summary>
        public void LineScrollUp()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineScrollUp(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void DeleteBackNotLine()
        {
            global::ABI.WinUIEditor.IEditorMethods.DeleteBackNotLine(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void HomeDisplay()
        {
            global::ABI.WinUIEditor.IEditorMethods.HomeDisplay(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of HomeDisplay.
        /// </summary>
        public void HomeDisplayExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.HomeDisplayExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void LineEndDisplay()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineEndDisplay(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of LineEndDisplay.
        /// </summary>
        public void LineEndDisplayExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineEndDisplayExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void HomeWrap()
        {
            global::ABI.WinUIEditor.IEditorMethods.HomeWrap(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of HomeWrap.
        /// </summary>
        public void HomeWrapExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.HomeWrapExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void LineEndWrap()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineEndWrap(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of LineEndWrap.
        /// </summary>
        public void LineEndWrapExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineEndWrapExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void VCHomeWrap()
        {
            global::ABI.WinUIEditor.IEditorMethods.VCHomeWrap(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of VCHomeWrap.
        /// </summary>
        public void VCHomeWrapExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.VCHomeWrapExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void LineCopy()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineCopy(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void MoveCaretInsideView()
        {
            global::ABI.WinUIEditor.IEditorMethods.MoveCaretInsideView(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes a long line and returns a long.
        /// </summary>
        public long LineLength(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.LineLength(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Two long positions, posA then posB.
        /// </summary>
        public void BraceHighlight(long posA, long posB)
        {
            global::ABI.WinUIEditor.IEditorMethods.BraceHighlight(_objRef_global__WinUIEditor_IEditor, posA, posB);
        }
        /// <summary>
        /// useSetting then an int indicator.
        /// </summary>
        public void BraceHighlightIndicator(bool useSetting, int indicator)
        {
            global::ABI.WinUIEditor.IEditorMethods.BraceHighlightIndicator(_objRef_global__WinUIEditor_IEditor, useSetting, indicator);
        }
        /// <summary>
        /// Takes one long position.
        /// </summary>
        public void BraceBadLight(long pos)
        {
            global::ABI.WinUIEditor.IEditorMethods.BraceBadLight(_objRef_global__WinUIEditor_IEditor, pos);
        }
        /// <summary>
        /// Same shape as BraceHighlightIndicator.
        /// </summary>
        public void BraceBadLightIndicator(bool useSetting, int indicator)
        {
            global::ABI.WinUIEditor.IEditorMethods.BraceBadLightIndicator(_objRef_global__WinUIEditor_IEditor, useSetting, indicator);
        }
        /// <summary>
        /// A long position and an int named maxReStyle. Returns a long.
        /// </summary>
        public long BraceMatch(long pos, int maxReStyle)
        {
            return global::ABI.WinUIEditor.IEditorMethods.BraceMatch(_objRef_global__WinUIEditor_IEditor, pos, maxReStyle);
        }
        /// <summary>
        /// Two longs, pos then startPos. Returns a long.
        /// </summary>
        public long BraceMatchNext(long pos, long startPos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.BraceMatchNext(_objRef_global__WinUIEditor_IEditor, pos, startPos);
        }
        /// <summary>
        /// A long column and an int colour.
        /// </summary>
        public void MultiEdgeAddLine(long column, int edgeColour)
        {
            global::ABI.WinUIEditor.IEditorMethods.MultiEdgeAddLine(_objRef_global__WinUIEditor_IEditor, column, edgeColour);
        }
        /// <summary>
        /// Takes no parameters. GetMultiEdgeColumn reads entries back one at a time.
        /// </summary>
        public void MultiEdgeClearAll()
        {
            global::ABI.WinUIEditor.IEditorMethods.MultiEdgeClearAll(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void SearchAnchor()
        {
            global::ABI.WinUIEditor.IEditorMethods.SearchAnchor(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// FindOption flags plus an IBuffer. Returns the native long.
        /// </summary>
        public long SearchNextFromBuffer(FindOption searchFlags, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.SearchNextFromBuffer(_objRef_global__WinUIEditor_IEditor, searchFlags, text);
        }
        /// <summary>
        /// String overload of SearchNextFromBuffer.
        /// </summary>
        public long SearchNext(FindOption searchFlags, string text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.SearchNext(_objRef_global__WinUIEditor_IEditor, searchFlags, text);
        }
        /// <summary>
        /// Same shape as SearchNextFromBuffer.
        /// </summary>
        public long SearchPrevFromBuffer(FindOption searchFlags, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.SearchPrevFromBuffer(_objRef_global__WinUIEditor_IEditor, searchFlags, text);
        }
        /// <summary>
        /// String overload of SearchPrevFromBuffer.
        /// </summary>
        public long SearchPrev(FindOption searchFlags, string text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.SearchPrev(_objRef_global__WinUIEditor_IEditor, searchFlags, text);
        }
        /// <summary>
        /// Takes the PopUp enum.
        /// </summary>
        public void UsePopUp(PopUp popUpMode)
        {
            global::ABI.WinUIEditor.IEditorMethods.UsePopUp(_objRef_global__WinUIEditor_IEditor, popUpMode);
        }
        /// <summary>
        /// A long byte count and DocumentOption flags. Returns an opaque ulong, passed back as it
        /// is.
        /// </summary>
        public ulong CreateDocument(long bytes, DocumentOption documentOptions)
        {
            return global::ABI.WinUIEditor.IEditorMethods.CreateDocument(_objRef_global__WinUIEditor_IEditor, bytes, documentOptions);
        }
        /// <summary>
        /// Takes a ulong, the type CreateDocument returns.
        /// </summary>
        public void AddRefDocument(ulong doc)
        {
            global::ABI.WinUIEditor.IEditorMethods.AddRefDocument(_objRef_global__WinUIEditor_IEditor, doc);
        }
        /// <summary>
        /// Same argument type as AddRefDocument. The wrapper keeps no count of its own.
        /// </summary>
        public void ReleaseDocument(ulong doc)
        {
            global::ABI.WinUIEditor.IEditorMethods.ReleaseDocument(_objRef_global__WinUIEditor_IEditor, doc);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void WordPartLeft()
        {
            global::ABI.WinUIEditor.IEditorMethods.WordPartLeft(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of WordPartLeft.
        /// </summary>
        public void WordPartLeftExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.WordPartLeftExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void WordPartRight()
        {
            global::ABI.WinUIEditor.IEditorMethods.WordPartRight(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of WordPartRight.
        /// </summary>
        public void WordPartRightExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.WordPartRightExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// VisiblePolicy flags plus an int slop.
        /// </summary>
        public void SetVisiblePolicy(VisiblePolicy visiblePolicy, int visibleSlop)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetVisiblePolicy(_objRef_global__WinUIEditor_IEditor, visiblePolicy, visibleSlop);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void DelLineLeft()
        {
            global::ABI.WinUIEditor.IEditorMethods.DelLineLeft(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Counterpart of DelLineLeft.
        /// </summary>
        public void DelLineRight()
        {
            global::ABI.WinUIEditor.IEditorMethods.DelLineRight(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void ChooseCaretX()
        {
            global::ABI.WinUIEditor.IEditorMethods.ChooseCaretX(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters. The Focus property is a separate get and set pair.
        /// </summary>
        public void GrabFocus()
        {
            global::ABI.WinUIEditor.IEditorMethods.GrabFocus(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// CaretPolicy flags plus an int slop.
        /// </summary>
        public void SetXCaretPolicy(CaretPolicy caretPolicy, int caretSlop)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetXCaretPolicy(_objRef_global__WinUIEditor_IEditor, caretPolicy, caretSlop);
        }
        /// <summary>
        /// Same arguments as SetXCaretPolicy, on its own native method.
        /// </summary>
        public void SetYCaretPolicy(CaretPolicy caretPolicy, int caretSlop)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetYCaretPolicy(_objRef_global__WinUIEditor_IEditor, caretPolicy, caretSlop);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void ParaDown()
        {
            global::ABI.WinUIEditor.IEditorMethods.ParaDown(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of ParaDown.
        /// </summary>
        public void ParaDownExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.ParaDownExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void ParaUp()
        {
            global::ABI.WinUIEditor.IEditorMethods.ParaUp(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of ParaUp.
        /// </summary>
        public void ParaUpExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.ParaUpExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Long in, long out.
        /// </summary>
        public long PositionBefore(long pos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.PositionBefore(_objRef_global__WinUIEditor_IEditor, pos);
        }
        /// <summary>
        /// Same shape as PositionBefore.
        /// </summary>
        public long PositionAfter(long pos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.PositionAfter(_objRef_global__WinUIEditor_IEditor, pos);
        }
        /// <summary>
        /// A long position and a long relative offset.
        /// </summary>
        public long PositionRelative(long pos, long relative)
        {
            return global::ABI.WinUIEditor.IEditorMethods.PositionRelative(_objRef_global__WinUIEditor_IEditor, pos, relative);
        }
        /// <summary>
        /// Same arguments as PositionRelative, sent to a separate native method.
        /// </summary>
        public long PositionRelativeCodeUnits(long pos, long relative)
        {
            return global::ABI.WinUIEditor.IEditorMethods.PositionRelativeCodeUnits(_objRef_global__WinUIEditor_IEditor, pos, relative);
        }
        /// <summary>
        /// Two longs, start then end.
        /// </summary>
        public void CopyRange(long start, long end)
        {
            global::ABI.WinUIEditor.IEditorMethods.CopyRange(_objRef_global__WinUIEditor_IEditor, start, end);
        }
        /// <summary>
        /// Buffer overload of CopyText.
        /// </summary>
        public void CopyTextFromBuffer(long length, global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.CopyTextFromBuffer(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// A length plus text, forwarded together.
        /// </summary>
        public void CopyText(long length, string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.CopyText(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Takes the SelectionMode enum, the same type as the SelectionMode property.
        /// </summary>
        public void ChangeSelectionMode(SelectionMode selectionMode)
        {
            global::ABI.WinUIEditor.IEditorMethods.ChangeSelectionMode(_objRef_global__WinUIEditor_IEditor, selectionMode);
        }
        /// <summary>
        /// Takes a long line and returns a long.
        /// </summary>
        public long GetLineSelStartPosition(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetLineSelStartPosition(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Same argument as GetLineSelStartPosition.
        /// </summary>
        public long GetLineSelEndPosition(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetLineSelEndPosition(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void LineDownRectExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineDownRectExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Counterpart of LineDownRectExtend.
        /// </summary>
        public void LineUpRectExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineUpRectExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void CharLeftRectExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.CharLeftRectExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Counterpart of CharLeftRectExtend.
        /// </summary>
        public void CharRightRectExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.CharRightRectExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void HomeRectExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.HomeRectExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void VCHomeRectExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.VCHomeRectExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void LineEndRectExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.LineEndRectExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void PageUpRectExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.PageUpRectExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Counterpart of PageUpRectExtend.
        /// </summary>
        public void PageDownRectExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.PageDownRectExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters, distinct from PageUp.
        /// </summary>
        public void StutteredPageUp()
        {
            global::ABI.WinUIEditor.IEditorMethods.StutteredPageUp(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of StutteredPageUp.
        /// </summary>
        public void StutteredPageUpExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.StutteredPageUpExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void StutteredPageDown()
        {
            global::ABI.WinUIEditor.IEditorMethods.StutteredPageDown(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of StutteredPageDown.
        /// </summary>
        public void StutteredPageDownExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.StutteredPageDownExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void WordLeftEnd()
        {
            global::ABI.WinUIEditor.IEditorMethods.WordLeftEnd(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of WordLeftEnd.
        /// </summary>
        public void WordLeftEndExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.WordLeftEndExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void WordRightEnd()
        {
            global::ABI.WinUIEditor.IEditorMethods.WordRightEnd(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of WordRightEnd.
        /// </summary>
        public void WordRightEndExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.WordRightEndExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes no parameters. The getters for the character sets are separate calls.
        /// </summary>
        public void SetCharsDefault()
        {
            global::ABI.WinUIEditor.IEditorMethods.SetCharsDefault(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes one long byte count.
        /// </summary>
        public void Allocate(long bytes)
        {
            global::ABI.WinUIEditor.IEditorMethods.Allocate(_objRef_global__WinUIEditor_IEditor, bytes);
        }
        /// <summary>
        /// Takes a caller-owned IBuffer. Returns a long.
        /// </summary>
        public long TargetAsUTF8WriteBuffer(global::Windows.Storage.Streams.IBuffer s)
        {
            return global::ABI.WinUIEditor.IEditorMethods.TargetAsUTF8WriteBuffer(_objRef_global__WinUIEditor_IEditor, s);
        }
        /// <summary>
        /// String form of TargetAsUTF8WriteBuffer.
        /// </summary>
        public string TargetAsUTF8()
        {
            return global::ABI.WinUIEditor.IEditorMethods.TargetAsUTF8(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes one long byte count.
        /// </summary>
        public void SetLengthForEncode(long bytes)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetLengthForEncode(_objRef_global__WinUIEditor_IEditor, bytes);
        }
        /// <summary>
        /// Two IBuffers, input first and output second. Returns a long.
        /// </summary>
        public long EncodedFromUTF8WriteBuffer(global::Windows.Storage.Streams.IBuffer utf8, global::Windows.Storage.Streams.IBuffer encoded)
        {
            return global::ABI.WinUIEditor.IEditorMethods.EncodedFromUTF8WriteBuffer(_objRef_global__WinUIEditor_IEditor, utf8, encoded);
        }
        /// <summary>
        /// Takes a string and returns a string, with no buffers.
        /// </summary>
        public string EncodedFromUTF8(string utf8)
        {
            return global::ABI.WinUIEditor.IEditorMethods.EncodedFromUTF8(_objRef_global__WinUIEditor_IEditor, utf8);
        }
        /// <summary>
        /// A long line and a long column. Returns a long.
        /// </summary>
        public long FindColumn(long line, long column)
        {
            return global::ABI.WinUIEditor.IEditorMethods.FindColumn(_objRef_global__WinUIEditor_IEditor, line, column);
        }
        /// <summary>
        /// Takes no parameters. The CaretSticky property holds the same setting.
        /// </summary>
        public void ToggleCaretSticky()
        {
            global::ABI.WinUIEditor.IEditorMethods.ToggleCaretSticky(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Buffer overload of ReplaceRectangular.
        /// </summary>
        public void ReplaceRectangularFromBuffer(long length, global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.ReplaceRectangularFromBuffer(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// A length plus text.
        /// </summary>
        public void ReplaceRectangular(long length, string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.ReplaceRectangular(_objRef_global__WinUIEditor_IEditor, length, text);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void SelectionDuplicate()
        {
            global::ABI.WinUIEditor.IEditorMethods.SelectionDuplicate(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// A long start and a long length.
        /// </summary>
        public void IndicatorFillRange(long start, long lengthFill)
        {
            global::ABI.WinUIEditor.IEditorMethods.IndicatorFillRange(_objRef_global__WinUIEditor_IEditor, start, lengthFill);
        }
        /// <summary>
        /// Same shape as IndicatorFillRange.
        /// </summary>
        public void IndicatorClearRange(long start, long lengthClear)
        {
            global::ABI.WinUIEditor.IEditorMethods.IndicatorClearRange(_objRef_global__WinUIEditor_IEditor, start, lengthClear);
        }
        /// <summary>
        /// Takes a long position and returns an int.
        /// </summary>
        public int IndicatorAllOnFor(long pos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndicatorAllOnFor(_objRef_global__WinUIEditor_IEditor, pos);
        }
        /// <summary>
        /// An int indicator and a long position. Returns an int.
        /// </summary>
        public int IndicatorValueAt(int indicator, long pos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndicatorValueAt(_objRef_global__WinUIEditor_IEditor, indicator, pos);
        }
        /// <summary>
        /// Same arguments as IndicatorValueAt. Returns a long.
        /// </summary>
        public long IndicatorStart(int indicator, long pos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndicatorStart(_objRef_global__WinUIEditor_IEditor, indicator, pos);
        }
        /// <summary>
        /// Same arguments as IndicatorStart.
        /// </summary>
        public long IndicatorEnd(int indicator, long pos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndicatorEnd(_objRef_global__WinUIEditor_IEditor, indicator, pos);
        }
        /// <summary>
        /// Command with no parameters, distinct from Copy.
        /// </summary>
        public void CopyAllowLine()
        {
            global::ABI.WinUIEditor.IEditorMethods.CopyAllowLine(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters, distinct from Cut.
        /// </summary>
        public void CutAllowLine()
        {
            global::ABI.WinUIEditor.IEditorMethods.CutAllowLine(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes an int marker number and returns an int.
        /// </summary>
        public int MarkerSymbolDefined(int markerNumber)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarkerSymbolDefined(_objRef_global__WinUIEditor_IEditor, markerNumber);
        }
        /// <summary>
        /// Takes no parameters.
        /// </summary>
        public void MarginTextClearAll()
        {
            global::ABI.WinUIEditor.IEditorMethods.MarginTextClearAll(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes no parameters.
        /// </summary>
        public void AnnotationClearAll()
        {
            global::ABI.WinUIEditor.IEditorMethods.AnnotationClearAll(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes no parameters.
        /// </summary>
        public void ReleaseAllExtendedStyles()
        {
            global::ABI.WinUIEditor.IEditorMethods.ReleaseAllExtendedStyles(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes an int count and returns an int.
        /// </summary>
        public int AllocateExtendedStyles(int numberStyles)
        {
            return global::ABI.WinUIEditor.IEditorMethods.AllocateExtendedStyles(_objRef_global__WinUIEditor_IEditor, numberStyles);
        }
        /// <summary>
        /// An int token plus UndoFlags.
        /// </summary>
        public void AddUndoAction(int token, UndoFlags flags)
        {
            global::ABI.WinUIEditor.IEditorMethods.AddUndoAction(_objRef_global__WinUIEditor_IEditor, token, flags);
        }
        /// <summary>
        /// Two ints in, a long out.
        /// </summary>
        public long CharPositionFromPoint(int x, int y)
        {
            return global::ABI.WinUIEditor.IEditorMethods.CharPositionFromPoint(_objRef_global__WinUIEditor_IEditor, x, y);
        }
        /// <summary>
        /// Same arguments as CharPositionFromPoint.
        /// </summary>
        public long CharPositionFromPointClose(int x, int y)
        {
            return global::ABI.WinUIEditor.IEditorMethods.CharPositionFromPointClose(_objRef_global__WinUIEditor_IEditor, x, y);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void ClearSelections()
        {
            global::ABI.WinUIEditor.IEditorMethods.ClearSelections(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// caret first, then anchor. SetSel above uses the opposite order.
        /// </summary>
        public void SetSelection(long caret, long anchor)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetSelection(_objRef_global__WinUIEditor_IEditor, caret, anchor);
        }
        /// <summary>
        /// Same argument order as SetSelection.
        /// </summary>
        public void AddSelection(long caret, long anchor)
        {
            global::ABI.WinUIEditor.IEditorMethods.AddSelection(_objRef_global__WinUIEditor_IEditor, caret, anchor);
        }
        /// <summary>
        /// Two ints in, an int out.
        /// </summary>
        public int SelectionFromPoint(int x, int y)
        {
            return global::ABI.WinUIEditor.IEditorMethods.SelectionFromPoint(_objRef_global__WinUIEditor_IEditor, x, y);
        }
        /// <summary>
        /// Takes one int selection index.
        /// </summary>
        public void DropSelectionN(int selection)
        {
            global::ABI.WinUIEditor.IEditorMethods.DropSelectionN(_objRef_global__WinUIEditor_IEditor, selection);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void RotateSelection()
        {
            global::ABI.WinUIEditor.IEditorMethods.RotateSelection(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void SwapMainAnchorCaret()
        {
            global::ABI.WinUIEditor.IEditorMethods.SwapMainAnchorCaret(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void MultipleSelectAddNext()
        {
            global::ABI.WinUIEditor.IEditorMethods.MultipleSelectAddNext(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void MultipleSelectAddEach()
        {
            global::ABI.WinUIEditor.IEditorMethods.MultipleSelectAddEach(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Two longs, start then end. Returns an int.
        /// </summary>
        public int ChangeLexerState(long start, long end)
        {
            return global::ABI.WinUIEditor.IEditorMethods.ChangeLexerState(_objRef_global__WinUIEditor_IEditor, start, end);
        }
        /// <summary>
        /// Takes a long line and returns a long.
        /// </summary>
        public long ContractedFoldNext(long lineStart)
        {
            return global::ABI.WinUIEditor.IEditorMethods.ContractedFoldNext(_objRef_global__WinUIEditor_IEditor, lineStart);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void VerticalCentreCaret()
        {
            global::ABI.WinUIEditor.IEditorMethods.VerticalCentreCaret(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void MoveSelectedLinesUp()
        {
            global::ABI.WinUIEditor.IEditorMethods.MoveSelectedLinesUp(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Counterpart of MoveSelectedLinesUp.
        /// </summary>
        public void MoveSelectedLinesDown()
        {
            global::ABI.WinUIEditor.IEditorMethods.MoveSelectedLinesDown(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// An int marker number plus an IBuffer.
        /// </summary>
        public void MarkerDefineRGBAImageFromBuffer(int markerNumber, global::Windows.Storage.Streams.IBuffer pixels)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerDefineRGBAImageFromBuffer(_objRef_global__WinUIEditor_IEditor, markerNumber, pixels);
        }
        /// <summary>
        /// String overload of MarkerDefineRGBAImageFromBuffer.
        /// </summary>
        public void MarkerDefineRGBAImage(int markerNumber, string pixels)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerDefineRGBAImage(_objRef_global__WinUIEditor_IEditor, markerNumber, pixels);
        }
        /// <summary>
        /// An int type plus an IBuffer.
        /// </summary>
        public void RegisterRGBAImageFromBuffer(int type, global::Windows.Storage.Streams.IBuffer pixels)
        {
            global::ABI.WinUIEditor.IEditorMethods.RegisterRGBAImageFromBuffer(_objRef_global__WinUIEditor_IEditor, type, pixels);
        }
        /// <summary>
        /// String overload of RegisterRGBAImageFromBuffer.
        /// </summary>
        public void RegisterRGBAImage(int type, string pixels)
        {
            global::ABI.WinUIEditor.IEditorMethods.RegisterRGBAImage(_objRef_global__WinUIEditor_IEditor, type, pixels);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void ScrollToStart()
        {
            global::ABI.WinUIEditor.IEditorMethods.ScrollToStart(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Counterpart of ScrollToStart.
        /// </summary>
        public void ScrollToEnd()
        {
            global::ABI.WinUIEditor.IEditorMethods.ScrollToEnd(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Same arguments as CreateDocument. Returns an opaque ulong.
        /// </summary>
        public ulong CreateLoader(long bytes, DocumentOption documentOptions)
        {
            return global::ABI.WinUIEditor.IEditorMethods.CreateLoader(_objRef_global__WinUIEditor_IEditor, bytes, documentOptions);
        }
        /// <summary>
        /// Two longs, start then end.
        /// </summary>
        public void FindIndicatorShow(long start, long end)
        {
            global::ABI.WinUIEditor.IEditorMethods.FindIndicatorShow(_objRef_global__WinUIEditor_IEditor, start, end);
        }
        /// <summary>
        /// Same range arguments as FindIndicatorShow.
        /// </summary>
        public void FindIndicatorFlash(long start, long end)
        {
            global::ABI.WinUIEditor.IEditorMethods.FindIndicatorFlash(_objRef_global__WinUIEditor_IEditor, start, end);
        }
        /// <summary>
        /// Takes no parameters.
        /// </summary>
        public void FindIndicatorHide()
        {
            global::ABI.WinUIEditor.IEditorMethods.FindIndicatorHide(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Command with no parameters.
        /// </summary>
        public void VCHomeDisplay()
        {
            global::ABI.WinUIEditor.IEditorMethods.VCHomeDisplay(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Extend variant of VCHomeDisplay.
        /// </summary>
        public void VCHomeDisplayExtend()
        {
            global::ABI.WinUIEditor.IEditorMethods.VCHomeDisplayExtend(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Buffer overload of ClearRepresentation.
        /// </summary>
        public void ClearRepresentationFromBuffer(global::Windows.Storage.Streams.IBuffer encodedCharacter)
        {
            global::ABI.WinUIEditor.IEditorMethods.ClearRepresentationFromBuffer(_objRef_global__WinUIEditor_IEditor, encodedCharacter);
        }
        /// <summary>
        /// The string is forwarded unchanged.
        /// </summary>
        public void ClearRepresentation(string encodedCharacter)
        {
            global::ABI.WinUIEditor.IEditorMethods.ClearRepresentation(_objRef_global__WinUIEditor_IEditor, encodedCharacter);
        }
        /// <summary>
        /// Takes no parameters.
        /// </summary>
        public void ClearAllRepresentations()
        {
            global::ABI.WinUIEditor.IEditorMethods.ClearAllRepresentations(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes no parameters.
        /// </summary>
        public void EOLAnnotationClearAll()
        {
            global::ABI.WinUIEditor.IEditorMethods.EOLAnnotationClearAll(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes a LineCharacterIndexType value.
        /// </summary>
        public void AllocateLineCharacterIndex(LineCharacterIndexType lineCharacterIndex)
        {
            global::ABI.WinUIEditor.IEditorMethods.AllocateLineCharacterIndex(_objRef_global__WinUIEditor_IEditor, lineCharacterIndex);
        }
        /// <summary>
        /// Same argument type as AllocateLineCharacterIndex.
        /// </summary>
        public void ReleaseLineCharacterIndex(LineCharacterIndexType lineCharacterIndex)
        {
            global::ABI.WinUIEditor.IEditorMethods.ReleaseLineCharacterIndex(_objRef_global__WinUIEditor_IEditor, lineCharacterIndex);
        }
        /// <summary>
        /// A long position and an index type. Returns a long.
        /// </summary>
        public long LineFromIndexPosition(long pos, LineCharacterIndexType lineCharacterIndex)
        {
            return global::ABI.WinUIEditor.IEditorMethods.LineFromIndexPosition(_objRef_global__WinUIEditor_IEditor, pos, lineCharacterIndex);
        }
        /// <summary>
        /// The reverse argument pair of LineFromIndexPosition.
        /// </summary>
        public long IndexPositionFromLine(long line, LineCharacterIndexType lineCharacterIndex)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndexPositionFromLine(_objRef_global__WinUIEditor_IEditor, line, lineCharacterIndex);
        }
        /// <summary>
        /// Takes no parameters. Handlers subscribed to MacroRecord are attached separately, through
        /// that event.
        /// </summary>
        public void StartRecord()
        {
            global::ABI.WinUIEditor.IEditorMethods.StartRecord(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Counterpart of StartRecord.
        /// </summary>
        public void StopRecord()
        {
            global::ABI.WinUIEditor.IEditorMethods.StopRecord(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Two longs, start then end.
        /// </summary>
        public void Colourise(long start, long end)
        {
            global::ABI.WinUIEditor.IEditorMethods.Colourise(_objRef_global__WinUIEditor_IEditor, start, end);
        }
        /// <summary>
        /// An int operation and a ulong. Both are forwarded, and the ulong result is returned as it
        /// is.
        /// </summary>
        public ulong PrivateLexerCall(int operation, ulong pointer)
        {
            return global::ABI.WinUIEditor.IEditorMethods.PrivateLexerCall(_objRef_global__WinUIEditor_IEditor, operation, pointer);
        }
        /// <summary>
        /// Takes a caller-owned IBuffer and returns an int.
        /// </summary>
        public int PropertyNamesWriteBuffer(global::Windows.Storage.Streams.IBuffer names)
        {
            return global::ABI.WinUIEditor.IEditorMethods.PropertyNamesWriteBuffer(_objRef_global__WinUIEditor_IEditor, names);
        }
        /// <summary>
        /// Returns the native string.
        /// </summary>
        public string PropertyNames()
        {
            return global::ABI.WinUIEditor.IEditorMethods.PropertyNames(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes an IBuffer and returns a TypeProperty value.
        /// </summary>
        public TypeProperty PropertyTypeFromBuffer(global::Windows.Storage.Streams.IBuffer name)
        {
            return global::ABI.WinUIEditor.IEditorMethods.PropertyTypeFromBuffer(_objRef_global__WinUIEditor_IEditor, name);
        }
        /// <summary>
        /// String overload of PropertyTypeFromBuffer.
        /// </summary>
        public TypeProperty PropertyType(string name)
        {
            return global::ABI.WinUIEditor.IEditorMethods.PropertyType(_objRef_global__WinUIEditor_IEditor, name);
        }
        /// <summary>
        /// Two IBuffers, name then description. Returns an int.
        /// </summary>
        public int DescribePropertyWriteBuffer(global::Windows.Storage.Streams.IBuffer name, global::Windows.Storage.Streams.IBuffer description)
        {
            return global::ABI.WinUIEditor.IEditorMethods.DescribePropertyWriteBuffer(_objRef_global__WinUIEditor_IEditor, name, description);
        }
        /// <summary>
        /// Takes a name string and returns a string.
        /// </summary>
        public string DescribeProperty(string name)
        {
            return global::ABI.WinUIEditor.IEditorMethods.DescribeProperty(_objRef_global__WinUIEditor_IEditor, name);
        }
        /// <summary>
        /// Takes an IBuffer and returns an int.
        /// </summary>
        public int DescribeKeyWordSetsWriteBuffer(global::Windows.Storage.Streams.IBuffer descriptions)
        {
            return global::ABI.WinUIEditor.IEditorMethods.DescribeKeyWordSetsWriteBuffer(_objRef_global__WinUIEditor_IEditor, descriptions);
        }
        /// <summary>
        /// Returns the native string.
        /// </summary>
        public string DescribeKeyWordSets()
        {
            return global::ABI.WinUIEditor.IEditorMethods.DescribeKeyWordSets(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Two ints, styleBase then numberStyles. Returns an int.
        /// </summary>
        public int AllocateSubStyles(int styleBase, int numberStyles)
        {
            return global::ABI.WinUIEditor.IEditorMethods.AllocateSubStyles(_objRef_global__WinUIEditor_IEditor, styleBase, numberStyles);
        }
        /// <summary>
        /// Takes no parameters.
        /// </summary>
        public void FreeSubStyles()
        {
            global::ABI.WinUIEditor.IEditorMethods.FreeSubStyles(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// An int style plus an IBuffer. Returns an int.
        /// </summary>
        public int NameOfStyleWriteBuffer(int style, global::Windows.Storage.Streams.IBuffer name)
        {
            return global::ABI.WinUIEditor.IEditorMethods.NameOfStyleWriteBuffer(_objRef_global__WinUIEditor_IEditor, style, name);
        }
        /// <summary>
        /// Takes an int style and returns a string.
        /// </summary>
        public string NameOfStyle(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.NameOfStyle(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Same shape as NameOfStyleWriteBuffer.
        /// </summary>
        public int TagsOfStyleWriteBuffer(int style, global::Windows.Storage.Streams.IBuffer tags)
        {
            return global::ABI.WinUIEditor.IEditorMethods.TagsOfStyleWriteBuffer(_objRef_global__WinUIEditor_IEditor, style, tags);
        }
        /// <summary>
        /// Takes an int style and returns a string.
        /// </summary>
        public string TagsOfStyle(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.TagsOfStyle(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Same shape as NameOfStyleWriteBuffer.
        /// </summary>
        public int DescriptionOfStyleWriteBuffer(int style, global::Windows.Storage.Streams.IBuffer description)
        {
            return global::ABI.WinUIEditor.IEditorMethods.DescriptionOfStyleWriteBuffer(_objRef_global__WinUIEditor_IEditor, style, description);
        }
        /// <summary>
        /// Takes an int style and returns a string.
        /// </summary>
        public string DescriptionOfStyle(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.DescriptionOfStyle(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Takes a long position and returns an int.
        /// </summary>
        public int GetCharAt(long pos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetCharAt(_objRef_global__WinUIEditor_IEditor, pos);
        }
        /// <summary>
        /// Same argument as GetCharAt.
        /// </summary>
        public int GetStyleAt(long pos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetStyleAt(_objRef_global__WinUIEditor_IEditor, pos);
        }
        /// <summary>
        /// Same argument as GetStyleAt, on a separate native method.
        /// </summary>
        public int GetStyleIndexAt(long pos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetStyleIndexAt(_objRef_global__WinUIEditor_IEditor, pos);
        }
        /// <summary>
        /// Takes an IBuffer and returns an int. SetFontLocaleFromBuffer is the matching setter
        /// method.
        /// </summary>
        public int GetFontLocaleWriteBuffer(global::Windows.Storage.Streams.IBuffer localeName)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetFontLocaleWriteBuffer(_objRef_global__WinUIEditor_IEditor, localeName);
        }
        /// <summary>
        /// Returns the native string.
        /// </summary>
        public string GetFontLocale()
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetFontLocale(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes an int marker number and returns a Layer.
        /// </summary>
        public Layer MarkerGetLayer(int markerNumber)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarkerGetLayer(_objRef_global__WinUIEditor_IEditor, markerNumber);
        }
        /// <summary>
        /// Takes an int margin index and returns a MarginType. SetMarginTypeN is the matching
        /// setter method.
        /// </summary>
        public MarginType GetMarginTypeN(int margin)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetMarginTypeN(_objRef_global__WinUIEditor_IEditor, margin);
        }
        /// <summary>
        /// Getter with the same margin argument. SetMarginWidthN is the matching setter.
        /// </summary>
        public int GetMarginWidthN(int margin)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetMarginWidthN(_objRef_global__WinUIEditor_IEditor, margin);
        }
        /// <summary>
        /// Returns an int mask. SetMarginMaskN is the matching setter.
        /// </summary>
        public int GetMarginMaskN(int margin)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetMarginMaskN(_objRef_global__WinUIEditor_IEditor, margin);
        }
        /// <summary>
        /// Returns a bool. SetMarginSensitiveN is the matching setter.
        /// </summary>
        public bool GetMarginSensitiveN(int margin)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetMarginSensitiveN(_objRef_global__WinUIEditor_IEditor, margin);
        }
        /// <summary>
        /// Returns a CursorShape. SetMarginCursorN is the matching setter.
        /// </summary>
        public CursorShape GetMarginCursorN(int margin)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetMarginCursorN(_objRef_global__WinUIEditor_IEditor, margin);
        }
        /// <summary>
        /// Returns an int colour. SetMarginBackN is the matching setter.
        /// </summary>
        public int GetMarginBackN(int margin)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetMarginBackN(_objRef_global__WinUIEditor_IEditor, margin);
        }
        /// <summary>
        /// Takes an int style and returns an int. StyleSetFore is the matching setter.
        /// </summary>
        public int StyleGetFore(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetFore(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Getter paired with StyleSetBack.
        /// </summary>
        public int StyleGetBack(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetBack(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Returns a bool. StyleSetBold is the matching setter.
        /// </summary>
        public bool StyleGetBold(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetBold(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Getter paired with StyleSetItalic.
        /// </summary>
        public bool StyleGetItalic(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetItalic(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Returns an int. StyleSetSize is the matching setter.
        /// </summary>
        public int StyleGetSize(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetSize(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// An int style plus an IBuffer. Returns an int.
        /// </summary>
        public int StyleGetFontWriteBuffer(int style, global::Windows.Storage.Streams.IBuffer fontName)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetFontWriteBuffer(_objRef_global__WinUIEditor_IEditor, style, fontName);
        }
        /// <summary>
        /// String form of StyleGetFontWriteBuffer.
        /// </summary>
        public string StyleGetFont(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetFont(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Getter paired with StyleSetEOLFilled.
        /// </summary>
        public bool StyleGetEOLFilled(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetEOLFilled(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Getter paired with StyleSetUnderline.
        /// </summary>
        public bool StyleGetUnderline(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetUnderline(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Returns a CaseVisible value.
        /// </summary>
        public CaseVisible StyleGetCase(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetCase(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Returns a CharacterSet value.
        /// </summary>
        public CharacterSet StyleGetCharacterSet(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetCharacterSet(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Getter paired with StyleSetVisible.
        /// </summary>
        public bool StyleGetVisible(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetVisible(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Getter paired with StyleSetChangeable.
        /// </summary>
        public bool StyleGetChangeable(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetChangeable(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Getter paired with StyleSetHotSpot.
        /// </summary>
        public bool StyleGetHotSpot(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetHotSpot(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Returns an int. StyleSetSizeFractional is the matching setter.
        /// </summary>
        public int StyleGetSizeFractional(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetSizeFractional(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Returns a FontWeight value.
        /// </summary>
        public FontWeight StyleGetWeight(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetWeight(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Getter paired with StyleSetCheckMonospaced.
        /// </summary>
        public bool StyleGetCheckMonospaced(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetCheckMonospaced(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Returns a FontStretch value.
        /// </summary>
        public FontStretch StyleGetStretch(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetStretch(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// An int style plus an IBuffer. Returns an int.
        /// </summary>
        public int StyleGetInvisibleRepresentationWriteBuffer(int style, global::Windows.Storage.Streams.IBuffer representation)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetInvisibleRepresentationWriteBuffer(_objRef_global__WinUIEditor_IEditor, style, representation);
        }
        /// <summary>
        /// String form of StyleGetInvisibleRepresentationWriteBuffer.
        /// </summary>
        public string StyleGetInvisibleRepresentation(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.StyleGetInvisibleRepresentation(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Takes an Element key and returns an int colour.
        /// </summary>
        public int GetElementColour(Element element)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetElementColour(_objRef_global__WinUIEditor_IEditor, element);
        }
        /// <summary>
        /// Takes the same Element key and returns a bool.
        /// </summary>
        public bool GetElementIsSet(Element element)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetElementIsSet(_objRef_global__WinUIEditor_IEditor, element);
        }
        /// <summary>
        /// Same key type as GetElementColour.
        /// </summary>
        public bool GetElementAllowsTranslucent(Element element)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetElementAllowsTranslucent(_objRef_global__WinUIEditor_IEditor, element);
        }
        /// <summary>
        /// Same key type as GetElementColour, routed to a separate native method.
        /// </summary>
        public int GetElementBaseColour(Element element)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetElementBaseColour(_objRef_global__WinUIEditor_IEditor, element);
        }
        /// <summary>
        /// Takes an IBuffer and returns an int.
        /// </summary>
        public int GetWordCharsWriteBuffer(global::Windows.Storage.Streams.IBuffer characters)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetWordCharsWriteBuffer(_objRef_global__WinUIEditor_IEditor, characters);
        }
        /// <summary>
        /// Returns the native string. SetWordChars is the matching setter.
        /// </summary>
        public string GetWordChars()
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetWordChars(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes an int action index and returns an int.
        /// </summary>
        public int GetUndoActionType(int action)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetUndoActionType(_objRef_global__WinUIEditor_IEditor, action);
        }
        /// <summary>
        /// Same argument as GetUndoActionType. Returns a long.
        /// </summary>
        public long GetUndoActionPosition(int action)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetUndoActionPosition(_objRef_global__WinUIEditor_IEditor, action);
        }
        /// <summary>
        /// An int action plus an IBuffer. Returns an int.
        /// </summary>
        public int GetUndoActionTextWriteBuffer(int action, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetUndoActionTextWriteBuffer(_objRef_global__WinUIEditor_IEditor, action, text);
        }
        /// <summary>
        /// String form of GetUndoActionTextWriteBuffer.
        /// </summary>
        public string GetUndoActionText(int action)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetUndoActionText(_objRef_global__WinUIEditor_IEditor, action);
        }
        /// <summary>
        /// Takes an int indicator and returns an IndicatorStyle.
        /// </summary>
        public IndicatorStyle IndicGetStyle(int indicator)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndicGetStyle(_objRef_global__WinUIEditor_IEditor, indicator);
        }
        /// <summary>
        /// Getter paired with IndicSetFore.
        /// </summary>
        public int IndicGetFore(int indicator)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndicGetFore(_objRef_global__WinUIEditor_IEditor, indicator);
        }
        /// <summary>
        /// Getter paired with IndicSetUnder.
        /// </summary>
        public bool IndicGetUnder(int indicator)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndicGetUnder(_objRef_global__WinUIEditor_IEditor, indicator);
        }
        /// <summary>
        /// Getter paired with IndicSetHoverStyle.
        /// </summary>
        public IndicatorStyle IndicGetHoverStyle(int indicator)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndicGetHoverStyle(_objRef_global__WinUIEditor_IEditor, indicator);
        }
        /// <summary>
        /// Getter paired with IndicSetHoverFore.
        /// </summary>
        public int IndicGetHoverFore(int indicator)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndicGetHoverFore(_objRef_global__WinUIEditor_IEditor, indicator);
        }
        /// <summary>
        /// Returns IndicFlag values.
        /// </summary>
        public IndicFlag IndicGetFlags(int indicator)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndicGetFlags(_objRef_global__WinUIEditor_IEditor, indicator);
        }
        /// <summary>
        /// Getter paired with IndicSetStrokeWidth.
        /// </summary>
        public int IndicGetStrokeWidth(int indicator)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndicGetStrokeWidth(_objRef_global__WinUIEditor_IEditor, indicator);
        }
        /// <summary>
        /// Takes a long line and returns an int. SetLineState is the matching setter.
        /// </summary>
        public int GetLineState(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetLineState(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Takes a long line and returns an int. SetLineIndentation is the matching setter.
        /// </summary>
        public int GetLineIndentation(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetLineIndentation(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Takes a long line and returns a long.
        /// </summary>
        public long GetLineIndentPosition(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetLineIndentPosition(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Takes a long position and returns a long.
        /// </summary>
        public long GetColumn(long pos)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetColumn(_objRef_global__WinUIEditor_IEditor, pos);
        }
        /// <summary>
        /// Takes a long line and returns a long.
        /// </summary>
        public long GetLineEndPosition(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetLineEndPosition(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Takes a caller-owned IBuffer and returns a long.
        /// </summary>
        public long GetTargetTextWriteBuffer(global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetTargetTextWriteBuffer(_objRef_global__WinUIEditor_IEditor, text);
        }
        /// <summary>
        /// Returns the native string.
        /// </summary>
        public string GetTargetText()
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetTargetText(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes a long line and returns a FoldLevel.
        /// </summary>
        public FoldLevel GetFoldLevel(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetFoldLevel(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// A long line plus a FoldLevel. Returns a long.
        /// </summary>
        public long GetLastChild(long line, FoldLevel level)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetLastChild(_objRef_global__WinUIEditor_IEditor, line, level);
        }
        /// <summary>
        /// Takes a long line and returns a long.
        /// </summary>
        public long GetFoldParent(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetFoldParent(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Takes a long line and returns a bool.
        /// </summary>
        public bool GetLineVisible(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetLineVisible(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Getter paired with SetFoldExpanded.
        /// </summary>
        public bool GetFoldExpanded(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetFoldExpanded(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// An int tag number plus an IBuffer. Returns an int.
        /// </summary>
        public int GetTagWriteBuffer(int tagNumber, global::Windows.Storage.Streams.IBuffer tagValue)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetTagWriteBuffer(_objRef_global__WinUIEditor_IEditor, tagNumber, tagValue);
        }
        /// <summary>
        /// Takes an int and returns a string.
        /// </summary>
        public string GetTag(int tagNumber)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetTag(_objRef_global__WinUIEditor_IEditor, tagNumber);
        }
        /// <summary>
        /// Takes an int index and returns a long.
        /// </summary>
        public long GetMultiEdgeColumn(int which)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetMultiEdgeColumn(_objRef_global__WinUIEditor_IEditor, which);
        }
        /// <summary>
        /// Returns an int. SetHotspotActiveFore is the matching setter.
        /// </summary>
        public int GetHotspotActiveFore()
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetHotspotActiveFore(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Counterpart of GetHotspotActiveFore.
        /// </summary>
        public int GetHotspotActiveBack()
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetHotspotActiveBack(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes an IBuffer and returns an int.
        /// </summary>
        public int GetWhitespaceCharsWriteBuffer(global::Windows.Storage.Streams.IBuffer characters)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetWhitespaceCharsWriteBuffer(_objRef_global__WinUIEditor_IEditor, characters);
        }
        /// <summary>
        /// Returns the native string.
        /// </summary>
        public string GetWhitespaceChars()
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetWhitespaceChars(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes an IBuffer and returns an int.
        /// </summary>
        public int GetPunctuationCharsWriteBuffer(global::Windows.Storage.Streams.IBuffer characters)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetPunctuationCharsWriteBuffer(_objRef_global__WinUIEditor_IEditor, characters);
        }
        /// <summary>
        /// Returns the native string.
        /// </summary>
        public string GetPunctuationChars()
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetPunctuationChars(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes an IBuffer and returns an int.
        /// </summary>
        public int AutoCGetCurrentTextWriteBuffer(global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.AutoCGetCurrentTextWriteBuffer(_objRef_global__WinUIEditor_IEditor, text);
        }
        /// <summary>
        /// Returns the native string.
        /// </summary>
        public string AutoCGetCurrentText()
        {
            return global::ABI.WinUIEditor.IEditorMethods.AutoCGetCurrentText(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes an IBuffer and returns an int.
        /// </summary>
        public int GetCopySeparatorWriteBuffer(global::Windows.Storage.Streams.IBuffer separator)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetCopySeparatorWriteBuffer(_objRef_global__WinUIEditor_IEditor, separator);
        }
        /// <summary>
        /// Returns the native string. SetCopySeparator is the matching setter.
        /// </summary>
        public string GetCopySeparator()
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetCopySeparator(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// A long start and a long length. Returns an opaque ulong.
        /// </summary>
        public ulong GetRangePointer(long start, long lengthRange)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetRangePointer(_objRef_global__WinUIEditor_IEditor, start, lengthRange);
        }
        /// <summary>
        /// Takes an int indicator and returns an Alpha.
        /// </summary>
        public Alpha IndicGetAlpha(int indicator)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndicGetAlpha(_objRef_global__WinUIEditor_IEditor, indicator);
        }
        /// <summary>
        /// Same shape as IndicGetAlpha.
        /// </summary>
        public Alpha IndicGetOutlineAlpha(int indicator)
        {
            return global::ABI.WinUIEditor.IEditorMethods.IndicGetOutlineAlpha(_objRef_global__WinUIEditor_IEditor, indicator);
        }
        /// <summary>
        /// A long line plus an IBuffer. Returns an int.
        /// </summary>
        public int MarginGetTextWriteBuffer(long line, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarginGetTextWriteBuffer(_objRef_global__WinUIEditor_IEditor, line, text);
        }
        /// <summary>
        /// Takes a long line and returns a string.
        /// </summary>
        public string MarginGetText(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarginGetText(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Takes a long line and returns an int.
        /// </summary>
        public int MarginGetStyle(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarginGetStyle(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// A long line plus an IBuffer. Returns an int.
        /// </summary>
        public int MarginGetStylesWriteBuffer(long line, global::Windows.Storage.Streams.IBuffer styles)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarginGetStylesWriteBuffer(_objRef_global__WinUIEditor_IEditor, line, styles);
        }
        /// <summary>
        /// Takes a long line and returns a string.
        /// </summary>
        public string MarginGetStyles(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.MarginGetStyles(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// A long line plus an IBuffer. Returns an int.
        /// </summary>
        public int AnnotationGetTextWriteBuffer(long line, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.AnnotationGetTextWriteBuffer(_objRef_global__WinUIEditor_IEditor, line, text);
        }
        /// <summary>
        /// Takes a long line and returns a string.
        /// </summary>
        public string AnnotationGetText(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.AnnotationGetText(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Takes a long line and returns an int.
        /// </summary>
        public int AnnotationGetStyle(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.AnnotationGetStyle(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// A long line plus an IBuffer. Returns an int.
        /// </summary>
        public int AnnotationGetStylesWriteBuffer(long line, global::Windows.Storage.Streams.IBuffer styles)
        {
            return global::ABI.WinUIEditor.IEditorMethods.AnnotationGetStylesWriteBuffer(_objRef_global__WinUIEditor_IEditor, line, styles);
        }
        /// <summary>
        /// Takes a long line and returns a string.
        /// </summary>
        public string AnnotationGetStyles(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.AnnotationGetStyles(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Takes a long line and returns an int.
        /// </summary>
        public int AnnotationGetLines(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.AnnotationGetLines(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Takes an int selection index and returns a long.
        /// </summary>
        public long GetSelectionNCaret(int selection)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSelectionNCaret(_objRef_global__WinUIEditor_IEditor, selection);
        }
        /// <summary>
        /// Same argument as GetSelectionNCaret.
        /// </summary>
        public long GetSelectionNAnchor(int selection)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSelectionNAnchor(_objRef_global__WinUIEditor_IEditor, selection);
        }
        /// <summary>
        /// Takes an int selection index and returns a long.
        /// </summary>
        public long GetSelectionNCaretVirtualSpace(int selection)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSelectionNCaretVirtualSpace(_objRef_global__WinUIEditor_IEditor, selection);
        }
        /// <summary>
        /// Same argument as GetSelectionNCaretVirtualSpace.
        /// </summary>
        public long GetSelectionNAnchorVirtualSpace(int selection)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSelectionNAnchorVirtualSpace(_objRef_global__WinUIEditor_IEditor, selection);
        }
        /// <summary>
        /// Takes an int selection index and returns a long.
        /// </summary>
        public long GetSelectionNStart(int selection)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSelectionNStart(_objRef_global__WinUIEditor_IEditor, selection);
        }
        /// <summary>
        /// Same argument as GetSelectionNStart.
        /// </summary>
        public long GetSelectionNStartVirtualSpace(int selection)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSelectionNStartVirtualSpace(_objRef_global__WinUIEditor_IEditor, selection);
        }
        /// <summary>
        /// Takes an int selection index and returns a long.
        /// </summary>
        public long GetSelectionNEndVirtualSpace(int selection)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSelectionNEndVirtualSpace(_objRef_global__WinUIEditor_IEditor, selection);
        }
        /// <summary>
        /// Same argument as GetSelectionNStart.
        /// </summary>
        public long GetSelectionNEnd(int selection)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSelectionNEnd(_objRef_global__WinUIEditor_IEditor, selection);
        }
        /// <summary>
        /// Two IBuffers, encoded character then representation. Returns an int.
        /// </summary>
        public int GetRepresentationWriteBuffer(global::Windows.Storage.Streams.IBuffer encodedCharacter, global::Windows.Storage.Streams.IBuffer representation)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetRepresentationWriteBuffer(_objRef_global__WinUIEditor_IEditor, encodedCharacter, representation);
        }
        /// <summary>
        /// Takes a string and returns a string.
        /// </summary>
        public string GetRepresentation(string encodedCharacter)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetRepresentation(_objRef_global__WinUIEditor_IEditor, encodedCharacter);
        }
        /// <summary>
        /// Takes an IBuffer and returns a RepresentationAppearance.
        /// </summary>
        public RepresentationAppearance GetRepresentationAppearanceFromBuffer(global::Windows.Storage.Streams.IBuffer encodedCharacter)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetRepresentationAppearanceFromBuffer(_objRef_global__WinUIEditor_IEditor, encodedCharacter);
        }
        /// <summary>
        /// String overload of GetRepresentationAppearanceFromBuffer.
        /// </summary>
        public RepresentationAppearance GetRepresentationAppearance(string encodedCharacter)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetRepresentationAppearance(_objRef_global__WinUIEditor_IEditor, encodedCharacter);
        }
        /// <summary>
        /// Takes an IBuffer and returns an int.
        /// </summary>
        public int GetRepresentationColourFromBuffer(global::Windows.Storage.Streams.IBuffer encodedCharacter)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetRepresentationColourFromBuffer(_objRef_global__WinUIEditor_IEditor, encodedCharacter);
        }
        /// <summary>
        /// String overload of GetRepresentationColourFromBuffer.
        /// </summary>
        public int GetRepresentationColour(string encodedCharacter)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetRepresentationColour(_objRef_global__WinUIEditor_IEditor, encodedCharacter);
        }
        /// <summary>
        /// A long line plus an IBuffer. Returns an int.
        /// </summary>
        public int EOLAnnotationGetTextWriteBuffer(long line, global::Windows.Storage.Streams.IBuffer text)
        {
            return global::ABI.WinUIEditor.IEditorMethods.EOLAnnotationGetTextWriteBuffer(_objRef_global__WinUIEditor_IEditor, line, text);
        }
        /// <summary>
        /// Takes a long line and returns a string.
        /// </summary>
        public string EOLAnnotationGetText(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.EOLAnnotationGetText(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Takes a long line and returns an int.
        /// </summary>
        public int EOLAnnotationGetStyle(long line)
        {
            return global::ABI.WinUIEditor.IEditorMethods.EOLAnnotationGetStyle(_objRef_global__WinUIEditor_IEditor, line);
        }
        /// <summary>
        /// Takes a Supports value and returns the native bool.
        /// </summary>
        public bool SupportsFeature(Supports feature)
        {
            return global::ABI.WinUIEditor.IEditorMethods.SupportsFeature(_objRef_global__WinUIEditor_IEditor, feature);
        }
        /// <summary>
        /// Two IBuffers, key then value. Returns an int.
        /// </summary>
        public int GetPropertyWriteBuffer(global::Windows.Storage.Streams.IBuffer key, global::Windows.Storage.Streams.IBuffer value)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetPropertyWriteBuffer(_objRef_global__WinUIEditor_IEditor, key, value);
        }
        /// <summary>
        /// Takes a key string and returns a string.
        /// </summary>
        public string GetProperty(string key)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetProperty(_objRef_global__WinUIEditor_IEditor, key);
        }
        /// <summary>
        /// Same shape as GetPropertyWriteBuffer, on its own native method.
        /// </summary>
        public int GetPropertyExpandedWriteBuffer(global::Windows.Storage.Streams.IBuffer key, global::Windows.Storage.Streams.IBuffer value)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetPropertyExpandedWriteBuffer(_objRef_global__WinUIEditor_IEditor, key, value);
        }
        /// <summary>
        /// Takes a key string and returns a string.
        /// </summary>
        public string GetPropertyExpanded(string key)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetPropertyExpanded(_objRef_global__WinUIEditor_IEditor, key);
        }
        /// <summary>
        /// An IBuffer key plus an int default. Returns an int.
        /// </summary>
        public int GetPropertyIntFromBuffer(global::Windows.Storage.Streams.IBuffer key, int defaultValue)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetPropertyIntFromBuffer(_objRef_global__WinUIEditor_IEditor, key, defaultValue);
        }
        /// <summary>
        /// String overload of GetPropertyIntFromBuffer.
        /// </summary>
        public int GetPropertyInt(string key, int defaultValue)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetPropertyInt(_objRef_global__WinUIEditor_IEditor, key, defaultValue);
        }
        /// <summary>
        /// Takes an IBuffer and returns an int.
        /// </summary>
        public int GetLexerLanguageWriteBuffer(global::Windows.Storage.Streams.IBuffer language)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetLexerLanguageWriteBuffer(_objRef_global__WinUIEditor_IEditor, language);
        }
        /// <summary>
        /// Returns the native string.
        /// </summary>
        public string GetLexerLanguage()
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetLexerLanguage(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Takes an int and returns an int.
        /// </summary>
        public int GetSubStylesStart(int styleBase)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSubStylesStart(_objRef_global__WinUIEditor_IEditor, styleBase);
        }
        /// <summary>
        /// Same shape as GetSubStylesStart.
        /// </summary>
        public int GetSubStylesLength(int styleBase)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSubStylesLength(_objRef_global__WinUIEditor_IEditor, styleBase);
        }
        /// <summary>
        /// Takes an int and returns an int.
        /// </summary>
        public int GetStyleFromSubStyle(int subStyle)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetStyleFromSubStyle(_objRef_global__WinUIEditor_IEditor, subStyle);
        }
        /// <summary>
        /// Takes an int and returns an int.
        /// </summary>
        public int GetPrimaryStyleFromStyle(int style)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetPrimaryStyleFromStyle(_objRef_global__WinUIEditor_IEditor, style);
        }
        /// <summary>
        /// Takes an IBuffer and returns an int.
        /// </summary>
        public int GetSubStyleBasesWriteBuffer(global::Windows.Storage.Streams.IBuffer styles)
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSubStyleBasesWriteBuffer(_objRef_global__WinUIEditor_IEditor, styles);
        }
        /// <summary>
        /// Returns the native string.
        /// </summary>
        public string GetSubStyleBases()
        {
            return global::ABI.WinUIEditor.IEditorMethods.GetSubStyleBases(_objRef_global__WinUIEditor_IEditor);
        }
        /// <summary>
        /// Buffer setter paired with GetFontLocaleWriteBuffer.
        /// </summary>
        public void SetFontLocaleFromBuffer(global::Windows.Storage.Streams.IBuffer localeName)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetFontLocaleFromBuffer(_objRef_global__WinUIEditor_IEditor, localeName);
        }
        /// <summary>
        /// String setter paired with GetFontLocale.
        /// </summary>
        public void SetFontLocale(string localeName)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetFontLocale(_objRef_global__WinUIEditor_IEditor, localeName);
        }
        /// <summary>
        /// An int marker number plus an int colour.
        /// </summary>
        public void MarkerSetFore(int markerNumber, int fore)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerSetFore(_objRef_global__WinUIEditor_IEditor, markerNumber, fore);
        }
        /// <summary>
        /// Same shape as MarkerSetFore.
        /// </summary>
        public void MarkerSetBack(int markerNumber, int back)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerSetBack(_objRef_global__WinUIEditor_IEditor, markerNumber, back);
        }
        /// <summary>
        /// Same shape as MarkerSetBack.
        /// </summary>
        public void MarkerSetBackSelected(int markerNumber, int back)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerSetBackSelected(_objRef_global__WinUIEditor_IEditor, markerNumber, back);
        }
        /// <summary>
        /// Same shape as MarkerSetFore.
        /// </summary>
        public void MarkerSetForeTranslucent(int markerNumber, int fore)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerSetForeTranslucent(_objRef_global__WinUIEditor_IEditor, markerNumber, fore);
        }
        /// <summary>
        /// Same shape as MarkerSetBack.
        /// </summary>
        public void MarkerSetBackTranslucent(int markerNumber, int back)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerSetBackTranslucent(_objRef_global__WinUIEditor_IEditor, markerNumber, back);
        }
        /// <summary>
        /// Same shape as MarkerSetBackSelected.
        /// </summary>
        public void MarkerSetBackSelectedTranslucent(int markerNumber, int back)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerSetBackSelectedTranslucent(_objRef_global__WinUIEditor_IEditor, markerNumber, back);
        }
        /// <summary>
        /// An int marker number plus an int named hundredths.
        /// </summary>
        public void MarkerSetStrokeWidth(int markerNumber, int hundredths)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerSetStrokeWidth(_objRef_global__WinUIEditor_IEditor, markerNumber, hundredths);
        }
        /// <summary>
        /// An int marker number plus an Alpha value.
        /// </summary>
        public void MarkerSetAlpha(int markerNumber, Alpha alpha)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerSetAlpha(_objRef_global__WinUIEditor_IEditor, markerNumber, alpha);
        }
        /// <summary>
        /// Setter paired with MarkerGetLayer.
        /// </summary>
        public void MarkerSetLayer(int markerNumber, Layer layer)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarkerSetLayer(_objRef_global__WinUIEditor_IEditor, markerNumber, layer);
        }
        /// <summary>
        /// An int margin index plus a MarginType.
        /// </summary>
        public void SetMarginTypeN(int margin, MarginType marginType)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetMarginTypeN(_objRef_global__WinUIEditor_IEditor, margin, marginType);
        }
        /// <summary>
        /// Setter paired with GetMarginWidthN.
        /// </summary>
        public void SetMarginWidthN(int margin, int pixelWidth)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetMarginWidthN(_objRef_global__WinUIEditor_IEditor, margin, pixelWidth);
        }
        /// <summary>
        /// Setter paired with GetMarginMaskN.
        /// </summary>
        public void SetMarginMaskN(int margin, int mask)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetMarginMaskN(_objRef_global__WinUIEditor_IEditor, margin, mask);
        }
        /// <summary>
        /// Setter paired with GetMarginSensitiveN.
        /// </summary>
        public void SetMarginSensitiveN(int margin, bool sensitive)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetMarginSensitiveN(_objRef_global__WinUIEditor_IEditor, margin, sensitive);
        }
        /// <summary>
        /// Setter paired with GetMarginCursorN.
        /// </summary>
        public void SetMarginCursorN(int margin, CursorShape cursor)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetMarginCursorN(_objRef_global__WinUIEditor_IEditor, margin, cursor);
        }
        /// <summary>
        /// Setter paired with GetMarginBackN.
        /// </summary>
        public void SetMarginBackN(int margin, int back)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetMarginBackN(_objRef_global__WinUIEditor_IEditor, margin, back);
        }
        /// <summary>
        /// An int style plus an int colour.
        /// </summary>
        public void StyleSetFore(int style, int fore)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetFore(_objRef_global__WinUIEditor_IEditor, style, fore);
        }
        /// <summary>
        /// Setter paired with StyleGetBack.
        /// </summary>
        public void StyleSetBack(int style, int back)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetBack(_objRef_global__WinUIEditor_IEditor, style, back);
        }
        /// <summary>
        /// Setter paired with StyleGetBold.
        /// </summary>
        public void StyleSetBold(int style, bool bold)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetBold(_objRef_global__WinUIEditor_IEditor, style, bold);
        }
        /// <summary>
        /// Setter paired with StyleGetItalic.
        /// </summary>
        public void StyleSetItalic(int style, bool italic)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetItalic(_objRef_global__WinUIEditor_IEditor, style, italic);
        }
        /// <summary>
        /// An int style plus an int sizePoints.
        /// </summary>
        public void StyleSetSize(int style, int sizePoints)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetSize(_objRef_global__WinUIEditor_IEditor, style, sizePoints);
        }
        /// <summary>
        /// Buffer overload of StyleSetFont.
        /// </summary>
        public void StyleSetFontFromBuffer(int style, global::Windows.Storage.Streams.IBuffer fontName)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetFontFromBuffer(_objRef_global__WinUIEditor_IEditor, style, fontName);
        }
        /// <summary>
        /// An int style plus a font name string.
        /// </summary>
        public void StyleSetFont(int style, string fontName)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetFont(_objRef_global__WinUIEditor_IEditor, style, fontName);
        }
        /// <summary>
        /// Setter paired with StyleGetEOLFilled.
        /// </summary>
        public void StyleSetEOLFilled(int style, bool eolFilled)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetEOLFilled(_objRef_global__WinUIEditor_IEditor, style, eolFilled);
        }
        /// <summary>
        /// Setter paired with StyleGetUnderline.
        /// </summary>
        public void StyleSetUnderline(int style, bool underline)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetUnderline(_objRef_global__WinUIEditor_IEditor, style, underline);
        }
        /// <summary>
        /// Setter paired with StyleGetCase.
        /// </summary>
        public void StyleSetCase(int style, CaseVisible caseVisible)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetCase(_objRef_global__WinUIEditor_IEditor, style, caseVisible);
        }
        /// <summary>
        /// An int style plus an int sizeHundredthPoints.
        /// </summary>
        public void StyleSetSizeFractional(int style, int sizeHundredthPoints)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetSizeFractional(_objRef_global__WinUIEditor_IEditor, style, sizeHundredthPoints);
        }
        /// <summary>
        /// Setter paired with StyleGetWeight.
        /// </summary>
        public void StyleSetWeight(int style, FontWeight weight)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetWeight(_objRef_global__WinUIEditor_IEditor, style, weight);
        }
        /// <summary>
        /// Setter paired with StyleGetCharacterSet.
        /// </summary>
        public void StyleSetCharacterSet(int style, CharacterSet characterSet)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetCharacterSet(_objRef_global__WinUIEditor_IEditor, style, characterSet);
        }
        /// <summary>
        /// Setter paired with StyleGetHotSpot.
        /// </summary>
        public void StyleSetHotSpot(int style, bool hotspot)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetHotSpot(_objRef_global__WinUIEditor_IEditor, style, hotspot);
        }
        /// <summary>
        /// Setter paired with StyleGetCheckMonospaced.
        /// </summary>
        public void StyleSetCheckMonospaced(int style, bool checkMonospaced)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetCheckMonospaced(_objRef_global__WinUIEditor_IEditor, style, checkMonospaced);
        }
        /// <summary>
        /// Setter paired with StyleGetStretch.
        /// </summary>
        public void StyleSetStretch(int style, FontStretch stretch)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetStretch(_objRef_global__WinUIEditor_IEditor, style, stretch);
        }
        /// <summary>
        /// Buffer overload of StyleSetInvisibleRepresentation.
        /// </summary>
        public void StyleSetInvisibleRepresentationFromBuffer(int style, global::Windows.Storage.Streams.IBuffer representation)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetInvisibleRepresentationFromBuffer(_objRef_global__WinUIEditor_IEditor, style, representation);
        }
        /// <summary>
        /// An int style plus a string.
        /// </summary>
        public void StyleSetInvisibleRepresentation(int style, string representation)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetInvisibleRepresentation(_objRef_global__WinUIEditor_IEditor, style, representation);
        }
        /// <summary>
        /// An Element key plus an int colour.
        /// </summary>
        public void SetElementColour(Element element, int colourElement)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetElementColour(_objRef_global__WinUIEditor_IEditor, element, colourElement);
        }
        /// <summary>
        /// Setter paired with StyleGetVisible.
        /// </summary>
        public void StyleSetVisible(int style, bool visible)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetVisible(_objRef_global__WinUIEditor_IEditor, style, visible);
        }
        /// <summary>
        /// Buffer overload of SetWordChars.
        /// </summary>
        public void SetWordCharsFromBuffer(global::Windows.Storage.Streams.IBuffer characters)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetWordCharsFromBuffer(_objRef_global__WinUIEditor_IEditor, characters);
        }
        /// <summary>
        /// String setter paired with GetWordChars.
        /// </summary>
        public void SetWordChars(string characters)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetWordChars(_objRef_global__WinUIEditor_IEditor, characters);
        }
        /// <summary>
        /// An int indicator plus an IndicatorStyle.
        /// </summary>
        public void IndicSetStyle(int indicator, IndicatorStyle indicatorStyle)
        {
            global::ABI.WinUIEditor.IEditorMethods.IndicSetStyle(_objRef_global__WinUIEditor_IEditor, indicator, indicatorStyle);
        }
        /// <summary>
        /// Setter paired with IndicGetFore.
        /// </summary>
        public void IndicSetFore(int indicator, int fore)
        {
            global::ABI.WinUIEditor.IEditorMethods.IndicSetFore(_objRef_global__WinUIEditor_IEditor, indicator, fore);
        }
        /// <summary>
        /// Setter paired with IndicGetUnder.
        /// </summary>
        public void IndicSetUnder(int indicator, bool under)
        {
            global::ABI.WinUIEditor.IEditorMethods.IndicSetUnder(_objRef_global__WinUIEditor_IEditor, indicator, under);
        }
        /// <summary>
        /// Setter paired with IndicGetHoverStyle.
        /// </summary>
        public void IndicSetHoverStyle(int indicator, IndicatorStyle indicatorStyle)
        {
            global::ABI.WinUIEditor.IEditorMethods.IndicSetHoverStyle(_objRef_global__WinUIEditor_IEditor, indicator, indicatorStyle);
        }
        /// <summary>
        /// Setter paired with IndicGetHoverFore.
        /// </summary>
        public void IndicSetHoverFore(int indicator, int fore)
        {
            global::ABI.WinUIEditor.IEditorMethods.IndicSetHoverFore(_objRef_global__WinUIEditor_IEditor, indicator, fore);
        }
        /// <summary>
        /// Setter paired with IndicGetFlags.
        /// </summary>
        public void IndicSetFlags(int indicator, IndicFlag flags)
        {
            global::ABI.WinUIEditor.IEditorMethods.IndicSetFlags(_objRef_global__WinUIEditor_IEditor, indicator, flags);
        }
        /// <summary>
        /// Setter paired with IndicGetStrokeWidth.
        /// </summary>
        public void IndicSetStrokeWidth(int indicator, int hundredths)
        {
            global::ABI.WinUIEditor.IEditorMethods.IndicSetStrokeWidth(_objRef_global__WinUIEditor_IEditor, indicator, hundredths);
        }
        /// <summary>
        /// A long line plus an int state.
        /// </summary>
        public void SetLineState(long line, int state)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetLineState(_objRef_global__WinUIEditor_IEditor, line, state);
        }
        /// <summary>
        /// Setter paired with StyleGetChangeable.
        /// </summary>
        public void StyleSetChangeable(int style, bool changeable)
        {
            global::ABI.WinUIEditor.IEditorMethods.StyleSetChangeable(_objRef_global__WinUIEditor_IEditor, style, changeable);
        }
        /// <summary>
        /// Buffer overload of AutoCSetFillUps.
        /// </summary>
        public void AutoCSetFillUpsFromBuffer(global::Windows.Storage.Streams.IBuffer characterSet)
        {
            global::ABI.WinUIEditor.IEditorMethods.AutoCSetFillUpsFromBuffer(_objRef_global__WinUIEditor_IEditor, characterSet);
        }
        /// <summary>
        /// Takes a character-set string.
        /// </summary>
        public void AutoCSetFillUps(string characterSet)
        {
            global::ABI.WinUIEditor.IEditorMethods.AutoCSetFillUps(_objRef_global__WinUIEditor_IEditor, characterSet);
        }
        /// <summary>
        /// A long line plus an int indentation.
        /// </summary>
        public void SetLineIndentation(long line, int indentation)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetLineIndentation(_objRef_global__WinUIEditor_IEditor, line, indentation);
        }
        /// <summary>
        /// Takes one long count.
        /// </summary>
        public void AllocateLines(long lines)
        {
            global::ABI.WinUIEditor.IEditorMethods.AllocateLines(_objRef_global__WinUIEditor_IEditor, lines);
        }
        /// <summary>
        /// Setter paired with CallTipPosStart.
        /// </summary>
        public void CallTipSetPosStart(long posStart)
        {
            global::ABI.WinUIEditor.IEditorMethods.CallTipSetPosStart(_objRef_global__WinUIEditor_IEditor, posStart);
        }
        /// <summary>
        /// Takes one int colour.
        /// </summary>
        public void CallTipSetBack(int back)
        {
            global::ABI.WinUIEditor.IEditorMethods.CallTipSetBack(_objRef_global__WinUIEditor_IEditor, back);
        }
        /// <summary>
        /// Same shape as CallTipSetBack.
        /// </summary>
        public void CallTipSetFore(int fore)
        {
            global::ABI.WinUIEditor.IEditorMethods.CallTipSetFore(_objRef_global__WinUIEditor_IEditor, fore);
        }
        /// <summary>
        /// Same shape as CallTipSetFore.
        /// </summary>
        public void CallTipSetForeHlt(int fore)
        {
            global::ABI.WinUIEditor.IEditorMethods.CallTipSetForeHlt(_objRef_global__WinUIEditor_IEditor, fore);
        }
        /// <summary>
        /// Takes an int named tabSize.
        /// </summary>
        public void CallTipUseStyle(int tabSize)
        {
            global::ABI.WinUIEditor.IEditorMethods.CallTipUseStyle(_objRef_global__WinUIEditor_IEditor, tabSize);
        }
        /// <summary>
        /// Takes a bool named above.
        /// </summary>
        public void CallTipSetPosition(bool above)
        {
            global::ABI.WinUIEditor.IEditorMethods.CallTipSetPosition(_objRef_global__WinUIEditor_IEditor, above);
        }
        /// <summary>
        /// A long line plus a FoldLevel.
        /// </summary>
        public void SetFoldLevel(long line, FoldLevel level)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetFoldLevel(_objRef_global__WinUIEditor_IEditor, line, level);
        }
        /// <summary>
        /// Setter paired with GetFoldExpanded.
        /// </summary>
        public void SetFoldExpanded(long line, bool expanded)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetFoldExpanded(_objRef_global__WinUIEditor_IEditor, line, expanded);
        }
        /// <summary>
        /// Takes FoldFlag values.
        /// </summary>
        public void SetFoldFlags(FoldFlag flags)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetFoldFlags(_objRef_global__WinUIEditor_IEditor, flags);
        }
        /// <summary>
        /// useSetting plus an int colour.
        /// </summary>
        public void SetHotspotActiveFore(bool useSetting, int fore)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetHotspotActiveFore(_objRef_global__WinUIEditor_IEditor, useSetting, fore);
        }
        /// <summary>
        /// Same shape as SetHotspotActiveFore.
        /// </summary>
        public void SetHotspotActiveBack(bool useSetting, int back)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetHotspotActiveBack(_objRef_global__WinUIEditor_IEditor, useSetting, back);
        }
        /// <summary>
        /// Buffer overload of SetWhitespaceChars.
        /// </summary>
        public void SetWhitespaceCharsFromBuffer(global::Windows.Storage.Streams.IBuffer characters)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetWhitespaceCharsFromBuffer(_objRef_global__WinUIEditor_IEditor, characters);
        }
        /// <summary>
        /// Setter paired with GetWhitespaceChars.
        /// </summary>
        public void SetWhitespaceChars(string characters)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetWhitespaceChars(_objRef_global__WinUIEditor_IEditor, characters);
        }
        /// <summary>
        /// Buffer overload of SetPunctuationChars.
        /// </summary>
        public void SetPunctuationCharsFromBuffer(global::Windows.Storage.Streams.IBuffer characters)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetPunctuationCharsFromBuffer(_objRef_global__WinUIEditor_IEditor, characters);
        }
        /// <summary>
        /// Setter paired with GetPunctuationChars.
        /// </summary>
        public void SetPunctuationChars(string characters)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetPunctuationChars(_objRef_global__WinUIEditor_IEditor, characters);
        }
        /// <summary>
        /// Buffer overload of SetCopySeparator.
        /// </summary>
        public void SetCopySeparatorFromBuffer(global::Windows.Storage.Streams.IBuffer separator)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetCopySeparatorFromBuffer(_objRef_global__WinUIEditor_IEditor, separator);
        }
        /// <summary>
        /// Setter paired with GetCopySeparator.
        /// </summary>
        public void SetCopySeparator(string separator)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetCopySeparator(_objRef_global__WinUIEditor_IEditor, separator);
        }
        /// <summary>
        /// An int indicator plus an Alpha.
        /// </summary>
        public void IndicSetAlpha(int indicator, Alpha alpha)
        {
            global::ABI.WinUIEditor.IEditorMethods.IndicSetAlpha(_objRef_global__WinUIEditor_IEditor, indicator, alpha);
        }
        /// <summary>
        /// Same shape as IndicSetAlpha.
        /// </summary>
        public void IndicSetOutlineAlpha(int indicator, Alpha alpha)
        {
            global::ABI.WinUIEditor.IEditorMethods.IndicSetOutlineAlpha(_objRef_global__WinUIEditor_IEditor, indicator, alpha);
        }
        /// <summary>
        /// Buffer overload of MarginSetText.
        /// </summary>
        public void MarginSetTextFromBuffer(long line, global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarginSetTextFromBuffer(_objRef_global__WinUIEditor_IEditor, line, text);
        }
        /// <summary>
        /// A long line plus a string.
        /// </summary>
        public void MarginSetText(long line, string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarginSetText(_objRef_global__WinUIEditor_IEditor, line, text);
        }
        /// <summary>
        /// A long line plus an int style.
        /// </summary>
        public void MarginSetStyle(long line, int style)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarginSetStyle(_objRef_global__WinUIEditor_IEditor, line, style);
        }
        /// <summary>
        /// Buffer overload of MarginSetStyles.
        /// </summary>
        public void MarginSetStylesFromBuffer(long line, global::Windows.Storage.Streams.IBuffer styles)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarginSetStylesFromBuffer(_objRef_global__WinUIEditor_IEditor, line, styles);
        }
        /// <summary>
        /// A long line plus a styles string.
        /// </summary>
        public void MarginSetStyles(long line, string styles)
        {
            global::ABI.WinUIEditor.IEditorMethods.MarginSetStyles(_objRef_global__WinUIEditor_IEditor, line, styles);
        }
        /// <summary>
        /// Buffer overload of AnnotationSetText.
        /// </summary>
        public void AnnotationSetTextFromBuffer(long line, global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.AnnotationSetTextFromBuffer(_objRef_global__WinUIEditor_IEditor, line, text);
        }
        /// <summary>
        /// A long line plus a string.
        /// </summary>
        public void AnnotationSetText(long line, string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.AnnotationSetText(_objRef_global__WinUIEditor_IEditor, line, text);
        }
        /// <summary>
        /// A long line plus an int style.
        /// </summary>
        public void AnnotationSetStyle(long line, int style)
        {
            global::ABI.WinUIEditor.IEditorMethods.AnnotationSetStyle(_objRef_global__WinUIEditor_IEditor, line, style);
        }
        /// <summary>
        /// Buffer overload of AnnotationSetStyles.
        /// </summary>
        public void AnnotationSetStylesFromBuffer(long line, global::Windows.Storage.Streams.IBuffer styles)
        {
            global::ABI.WinUIEditor.IEditorMethods.AnnotationSetStylesFromBuffer(_objRef_global__WinUIEditor_IEditor, line, styles);
        }
        /// <summary>
        /// A long line plus a styles string.
        /// </summary>
        public void AnnotationSetStyles(long line, string styles)
        {
            global::ABI.WinUIEditor.IEditorMethods.AnnotationSetStyles(_objRef_global__WinUIEditor_IEditor, line, styles);
        }
        /// <summary>
        /// An int selection index plus a long.
        /// </summary>
        public void SetSelectionNCaret(int selection, long caret)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetSelectionNCaret(_objRef_global__WinUIEditor_IEditor, selection, caret);
        }
        /// <summary>
        /// Setter paired with GetSelectionNAnchor.
        /// </summary>
        public void SetSelectionNAnchor(int selection, long anchor)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetSelectionNAnchor(_objRef_global__WinUIEditor_IEditor, selection, anchor);
        }
        /// <summary>
        /// Setter paired with GetSelectionNCaretVirtualSpace.
        /// </summary>
        public void SetSelectionNCaretVirtualSpace(int selection, long space)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetSelectionNCaretVirtualSpace(_objRef_global__WinUIEditor_IEditor, selection, space);
        }
        /// <summary>
        /// Setter paired with GetSelectionNAnchorVirtualSpace.
        /// </summary>
        public void SetSelectionNAnchorVirtualSpace(int selection, long space)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetSelectionNAnchorVirtualSpace(_objRef_global__WinUIEditor_IEditor, selection, space);
        }
        /// <summary>
        /// The long argument is named anchor, although the method name refers to start.
        /// </summary>
        public void SetSelectionNStart(int selection, long anchor)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetSelectionNStart(_objRef_global__WinUIEditor_IEditor, selection, anchor);
        }
        /// <summary>
        /// The long argument is named caret, although the method name refers to end.
        /// </summary>
        public void SetSelectionNEnd(int selection, long caret)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetSelectionNEnd(_objRef_global__WinUIEditor_IEditor, selection, caret);
        }
        /// <summary>
        /// Takes one int colour.
        /// </summary>
        public void SetAdditionalSelFore(int fore)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetAdditionalSelFore(_objRef_global__WinUIEditor_IEditor, fore);
        }
        /// <summary>
        /// Same shape as SetAdditionalSelFore.
        /// </summary>
        public void SetAdditionalSelBack(int back)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetAdditionalSelBack(_objRef_global__WinUIEditor_IEditor, back);
        }
        /// <summary>
        /// Takes one int width.
        /// </summary>
        public void RGBAImageSetWidth(int width)
        {
            global::ABI.WinUIEditor.IEditorMethods.RGBAImageSetWidth(_objRef_global__WinUIEditor_IEditor, width);
        }
        /// <summary>
        /// Takes one int height.
        /// </summary>
        public void RGBAImageSetHeight(int height)
        {
            global::ABI.WinUIEditor.IEditorMethods.RGBAImageSetHeight(_objRef_global__WinUIEditor_IEditor, height);
        }
        /// <summary>
        /// Takes an int named scalePercent.
        /// </summary>
        public void RGBAImageSetScale(int scalePercent)
        {
            global::ABI.WinUIEditor.IEditorMethods.RGBAImageSetScale(_objRef_global__WinUIEditor_IEditor, scalePercent);
        }
        /// <summary>
        /// Two IBuffers, encoded character then representation.
        /// </summary>
        public void SetRepresentationFromBuffer(global::Windows.Storage.Streams.IBuffer encodedCharacter, global::Windows.Storage.Streams.IBuffer representation)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetRepresentationFromBuffer(_objRef_global__WinUIEditor_IEditor, encodedCharacter, representation);
        }
        /// <summary>
        /// Two strings, in the same order.
        /// </summary>
        public void SetRepresentation(string encodedCharacter, string representation)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetRepresentation(_objRef_global__WinUIEditor_IEditor, encodedCharacter, representation);
        }
        /// <summary>
        /// An IBuffer plus a RepresentationAppearance.
        /// </summary>
        public void SetRepresentationAppearanceFromBuffer(global::Windows.Storage.Streams.IBuffer encodedCharacter, RepresentationAppearance appearance)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetRepresentationAppearanceFromBuffer(_objRef_global__WinUIEditor_IEditor, encodedCharacter, appearance);
        }
        /// <summary>
        /// String overload of SetRepresentationAppearanceFromBuffer.
        /// </summary>
        public void SetRepresentationAppearance(string encodedCharacter, RepresentationAppearance appearance)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetRepresentationAppearance(_objRef_global__WinUIEditor_IEditor, encodedCharacter, appearance);
        }
        /// <summary>
        /// An IBuffer plus an int colour.
        /// </summary>
        public void SetRepresentationColourFromBuffer(global::Windows.Storage.Streams.IBuffer encodedCharacter, int colour)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetRepresentationColourFromBuffer(_objRef_global__WinUIEditor_IEditor, encodedCharacter, colour);
        }
        /// <summary>
        /// String overload of SetRepresentationColourFromBuffer.
        /// </summary>
        public void SetRepresentationColour(string encodedCharacter, int colour)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetRepresentationColour(_objRef_global__WinUIEditor_IEditor, encodedCharacter, colour);
        }
        /// <summary>
        /// Buffer overload of EOLAnnotationSetText.
        /// </summary>
        public void EOLAnnotationSetTextFromBuffer(long line, global::Windows.Storage.Streams.IBuffer text)
        {
            global::ABI.WinUIEditor.IEditorMethods.EOLAnnotationSetTextFromBuffer(_objRef_global__WinUIEditor_IEditor, line, text);
        }
        /// <summary>
        /// A long line plus a string.
        /// </summary>
        public void EOLAnnotationSetText(long line, string text)
        {
            global::ABI.WinUIEditor.IEditorMethods.EOLAnnotationSetText(_objRef_global__WinUIEditor_IEditor, line, text);
        }
        /// <summary>
        /// A long line plus an int style.
        /// </summary>
        public void EOLAnnotationSetStyle(long line, int style)
        {
            global::ABI.WinUIEditor.IEditorMethods.EOLAnnotationSetStyle(_objRef_global__WinUIEditor_IEditor, line, style);
        }
        /// <summary>
        /// Two IBuffers, key then value.
        /// </summary>
        public void SetPropertyFromBuffer(global::Windows.Storage.Streams.IBuffer key, global::Windows.Storage.Streams.IBuffer value)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetPropertyFromBuffer(_objRef_global__WinUIEditor_IEditor, key, value);
        }
        /// <summary>
        /// Setter paired with GetProperty.
        /// </summary>
        public void SetProperty(string key, string value)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetProperty(_objRef_global__WinUIEditor_IEditor, key, value);
        }
        /// <summary>
        /// An int set index plus an IBuffer.
        /// </summary>
        public void SetKeyWordsFromBuffer(int keyWordSet, global::Windows.Storage.Streams.IBuffer keyWords)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetKeyWordsFromBuffer(_objRef_global__WinUIEditor_IEditor, keyWordSet, keyWords);
        }
        /// <summary>
        /// String overload of SetKeyWordsFromBuffer.
        /// </summary>
        public void SetKeyWords(int keyWordSet, string keyWords)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetKeyWords(_objRef_global__WinUIEditor_IEditor, keyWordSet, keyWords);
        }
        /// <summary>
        /// An int style plus an IBuffer.
        /// </summary>
        public void SetIdentifiersFromBuffer(int style, global::Windows.Storage.Streams.IBuffer identifiers)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetIdentifiersFromBuffer(_objRef_global__WinUIEditor_IEditor, style, identifiers);
        }
        /// <summary>
        /// String overload of SetIdentifiersFromBuffer.
        /// </summary>
        public void SetIdentifiers(int style, string identifiers)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetIdentifiers(_objRef_global__WinUIEditor_IEditor, style, identifiers);
        }
        /// <summary>
        /// Takes one ulong, forwarded without interpretation.
        /// </summary>
        public void SetILexer(ulong ilexer)
        {
            global::ABI.WinUIEditor.IEditorMethods.SetILexer(_objRef_global__WinUIEditor_IEditor, ilexer);
        }
        /// <summary>
        /// No delegate list is kept in this class. Both accessors fetch the event source from
        /// IEditorMethods, passing the interface reference and this wrapper, and then call
        /// Subscribe or Unsubscribe on it. Since add and remove fetch the source with the same
        /// arguments, removing a handler goes back through the same route it was added by.
        /// </summary>
        public event AutoCCancelledHandler AutoCCancelled
        { 

            add {
                // The source is fetched on each add, not stored in a field of the wrapper.
                global::ABI.WinUIEditor.IEditorMethods.Get_AutoCCancelled2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                // Removal uses the same fetch, then hands the delegate to Unsubscribe.
                global::ABI.WinUIEditor.IEditorMethods.Get_AutoCCancelled2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route as AutoCCancelled, through its own source getter.
        /// </summary>
        public event AutoCCharDeletedHandler AutoCCharDeleted
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_AutoCCharDeleted2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_AutoCCharDeleted2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with AutoCCompletedHandler delegates.
        /// </summary>
        public event AutoCCompletedHandler AutoCCompleted
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_AutoCCompleted2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_AutoCCompleted2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with AutoCSelectionHandler delegates.
        /// </summary>
        public event AutoCSelectionHandler AutoCSelection
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_AutoCSelection2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_AutoCSelection2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route. Its name and handler type differ from AutoCSelection.
        /// </summary>
        public event AutoCSelectionChangeHandler AutoCSelectionChange
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_AutoCSelectionChange2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_AutoCSelectionChange2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with CallTipClickHandler delegates.
        /// </summary>
        public event CallTipClickHandler CallTipClick
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_CallTipClick2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_CallTipClick2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with CharAddedHandler delegates.
        /// </summary>
        public event CharAddedHandler CharAdded
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_CharAdded2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_CharAdded2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with DoubleClickHandler delegates.
        /// </summary>
        public event DoubleClickHandler DoubleClick
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_DoubleClick2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_DoubleClick2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with DwellEndHandler delegates.
        /// </summary>
        public event DwellEndHandler DwellEnd
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_DwellEnd2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_DwellEnd2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with DwellStartHandler delegates.
        /// </summary>
        public event DwellStartHandler DwellStart
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_DwellStart2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_DwellStart2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with FocusInHandler delegates.
        /// </summary>
        public event FocusInHandler FocusIn
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_FocusIn2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_FocusIn2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with FocusOutHandler delegates.
        /// </summary>
        public event FocusOutHandler FocusOut
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_FocusOut2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_FocusOut2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with HotSpotClickHandler delegates.
        /// </summary>
        public event HotSpotClickHandler HotSpotClick
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_HotSpotClick2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_HotSpotClick2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with HotSpotDoubleClickHandler delegates.
        /// </summary>
        public event HotSpotDoubleClickHandler HotSpotDoubleClick
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_HotSpotDoubleClick2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_HotSpotDoubleClick2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with HotSpotReleaseClickHandler delegates.
        /// </summary>
        public event HotSpotReleaseClickHandler HotSpotReleaseClick
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_HotSpotReleaseClick2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_HotSpotReleaseClick2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with IndicatorClickHandler delegates.
        /// </summary>
        public event IndicatorClickHandler IndicatorClick
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_IndicatorClick2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_IndicatorClick2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with IndicatorReleaseHandler delegates.
        /// </summary>
        public event IndicatorReleaseHandler IndicatorRelease
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_IndicatorRelease2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_IndicatorRelease2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with KeyHandler delegates.
        /// </summary>
        public event KeyHandler Key
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_Key2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_Key2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with MacroRecordHandler delegates.
        /// </summary>
        public event MacroRecordHandler MacroRecord
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_MacroRecord2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_MacroRecord2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with MarginClickHandler delegates.
        /// </summary>
        public event MarginClickHandler MarginClick
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_MarginClick2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_MarginClick2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with MarginRightClickHandler delegates.
        /// </summary>
        public event MarginRightClickHandler MarginRightClick
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_MarginRightClick2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_MarginRightClick2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with ModifiedHandler delegates.
        /// </summary>
        public event ModifiedHandler Modified
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_Modified2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_Modified2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with ModifyAttemptROHandler delegates.
        /// </summary>
        public event ModifyAttemptROHandler ModifyAttemptRO
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_ModifyAttemptRO2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_ModifyAttemptRO2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with NeedShownHandler delegates.
        /// </summary>
        public event NeedShownHandler NeedShown
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_NeedShown2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_NeedShown2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with PaintedHandler delegates.
        /// </summary>
        public event PaintedHandler Painted
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_Painted2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_Painted2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with SavePointLeftHandler delegates.
        /// </summary>
        public event SavePointLeftHandler SavePointLeft
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_SavePointLeft2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_SavePointLeft2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with SavePointReachedHandler delegates.
        /// </summary>
        public event SavePointReachedHandler SavePointReached
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_SavePointReached2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_SavePointReached2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with StyleNeededHandler delegates.
        /// </summary>
        public event StyleNeededHandler StyleNeeded
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_StyleNeeded2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_StyleNeeded2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with URIDroppedHandler delegates.
        /// </summary>
        public event URIDroppedHandler URIDropped
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_URIDropped2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_URIDropped2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with UpdateUIHandler delegates.
        /// </summary>
        public event UpdateUIHandler UpdateUI
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_UpdateUI2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_UpdateUI2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with UserListSelectionHandler delegates.
        /// </summary>
        public event UserListSelectionHandler UserListSelection
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_UserListSelection2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_UserListSelection2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Same subscription route, with ZoomChangedHandler delegates.
        /// </summary>
        public event ZoomChangedHandler ZoomChanged
        { 

            add {
                global::ABI.WinUIEditor.IEditorMethods.Get_ZoomChanged2(_objRef_global__WinUIEditor_IEditor, this).Subscribe(value);
            }
            remove {
                global::ABI.WinUIEditor.IEditorMethods.Get_ZoomChanged2(_objRef_global__WinUIEditor_IEditor, this).Unsubscribe(value);
            }
        }
        /// <summary>
        /// Like every property below, each get and each set is one native call. Nothing is cached,
        /// so two reads can differ if native state changes in between.
        /// </summary>
        public global::WinUIEditor.Accessibility Accessibility
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Accessibility(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_Accessibility(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int colour value read and written natively.
        /// </summary>
        public int AdditionalCaretFore
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AdditionalCaretFore(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AdditionalCaretFore(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool AdditionalCaretsBlink
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AdditionalCaretsBlink(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AdditionalCaretsBlink(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool AdditionalCaretsVisible
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AdditionalCaretsVisible(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AdditionalCaretsVisible(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An Alpha value. Like the other accessors, the setter passes it through without range
        /// checks.
        /// </summary>
        public global::WinUIEditor.Alpha AdditionalSelAlpha
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AdditionalSelAlpha(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AdditionalSelAlpha(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool AdditionalSelectionTyping
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AdditionalSelectionTyping(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AdditionalSelectionTyping(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Has no setter, so it can only be read through this wrapper.
        /// </summary>
        public bool AllLinesVisible
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AllLinesVisible(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// A long read and written natively. SetSel and SetSelection take an anchor as well.
        /// </summary>
        public long Anchor
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Anchor(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_Anchor(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int offset.
        /// </summary>
        public int AnnotationStyleOffset
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AnnotationStyleOffset(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AnnotationStyleOffset(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An AnnotationVisible value.
        /// </summary>
        public global::WinUIEditor.AnnotationVisible AnnotationVisible
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AnnotationVisible(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AnnotationVisible(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool AutoCAutoHide
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCAutoHide(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCAutoHide(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool AutoCCancelAtStart
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCCancelAtStart(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCCancelAtStart(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A CaseInsensitiveBehaviour value.
        /// </summary>
        public global::WinUIEditor.CaseInsensitiveBehaviour AutoCCaseInsensitiveBehaviour
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCCaseInsensitiveBehaviour(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCCaseInsensitiveBehaviour(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool AutoCChooseSingle
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCChooseSingle(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCChooseSingle(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only int, queried fresh on each read.
        /// </summary>
        public int AutoCCurrent
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCCurrent(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool AutoCDropRestOfWord
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCDropRestOfWord(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCDropRestOfWord(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool AutoCIgnoreCase
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCIgnoreCase(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCIgnoreCase(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int AutoCMaxHeight
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCMaxHeight(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCMaxHeight(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int AutoCMaxWidth
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCMaxWidth(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCMaxWidth(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A MultiAutoComplete value.
        /// </summary>
        public global::WinUIEditor.MultiAutoComplete AutoCMulti
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCMulti(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCMulti(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// AutoCompleteOption flags.
        /// </summary>
        public global::WinUIEditor.AutoCompleteOption AutoCOptions
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCOptions(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCOptions(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An Ordering value.
        /// </summary>
        public global::WinUIEditor.Ordering AutoCOrder
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCOrder(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCOrder(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Held as an int rather than a char, so callers convert the separator character
        /// themselves.
        /// </summary>
        public int AutoCSeparator
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCSeparator(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCSeparator(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int style.
        /// </summary>
        public int AutoCStyle
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCStyle(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCStyle(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int, like AutoCSeparator.
        /// </summary>
        public int AutoCTypeSeparator
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutoCTypeSeparator(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutoCTypeSeparator(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An AutomaticFold value.
        /// </summary>
        public global::WinUIEditor.AutomaticFold AutomaticFold
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_AutomaticFold(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_AutomaticFold(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool BackSpaceUnIndents
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_BackSpaceUnIndents(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_BackSpaceUnIndents(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A Bidirectional value.
        /// </summary>
        public global::WinUIEditor.Bidirectional Bidirectional
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Bidirectional(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_Bidirectional(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool BufferedDraw
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_BufferedDraw(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_BufferedDraw(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int colour.
        /// </summary>
        public int CaretFore
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CaretFore(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CaretFore(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int colour.
        /// </summary>
        public int CaretLineBack
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CaretLineBack(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CaretLineBack(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An Alpha value.
        /// </summary>
        public global::WinUIEditor.Alpha CaretLineBackAlpha
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CaretLineBackAlpha(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CaretLineBackAlpha(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int CaretLineFrame
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CaretLineFrame(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CaretLineFrame(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool CaretLineHighlightSubLine
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CaretLineHighlightSubLine(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CaretLineHighlightSubLine(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A Layer value.
        /// </summary>
        public global::WinUIEditor.Layer CaretLineLayer
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CaretLineLayer(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CaretLineLayer(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool CaretLineVisible
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CaretLineVisible(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CaretLineVisible(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool CaretLineVisibleAlways
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CaretLineVisibleAlways(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CaretLineVisibleAlways(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int CaretPeriod
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CaretPeriod(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CaretPeriod(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A CaretSticky value. ToggleCaretSticky is a separate command.
        /// </summary>
        public global::WinUIEditor.CaretSticky CaretSticky
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CaretSticky(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CaretSticky(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A CaretStyle value.
        /// </summary>
        public global::WinUIEditor.CaretStyle CaretStyle
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CaretStyle(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CaretStyle(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int width.
        /// </summary>
        public int CaretWidth
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CaretWidth(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CaretWidth(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A ChangeHistoryOption value.
        /// </summary>
        public global::WinUIEditor.ChangeHistoryOption ChangeHistory
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_ChangeHistory(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_ChangeHistory(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int CharacterCategoryOptimization
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CharacterCategoryOptimization(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CharacterCategoryOptimization(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only ulong, returned as it is.
        /// </summary>
        public ulong CharacterPointer
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CharacterPointer(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int CodePage
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CodePage(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CodePage(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool CommandEvents
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CommandEvents(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CommandEvents(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int ControlCharSymbol
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_ControlCharSymbol(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_ControlCharSymbol(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A long position read and written natively.
        /// </summary>
        public long CurrentPos
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_CurrentPos(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_CurrentPos(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A CursorShape value.
        /// </summary>
        public global::WinUIEditor.CursorShape Cursor
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Cursor(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_Cursor(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only ulong.
        /// </summary>
        public ulong DirectFunction
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_DirectFunction(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// Read-only ulong.
        /// </summary>
        public ulong DirectPointer
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_DirectPointer(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// Read-only ulong.
        /// </summary>
        public ulong DirectStatusFunction
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_DirectStatusFunction(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// Read-only int.
        /// </summary>
        public int DistanceToSecondaryStyles
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_DistanceToSecondaryStyles(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// A ulong, readable and writable. CreateDocument returns the same type.
        /// </summary>
        public ulong DocPointer
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_DocPointer(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_DocPointer(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only DocumentOption flags.
        /// </summary>
        public global::WinUIEditor.DocumentOption DocumentOptions
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_DocumentOptions(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// An int offset.
        /// </summary>
        public int EOLAnnotationStyleOffset
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_EOLAnnotationStyleOffset(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_EOLAnnotationStyleOffset(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An EOLAnnotationVisible value.
        /// </summary>
        public global::WinUIEditor.EOLAnnotationVisible EOLAnnotationVisible
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_EOLAnnotationVisible(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_EOLAnnotationVisible(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An EndOfLine value. ConvertEOLs takes the same enum.
        /// </summary>
        public global::WinUIEditor.EndOfLine EOLMode
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_EOLMode(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_EOLMode(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int colour.
        /// </summary>
        public int EdgeColour
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_EdgeColour(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_EdgeColour(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A long column.
        /// </summary>
        public long EdgeColumn
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_EdgeColumn(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_EdgeColumn(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An EdgeVisualStyle value.
        /// </summary>
        public global::WinUIEditor.EdgeVisualStyle EdgeMode
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_EdgeMode(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_EdgeMode(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool EndAtLastLine
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_EndAtLastLine(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_EndAtLastLine(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only long.
        /// </summary>
        public long EndStyled
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_EndStyled(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int ExtraAscent
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_ExtraAscent(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_ExtraAscent(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Counterpart of ExtraAscent.
        /// </summary>
        public int ExtraDescent
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_ExtraDescent(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_ExtraDescent(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A long line read and written natively.
        /// </summary>
        public long FirstVisibleLine
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_FirstVisibleLine(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_FirstVisibleLine(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively. GrabFocus is a separate command.
        /// </summary>
        public bool Focus
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Focus(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_Focus(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A FoldDisplayTextStyle value.
        /// </summary>
        public global::WinUIEditor.FoldDisplayTextStyle FoldDisplayTextStyle
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_FoldDisplayTextStyle(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_FoldDisplayTextStyle(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A FontQuality value.
        /// </summary>
        public global::WinUIEditor.FontQuality FontQuality
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_FontQuality(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_FontQuality(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only long.
        /// </summary>
        public long GapPosition
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_GapPosition(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool HScrollBar
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_HScrollBar(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_HScrollBar(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A long read and written natively.
        /// </summary>
        public long HighlightGuide
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_HighlightGuide(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_HighlightGuide(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool HotspotActiveUnderline
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_HotspotActiveUnderline(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_HotspotActiveUnderline(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool HotspotSingleLine
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_HotspotSingleLine(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_HotspotSingleLine(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An IMEInteraction value.
        /// </summary>
        public global::WinUIEditor.IMEInteraction IMEInteraction
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_IMEInteraction(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_IMEInteraction(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int Identifier
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Identifier(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_Identifier(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An IdleStyling value.
        /// </summary>
        public global::WinUIEditor.IdleStyling IdleStyling
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_IdleStyling(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_IdleStyling(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int Indent
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Indent(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_Indent(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An IndentView value.
        /// </summary>
        public global::WinUIEditor.IndentView IndentationGuides
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_IndentationGuides(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_IndentationGuides(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int indicator number.
        /// </summary>
        public int IndicatorCurrent
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_IndicatorCurrent(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_IndicatorCurrent(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int IndicatorValue
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_IndicatorValue(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_IndicatorValue(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A LineCache value.
        /// </summary>
        public global::WinUIEditor.LineCache LayoutCache
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_LayoutCache(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_LayoutCache(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int LayoutThreads
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_LayoutThreads(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_LayoutThreads(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only long.
        /// </summary>
        public long Length
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Length(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// Read-only int.
        /// </summary>
        public int Lexer
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Lexer(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// Read-only LineCharacterIndexType.
        /// </summary>
        public global::WinUIEditor.LineCharacterIndexType LineCharacterIndex
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_LineCharacterIndex(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// Read-only long.
        /// </summary>
        public long LineCount
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_LineCount(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// Read-only LineEndType flags.
        /// </summary>
        public global::WinUIEditor.LineEndType LineEndTypesActive
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_LineEndTypesActive(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// LineEndType flags that can be both read and written.
        /// </summary>
        public global::WinUIEditor.LineEndType LineEndTypesAllowed
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_LineEndTypesAllowed(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_LineEndTypesAllowed(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only LineEndType flags.
        /// </summary>
        public global::WinUIEditor.LineEndType LineEndTypesSupported
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_LineEndTypesSupported(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// Read-only long.
        /// </summary>
        public long LinesOnScreen
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_LinesOnScreen(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// An int selection index.
        /// </summary>
        public int MainSelection
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_MainSelection(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_MainSelection(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int MarginLeft
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_MarginLeft(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_MarginLeft(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// MarginOption flags.
        /// </summary>
        public global::WinUIEditor.MarginOption MarginOptions
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_MarginOptions(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_MarginOptions(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Counterpart of MarginLeft.
        /// </summary>
        public int MarginRight
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_MarginRight(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_MarginRight(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int offset.
        /// </summary>
        public int MarginStyleOffset
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_MarginStyleOffset(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_MarginStyleOffset(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int count read and written natively.
        /// </summary>
        public int Margins
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Margins(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_Margins(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only int.
        /// </summary>
        public int MaxLineState
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_MaxLineState(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// ModificationFlags value.
        /// </summary>
        public global::WinUIEditor.ModificationFlags ModEventMask
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_ModEventMask(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_ModEventMask(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only bool. SetSavePoint is a separate command.
        /// </summary>
        public bool Modify
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Modify(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool MouseDownCaptures
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_MouseDownCaptures(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_MouseDownCaptures(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int MouseDwellTime
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_MouseDwellTime(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_MouseDwellTime(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool MouseSelectionRectangularSwitch
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_MouseSelectionRectangularSwitch(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_MouseSelectionRectangularSwitch(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool MouseWheelCaptures
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_MouseWheelCaptures(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_MouseWheelCaptures(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool MoveExtendsSelection
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_MoveExtendsSelection(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_MoveExtendsSelection(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A MultiPaste value.
        /// </summary>
        public global::WinUIEditor.MultiPaste MultiPaste
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_MultiPaste(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_MultiPaste(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool MultipleSelection
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_MultipleSelection(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_MultipleSelection(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only int.
        /// </summary>
        public int NamedStyles
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_NamedStyles(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// A bool. EditToggleOvertype is a separate command.
        /// </summary>
        public bool Overtype
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Overtype(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_Overtype(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool PasteConvertEndings
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_PasteConvertEndings(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_PasteConvertEndings(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A PhasesDraw value.
        /// </summary>
        public global::WinUIEditor.PhasesDraw PhasesDraw
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_PhasesDraw(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_PhasesDraw(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int PositionCache
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_PositionCache(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_PositionCache(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A PrintOption value.
        /// </summary>
        public global::WinUIEditor.PrintOption PrintColourMode
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_PrintColourMode(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_PrintColourMode(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int PrintMagnification
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_PrintMagnification(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_PrintMagnification(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A Wrap value, the same type as WrapMode.
        /// </summary>
        public global::WinUIEditor.Wrap PrintWrapMode
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_PrintWrapMode(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_PrintWrapMode(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_ReadOnly(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_ReadOnly(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A long read and written natively.
        /// </summary>
        public long RectangularSelectionAnchor
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_RectangularSelectionAnchor(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_RectangularSelectionAnchor(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A long read and written natively.
        /// </summary>
        public long RectangularSelectionAnchorVirtualSpace
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_RectangularSelectionAnchorVirtualSpace(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_RectangularSelectionAnchorVirtualSpace(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A long read and written natively.
        /// </summary>
        public long RectangularSelectionCaret
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_RectangularSelectionCaret(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_RectangularSelectionCaret(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A long read and written natively.
        /// </summary>
        public long RectangularSelectionCaretVirtualSpace
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_RectangularSelectionCaretVirtualSpace(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_RectangularSelectionCaretVirtualSpace(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int RectangularSelectionModifier
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_RectangularSelectionModifier(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_RectangularSelectionModifier(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int ScrollWidth
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_ScrollWidth(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_ScrollWidth(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool ScrollWidthTracking
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_ScrollWidthTracking(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_ScrollWidthTracking(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// FindOption flags, the type FindText and SearchNext also take.
        /// </summary>
        public global::WinUIEditor.FindOption SearchFlags
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_SearchFlags(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_SearchFlags(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An Alpha value.
        /// </summary>
        public global::WinUIEditor.Alpha SelAlpha
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_SelAlpha(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_SelAlpha(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool SelEOLFilled
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_SelEOLFilled(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_SelEOLFilled(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only bool.
        /// </summary>
        public bool SelectionEmpty
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_SelectionEmpty(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// A long read and written natively.
        /// </summary>
        public long SelectionEnd
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_SelectionEnd(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_SelectionEnd(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only bool. HideSelection is the command that takes a bool.
        /// </summary>
        public bool SelectionHidden
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_SelectionHidden(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// Read-only bool.
        /// </summary>
        public bool SelectionIsRectangle
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_SelectionIsRectangle(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// A Layer value.
        /// </summary>
        public global::WinUIEditor.Layer SelectionLayer
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_SelectionLayer(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_SelectionLayer(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A SelectionMode value. ChangeSelectionMode takes the same enum.
        /// </summary>
        public global::WinUIEditor.SelectionMode SelectionMode
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_SelectionMode(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_SelectionMode(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A long read and written natively.
        /// </summary>
        public long SelectionStart
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_SelectionStart(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_SelectionStart(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only int count.
        /// </summary>
        public int Selections
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Selections(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// A Status value.
        /// </summary>
        public global::WinUIEditor.Status Status
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Status(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_Status(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A TabDrawMode value.
        /// </summary>
        public global::WinUIEditor.TabDrawMode TabDrawMode
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_TabDrawMode(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_TabDrawMode(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool TabIndents
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_TabIndents(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_TabIndents(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int TabMinimumWidth
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_TabMinimumWidth(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_TabMinimumWidth(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int TabWidth
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_TabWidth(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_TabWidth(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A long read and written natively. SetTargetRange sets start and end in one call.
        /// </summary>
        public long TargetEnd
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_TargetEnd(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_TargetEnd(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A long read and written natively.
        /// </summary>
        public long TargetEndVirtualSpace
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_TargetEndVirtualSpace(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_TargetEndVirtualSpace(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A long read and written natively.
        /// </summary>
        public long TargetStart
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_TargetStart(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_TargetStart(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A long read and written natively.
        /// </summary>
        public long TargetStartVirtualSpace
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_TargetStartVirtualSpace(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_TargetStartVirtualSpace(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A Technology value.
        /// </summary>
        public global::WinUIEditor.Technology Technology
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Technology(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_Technology(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only long.
        /// </summary>
        public long TextLength
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_TextLength(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// Read-only int.
        /// </summary>
        public int UndoActions
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_UndoActions(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool UndoCollection
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_UndoCollection(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_UndoCollection(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int UndoCurrent
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_UndoCurrent(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_UndoCurrent(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int UndoDetach
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_UndoDetach(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_UndoDetach(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int UndoSavePoint
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_UndoSavePoint(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_UndoSavePoint(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// Read-only int.
        /// </summary>
        public int UndoSequence
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_UndoSequence(_objRef_global__WinUIEditor_IEditor);
            }

           
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int UndoTentative
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_UndoTentative(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_UndoTentative(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool UseTabs
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_UseTabs(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_UseTabs(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool VScrollBar
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_VScrollBar(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_VScrollBar(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A bool read and written natively.
        /// </summary>
        public bool ViewEOL
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_ViewEOL(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_ViewEOL(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A WhiteSpace value.
        /// </summary>
        public global::WinUIEditor.WhiteSpace ViewWS
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_ViewWS(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_ViewWS(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A VirtualSpace value.
        /// </summary>
        public global::WinUIEditor.VirtualSpace VirtualSpaceOptions
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_VirtualSpaceOptions(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_VirtualSpaceOptions(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int WhitespaceSize
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_WhitespaceSize(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_WhitespaceSize(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A WrapIndentMode value.
        /// </summary>
        public global::WinUIEditor.WrapIndentMode WrapIndentMode
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_WrapIndentMode(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_WrapIndentMode(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A Wrap value.
        /// </summary>
        public global::WinUIEditor.Wrap WrapMode
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_WrapMode(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_WrapMode(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int WrapStartIndent
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_WrapStartIndent(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_WrapStartIndent(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// WrapVisualFlag flags.
        /// </summary>
        public global::WinUIEditor.WrapVisualFlag WrapVisualFlags
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_WrapVisualFlags(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_WrapVisualFlags(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// A WrapVisualLocation value.
        /// </summary>
        public global::WinUIEditor.WrapVisualLocation WrapVisualFlagsLocation
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_WrapVisualFlagsLocation(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_WrapVisualFlagsLocation(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively.
        /// </summary>
        public int XOffset
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_XOffset(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_XOffset(_objRef_global__WinUIEditor_IEditor, value);
            }
        }
        /// <summary>
        /// An int read and written natively. ZoomIn and ZoomOut are separate commands.
        /// </summary>
        public int Zoom
        {
            get
            {
                return global::ABI.WinUIEditor.IEditorMethods.get_Zoom(_objRef_global__WinUIEditor_IEditor);
            }

            set
            {
                global::ABI.WinUIEditor.IEditorMethods.set_Zoom(_objRef_global__WinUIEditor_IEditor, value);
            }
        }


        /// <summary>
        /// Returns false for every IID, so GetInterface never declines an interface on this ground,
        /// and only IInspectable takes the early NotHandled path.
        /// </summary>
        private bool IsOverridableInterface(Guid iid)
        {
            return false;
        }

        /// <summary>
        /// COM's QueryInterface hook for this managed object. Requests other than IInspectable are
        /// answered from the native editor object, so COM callers reach the native interfaces
        /// instead of ones built for the managed wrapper.
        /// </summary>
        global::System.Runtime.InteropServices.CustomQueryInterfaceResult global::System.Runtime.InteropServices.ICustomQueryInterface.GetInterface(ref Guid iid, out nint ppv)
        {
            // Cleared first, so every NotHandled return leaves a zero pointer behind.
            ppv = IntPtr.Zero;
           
            // IInspectable is left to the runtime's default handling rather than fetched from the
            // native object.
            if (IsOverridableInterface(iid) || global::WinRT.Interop.IID.IID_IInspectable == iid)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
            }
            // TryAs returns an HRESULT, where a non-negative value means success. On success, ppv
            // holds the interface pointer obtained from the native object.
            if (((global::WinRT.IWinRTObject)this).NativeObject.TryAs(iid, out ppv) >= 0)
            {
                return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.Handled;
            }
            // A failed query reports NotHandled and falls back to the default handling instead of
            // raising an error.
            return global::System.Runtime.InteropServices.CustomQueryInterfaceResult.NotHandled;
        }
    }
}
#pragma warning restore 0169
#pragma warning restore 0649
