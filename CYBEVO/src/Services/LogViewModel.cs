using Microsoft.UI.Dispatching;
using System.ComponentModel;

namespace CYBEVO.Services;

/// <summary>
/// ViewModel for the LogPage.
/// </summary>
public class LogViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Flags for the severity levels. The flags for the remaining kinds are declared further down.
    /// </summary>
    private bool _showTrace;
    private bool _showDebug;
    private bool _showInfo;
    private bool _showSuccess;
    private bool _showWarning;
    private bool _showError;
    private bool _showCritical;
    
    /// <summary>
    /// Constructor of the LogViewModel.
    /// </summary>
    public LogViewModel()
    {
        // Trace, Debug and Info start hidden and everything else starts shown. No handler can be
        // attached yet, so these assignments notify no one.
        ShowTrace = false;
        ShowDebug = false;
        ShowInfo = false;
        ShowSuccess = true;
        ShowWarning = true;
        ShowError = true;
        ShowCritical = true;
        ShowUnknown = true;
        ShowSkip = true;
        ShowDelete = true;
        ShowAdd = true;
        ShowEdit = true;
        ShowQuestion = true;
        ShowCancel = true;
    }

    /// <summary>
    /// True if the trace logs should be shown.
    /// </summary>
    public bool ShowTrace
    {
        get => _showTrace;
        set
        {
            // Notifies only on a real change, so assigning the current value again does not
            // trigger a refilter.
            if (_showTrace != value)
            {
                _showTrace = value;
                OnPropertyChanged(nameof(ShowTrace));
            }
        }
    }

    /// <summary>
    /// True if the debug logs should be shown.
    /// </summary>
    public bool ShowDebug
    {
        get => _showDebug;
        set
        {
            // Same change check as the other flags; listeners see one notification per actual
            // change.
            if (_showDebug != value)
            {
                _showDebug = value;
                OnPropertyChanged(nameof(ShowDebug));
            }
        }
    }

    /// <summary>
    /// True if the information logs should be shown.
    /// </summary>
    public bool ShowInfo
    {
        get => _showInfo;
        set
        {
            if (_showInfo != value)
            {
                _showInfo = value;
                OnPropertyChanged(nameof(ShowInfo));
            }
        }
    }

    /// <summary>
    /// True if the success logs should be shown.
    /// </summary>
    public bool ShowSuccess
    {
        get => _showSuccess;
        set
        {
            if (_showSuccess != value)
            {
                _showSuccess = value;
                OnPropertyChanged(nameof(ShowSuccess));
            }
        }
    }

    /// <summary>
    /// True if the warning logs should be shown.
    /// </summary>
    public bool ShowWarning
    {
        get => _showWarning;
        set
        {
            if (_showWarning != value)
            {
                _showWarning = value;
                OnPropertyChanged(nameof(ShowWarning));
            }
        }
    }

    /// <summary>
    /// True if the error logs should be shown.
    /// </summary>
    public bool ShowError
    {
        get => _showError;
        set
        {
            if (_showError != value)
            {
                _showError = value;
                OnPropertyChanged(nameof(ShowError));
            }
        }
    }

    /// <summary>
    /// True if the critical logs should be shown.
    /// </summary>
    public bool ShowCritical
    {
        get => _showCritical;
        set
        {
            if (_showCritical != value)
            {
                _showCritical = value;
                OnPropertyChanged(nameof(ShowCritical));
            }
        }
    }

    /// <summary>
    /// Flags for the non-severity kinds, all shown by default in the constructor.
    /// </summary>
    private bool _showUnknown;
    private bool _showSkip;
    private bool _showDelete;
    private bool _showAdd;
    private bool _showEdit;
    private bool _showQuestion;
    private bool _showCancel;

    /// <summary>
    /// True if the unknown logs should be shown.
    /// </summary>
    public bool ShowUnknown
    {
        get => _showUnknown;
        set
        {
            // A change to this flag or any other is reported by property name only; listeners must
            // read the values themselves.
            if (_showUnknown != value)
            {
                _showUnknown = value;
                OnPropertyChanged(nameof(ShowUnknown));
            }
        }
    }

    /// <summary>
    /// True if the skip logs should be shown.
    /// </summary>
    public bool ShowSkip
    {
        get => _showSkip;
        set
        {
            if (_showSkip != value)
            {
                _showSkip = value;
                OnPropertyChanged(nameof(ShowSkip));
            }
        }
    }

    /// <summary>
    /// True if the delete logs should be shown.
    /// </summary>
    public bool ShowDelete
    {
        get => _showDelete;
        set
        {
            if (_showDelete != value)
            {
                _showDelete = value;
                OnPropertyChanged(nameof(ShowDelete));
            }
        }
    }

    /// <summary>
    /// True if the add logs should be shown.
    /// </summary>
    public bool ShowAdd
    {
        get => _showAdd;
        set
        {
            if (_showAdd != value)
            {
                _showAdd = value;
                OnPropertyChanged(nameof(ShowAdd));
            }
        }
    }

    /// <summary>
    /// True if the edit logs should be shown.
    /// </summary>
    public bool ShowEdit
    {
        get => _showEdit;
        set
        {
            if (_showEdit != value)
            {
                _showEdit = value;
                OnPropertyChanged(nameof(ShowEdit));
            }
        }
    }

    /// <summary>
    /// True if the question logs should be shown.
    /// </summary>
    public bool ShowQuestion
    {
        get => _showQuestion;
        set
        {
            if (_showQuestion != value)
            {
                _showQuestion = value;
                OnPropertyChanged(nameof(ShowQuestion));
            }
        }
    }

    /// <summary>
    /// True if the cancel logs should be shown.
    /// </summary>
    public bool ShowCancel
    {
        get => _showCancel;
        set
        {
            if (_showCancel != value)
            {
                _showCancel = value;
                OnPropertyChanged(nameof(ShowCancel));
            }
        }
    }

    /// <inheritdoc />
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <inheritdoc />
    protected void OnPropertyChanged(string propertyName)
    {
        // Raised synchronously on the thread that set the property. Nothing in this class switches
        // to the UI thread.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
