using System;
using WinRT;

namespace WinUIEditor
{
    /// <summary>
    /// Each member's integer is the style number stored for a run of text, so changing a value
    /// recolours existing text under the wrong category.
    /// </summary>
    [WindowsRuntimeType("WinUIEditor")]
    [WinRTExposedType(typeof(EnumTypeDetails<Rust>))]
    public enum Rust : int
    {
        /// <summary>
        /// Text (white space)
        /// </summary>
        RustDefault = 0,

        /// <summary>
        /// Inside a /* */ block comment.
        /// </summary>
        RustCommentblock = 1,

        /// <summary>
        /// An end of line comment //
        /// </summary>
        RustCommentline = 2,

        /// <summary>
        /// Inside a /** */ block doc comment.
        /// </summary>
        RustCommentblockdoc = 3,

        /// <summary>
        /// An end of line doc comment ///
        /// </summary>
        RustCommentlinedoc = 4,

        /// <summary>
        /// Integers 12345
        /// </summary>
        RustNumber = 5,

        /// <summary>
        /// Keywords
        /// </summary>
        RustWord = 6,

        /// <summary>
        /// Keywords2
        /// </summary>
        RustWord2 = 7,

        /// <summary>
        /// Keyword level 3
        /// </summary>
        RustWord3 = 8,

        /// <summary>
        /// Keyword level 4
        /// </summary>
        RustWord4 = 9,

        /// <summary>
        /// Keyword level 5
        /// </summary>
        RustWord5 = 10,

        /// <summary>
        /// Keyword level 6
        /// </summary>
        RustWord6 = 11,

        /// <summary>
        /// Keyword level 7
        /// </summary>
        RustWord7 = 12,

        /// <summary>
        /// Double quoted strings
        /// </summary>
        RustString = 13,

        /// <summary>
        /// Double quoted string with optional #s, starts with "r.
        /// But you don't need to distinguish between string and stringr.
        /// </summary>
        RustStringr = 14,

        /// <summary>
        /// Single quoted strings
        /// </summary>
        RustCharacter = 15,

        /// <summary>
        /// ( ) [ ] { } . ;
        /// </summary>
        RustOperator = 16,

        /// <summary>
        /// Identifiers not keywords
        /// </summary>
        RustIdentifier = 17,

        /// <summary>
        /// Lifetime identifier
        /// </summary>
        RustLifetime = 18,

        /// <summary>
        /// More specifically, this is in a macro invocation.
        /// </summary>
        RustMacro = 19,

        /// <summary>
        /// Things that Rust can't understand.
        /// </summary>
        RustLexerror = 20,

        /// <summary>
        /// The byte and C string styles continue the numbering after RustLexerror; any new Rust
        /// style has to take a value above 25 rather than fill an earlier slot.
        /// </summary>
        RustBytestring = 21,

        RustBytestringr = 22,

        RustBytecharacter = 23,

        RustCstring = 24,

        RustCstringr = 25,
    }

    /// <summary>
    /// The WinRTExposedType attribute registers the enum's type details with C#/WinRT so the type
    /// can cross the Windows Runtime boundary.
    /// </summary>
    [WindowsRuntimeType("WinUIEditor")]
    [WinRTExposedType(typeof(EnumTypeDetails<SAS>))]
    public enum SAS : int
    {
        /// <summary>
        /// SasDefault through SasMacro use the same numbers 0 to 11 as the STATA styles below.
        /// </summary>
        SasDefault = 0,
        SasComment = 1,
        SasCommentline = 2,
        SasCommentblock = 3,
        SasNumber = 4,
        SasOperator = 5,
        SasIdentifier = 6,
        SasString = 7,
        SasType = 8,
        SasWord = 9,
        SasGlobalMacro = 10,
        SasMacro = 11,
        SasMacroKeyword = 12,
        SasBlockKeyword = 13,
        SasMacroFunction = 14,
        SasStatement = 15
    }

    [WindowsRuntimeType("WinUIEditor")]
    [WinRTExposedType(typeof(EnumTypeDetails<SML>))]
    public enum SML : int
    {
        SmlDefault = 0,
        SmlIdentifier = 1,
        SmlTagname = 2,
        SmlKeyword = 3,
        SmlKeyword2 = 4,
        SmlKeyword3 = 5,
        SmlLinenum = 6,
        SmlOperator = 7,
        SmlNumber = 8,
        SmlChar = 9,
        /// <summary>
        /// The value 10 is skipped, so SmlString follows SmlChar with a gap; the numbers are fixed
        /// style indices and must not be renumbered to close it.
        /// </summary>
        SmlString = 11,
        SmlComment = 12,
        SmlComment1 = 13,
        SmlComment2 = 14,
        SmlComment3 = 15,
    }

    [WindowsRuntimeType("WinUIEditor")]
    [WinRTExposedType(typeof(EnumTypeDetails<SORCUS>))]
    public enum SORCUS : int
    {
        SorcusDefault = 0,
        SorcusCommand = 1,
        SorcusParameter = 2,
        SorcusCommentline = 3,
        SorcusString = 4,
        SorcusStringeol = 5,
        SorcusIdentifier = 6,
        SorcusOperator = 7,
        SorcusNumber = 8,
        SorcusConstant = 9
    }

    [WindowsRuntimeType("WinUIEditor")]
    [WinRTExposedType(typeof(EnumTypeDetails<SQL>))]
    public enum SQL : int
    {
        SqlDefault = 0,
        SqlComment = 1,
        SqlCommentline = 2,
        SqlCommentdoc = 3,
        SqlNumber = 4,
        SqlWord = 5,
        SqlString = 6,
        SqlCharacter = 7,
        SqlSqlplus = 8,
        SqlSqlplusPrompt = 9,
        SqlOperator = 10,
        SqlIdentifier = 11,
        /// <summary>
        /// Values 12 and 14 are skipped in this enum; each member keeps the exact number the lexer
        /// writes into the style buffer, so members cannot be renumbered or reordered.
        /// </summary>
        SqlSqlplusComment = 13,
        SqlCommentlinedoc = 15,
        SqlWord2 = 16,
        SqlCommentdockeyword = 17,
        SqlCommentdockeyworderror = 18,
        SqlUser1 = 19,
        SqlUser2 = 20,
        SqlUser3 = 21,
        SqlUser4 = 22,
        SqlQuotedidentifier = 23,
        SqlQoperator = 24
    }

    [WindowsRuntimeType("WinUIEditor")]
    [WinRTExposedType(typeof(EnumTypeDetails<STATA>))]
    public enum STATA : int
    {
        StataDefault = 0,
        StataComment = 1,
        StataCommentline = 2,
        StataCommentblock = 3,
        StataNumber = 4,
        StataOperator = 5,
        StataIdentifier = 6,
        StataString = 7,
        StataType = 8,
        StataWord = 9,
        StataGlobalMacro = 10,
        StataMacro = 11
    }

    /// <summary>
    /// The helper type attribute points C#/WinRT at the ABI class that marshals this delegate
    /// across the Windows Runtime boundary.
    /// </summary>
    [WindowsRuntimeType("WinUIEditor")]
    [WindowsRuntimeHelperType(typeof(ABI.WinUIEditor.SavePointLeftHandler))]
    [WinRTExposedType(typeof(ABI.WinUIEditor.SavePointLeftHandlerWinRTTypeDetails))]
    public delegate void SavePointLeftHandler(Editor sender, SavePointLeftEventArgs args);

    [WindowsRuntimeType("WinUIEditor")]
    [WindowsRuntimeHelperType(typeof(ABI.WinUIEditor.SavePointReachedHandler))]
    [WinRTExposedType(typeof(ABI.WinUIEditor.SavePointReachedHandlerWinRTTypeDetails))]
    public delegate void SavePointReachedHandler(Editor sender, SavePointReachedEventArgs args);
}
