using CommunityToolkit.Mvvm.ComponentModel;
using CYBEVO.Services;

namespace CYBEVO.Views;

/// <summary>
/// PDF printer shown in the PDF Printers dialog: printer name, watched pool
/// directory, per-user or machine-wide scope, a filename pattern and the
/// per-printer paper size.
/// </summary>
public partial class PDFPrinterModel : ObservableObject
{
    public const string ScopeUser = "User";
    public const string ScopeAll = "All";

    public string Badge { get; init; } = "";
    public string Details { get; init; } = "";

    [ObservableProperty] private string printerName = "";
    [ObservableProperty] private string poolPath = "";
    [ObservableProperty] private string userFolder = "";
    [ObservableProperty] private string machineFolder = "";
    /// <summary>
    /// Starts per-user; the scope handler only runs on an actual change, so a printer left at User
    /// keeps the initial empty PoolPath.
    /// </summary>
    [ObservableProperty] private string scope = ScopeUser;
    [ObservableProperty] private string portFilePattern = "";
    /// <summary>
    /// New printers default to A4 until a paper size is assigned.
    /// </summary>
    [ObservableProperty] private string paperSize = "A4";

    /// <summary>Whether this printer's queue spools to the machine-wide folder
    /// rather than the current user's folder.</summary>
    public bool IsForAllUsers => Scope == ScopeAll;

    [ObservableProperty] private bool hasOwnFolder;

    public PDFPrinterModel()
    {
    }

    /// <summary>Keep the watched folder in step with the scope: "for all
    /// users" jobs live in the machine folder, per-user jobs in the logged-in
    /// user's folder.</summary>
    partial void OnScopeChanged(string value)
    {
        // Only the scope setter re-derives PoolPath, from folder values already set; changing
        // UserFolder or MachineFolder later leaves PoolPath stale until Scope changes again.
        PoolPath = value == ScopeAll ? MachineFolder : UserFolder;
        // IsForAllUsers is computed from Scope, so bindings are only told it changed when this
        // line raises it.
        OnPropertyChanged(nameof(IsForAllUsers));
    }
}
