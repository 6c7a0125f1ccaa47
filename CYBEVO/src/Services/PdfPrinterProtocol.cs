namespace CYBEVO.Services;

using System;
using System.Text.RegularExpressions;
using System.IO;

/// <summary>
/// Contract between the CYBEVO GUI and the CYBEVO service for the "Print to folder as PDF"
/// printers: driver, port, registry and pipe names plus the validation of the settings.
/// </summary>
public static class PdfPrinterProtocol
{
    /// <summary>The printer driver the managed printers are created on.</summary>
    public const string DriverName = "Microsoft Print To PDF";

    /// <summary>Machine-wide settings of all CYBEVO-managed printers, one subkey per printer.</summary>
    public const string ConfigKey = @"SOFTWARE\CYBEVO\PdfPrinters";

    /// <summary>The same settings for the interactive user.</summary>
    public const string UserConfigKey = @"Software\CYBEVO\PdfPrinters";

    /// <summary>
    /// These are the value names under each printer's subkey of ConfigKey or UserConfigKey.
    /// </summary>
    public const string FolderValue = "Folder";
    public const string PatternValue = "Pattern";
    public const string PaperSizeValue = "Paper";

    /// <summary>The one placeholder in the folder setting: expanded to the sender's Windows
    /// user name. Case-insensitive.</summary>
    public const string UserNamePlaceholder = "%USERNAME%";

    public const string PaperA4 = "A4";
    public const string PaperLetter = "Letter";

    public const string DefaultPaperSize = PaperA4;

    // Default file name pattern; contains the counter %i that CheckPattern requires.
    public const string DefaultPattern = @"%Y-%m-%d %H-%n-%s %i.pdf";

    /// <summary>
    /// Install and Remove are the values PdfPrinterRequest.Action takes.
    /// </summary>
    public const string Install = "Install";
    public const string Remove = "Remove";

    /// <summary>True when the folder depends on the sender's Windows user (%USERNAME%, case-insensitive).</summary>
    public static bool HasUserName(string folder) =>
        folder is not null && folder.IndexOf(UserNamePlaceholder, StringComparison.OrdinalIgnoreCase) >= 0;

    /// <summary>Replaces %USERNAME% (case-insensitive) with the given user name. Returns null when
    /// the user name is empty, consists only of dots or contains characters that are invalid in
    /// a file name.</summary>
    public static string? ExpandUserName(string folder, string user)
    {
        // A folder without the placeholder is returned unchanged, even when the user name is
        // empty.
        if (!HasUserName(folder))
            return folder;
        // A name of only dots, such as "..", would make the folder climb out of its parent.
        // Invalid file name characters include separators, so the name cannot add path levels
        // either.
        if (string.IsNullOrWhiteSpace(user) || user.Trim('.').Length == 0 ||
            user.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            return null;
        // A match evaluator inserts the user name literally. As a plain replacement string, a '$'
        // in the name would be read as a group reference.
        return Regex.Replace(folder, Regex.Escape(UserNamePlaceholder), _ => user,
            RegexOptions.IgnoreCase);
    }

    /// <summary>Normalizes a paper size: Letter and A4 case-insensitively, empty as A4,
    /// anything else trimmed.</summary>
    public static string NormalizePaperSize(string? paper)
    {
        // Letter is tested first. Every other value goes to the A4 branch, where null and blank
        // become A4 and unknown values are passed back trimmed for CheckPaperSize to reject.
        if (string.Equals(paper?.Trim(), PaperLetter, StringComparison.OrdinalIgnoreCase))
            return PaperLetter;
        return string.IsNullOrWhiteSpace(paper) || string.Equals(paper.Trim(), PaperA4, StringComparison.OrdinalIgnoreCase)
            ? PaperA4 : paper.Trim();
    }

    public static string? CheckPaperSize(string? paper)
    {
        string normalized = NormalizePaperSize(paper);
        // The error quotes the untrimmed input as the caller wrote it.
        return normalized is PaperA4 or PaperLetter ? null
            : $"Unknown paper size \"{paper}\". Use {PaperA4} or {PaperLetter}.";
    }

    /// <summary>DEVMODE.dmPaperSize values CYBEVO supports: DMPAPER_LETTER and DMPAPER_A4.</summary>
    public static short PaperCode(string paper) =>
        NormalizePaperSize(paper) == PaperLetter ? (short)1 : (short)9;

    /// <summary>
    /// Any value that is not Letter gives A4, so an unknown size never reaches the form name.
    /// </summary>
    public static string PaperFormName(string paper) =>
        NormalizePaperSize(paper) == PaperLetter ? PaperLetter : PaperA4;

    /// <summary>The named pipe part of PortName (PortName without the \\.\pipe\ prefix).</summary>
    public static string PipeName(string printerName) => "CYBEVO_PDF_" + printerName;

    /// <summary>The port the printer is created on: \\.\pipe\CYBEVO_PDF_&lt;name&gt;.</summary>
    public static string PortName(string printerName) => @"\\.\pipe\" + PipeName(printerName);

    /// <summary>Validation of the printer name alone: goes into the port name \\.\pipe\CYBEVO_PDF_&lt;name&gt;.</summary>
    public static string? CheckName(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
            return "The printer name is empty.";
        // Leading or trailing spaces would end up unchanged in the pipe and port name.
        if (name.Trim() != name)
            return "The printer name must not start or end with a space.";
        if (name.Length > 100)
            return "The printer name is longer than 100 characters.";
        foreach (char letter in name)
        {
            // These characters are refused because the name becomes part of the pipe path
            // \\.\pipe\CYBEVO_PDF_<name>.
            if (char.IsControl(letter) || @"\/,!:*?""<>|".IndexOf(letter) >= 0)
                return "The printer name must not contain \\ / , ! : * ? \" < > |";
        }
        return null;
    }

    /// <summary>Validates a target folder: a local absolute path. Network paths are rejected
    /// because the service saves the PDFs.</summary>
    public static string? CheckFolder(string folder, bool allowUserName = false)
    {
        if (string.IsNullOrWhiteSpace(folder))
            return "The folder is empty.";
        if (allowUserName)
            folder = Regex.Replace(folder, Regex.Escape(UserNamePlaceholder), "user", RegexOptions.IgnoreCase);
        if (folder.StartsWith(@"\\", StringComparison.Ordinal) || folder.StartsWith("//", StringComparison.Ordinal))
            return "The folder must be on this PC, not on a network share: the CYBEVO service saves the PDFs and cannot write to network folders.";
        // A valid folder starts with a drive letter, a colon and a slash, as in C:\ or D:/. Any
        // '%' left at this point is rejected. With allowUserName, %USERNAME% has already been
        // replaced, so only unknown placeholders fail here.
        if (folder.Length < 3 || folder[1] != ':' || folder[2] != '\\' && folder[2] != '/' || folder.IndexOf('%') >= 0)
            return allowUserName
                ? $@"The folder must be a full path on this PC, such as C:\CYBEVO\Invoices or D:\Scans\{UserNamePlaceholder}; {UserNamePlaceholder} is the only placeholder."
                : @"The folder must be a full path on this PC, such as C:\CYBEVO\Invoices.";
        return null;
    }

    /// <summary>The file name pattern: must contain the counter %i and end with .pdf.</summary>
    public static string? CheckPattern(string pattern)
    {
        if (string.IsNullOrWhiteSpace(pattern))
            return "The file pattern is empty.";
        // Without the counter, two prints in the same second would get the same file name.
        if (pattern.IndexOf("%i", StringComparison.Ordinal) < 0)
            return "The file pattern must contain the counter %i, so every print gets its own file name.";
        if (!pattern.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
            return "The file pattern must end with .pdf.";
        // A ':' or a leading '\' would make the pattern a path of its own, and ".." would leave
        // the folder. Plain '\' in the middle is allowed for subfolders.
        if (pattern.IndexOf(':') >= 0 || pattern.StartsWith(@"\", StringComparison.Ordinal) || pattern.Contains(".."))
            return "The file pattern is a file name in the folder (a subfolder such as %Y\\file %i.pdf is fine), not a path.";
        foreach (char letter in pattern)
        {
            // '\' and ':' are left out of this list because the check above already handles them.
            if (char.IsControl(letter) || @"/*?""<>|".IndexOf(letter) >= 0)
                return @"The file pattern must not contain / * ? "" < > |";
        }
        return null;
    }
}

/// <summary>One add/modify/remove request the GUI sends to the service.</summary>
public class PdfPrinterRequest
{
    /// <summary>
    /// Action holds Install or Remove. The other fields carry the printer's settings, with empty as
    /// the default.
    /// </summary>
    public string Action { get; set; } = "";
    public string Name { get; set; } = "";
    public string Folder { get; set; } = "";
    public string Pattern { get; set; } = "";
    public string PaperSize { get; set; } = "";
}

/// <summary>The service's answer to a PdfPrinterRequest.</summary>
public class PdfPrinterAnswer
{
    /// <summary>
    /// Message carries the text to show to the user.
    /// </summary>
    public bool Ok { get; set; }
    public string Message { get; set; } = "";
}
