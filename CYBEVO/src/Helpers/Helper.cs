using Microsoft.UI.Xaml;
using Windows.Storage;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace CYBEVO.Helpers;

/// <summary>
/// Holds only static members.
/// </summary>
public class Helper
{
    /// <summary>
    /// Opens a folder picker, starting in the documents library, and returns the selected folder path.
    /// </summary>
    /// <param name="window">The owner window (used to initialise the picker).</param>
    /// <param name="suggestedPath">Not used.</param>
    /// <returns>The full path of the selected folder, null on cancel, or an empty string on error.</returns>
    public static async Task<string> PickFolderAsync(Window window, string? suggestedPath = null)
    {
        try
        {
            var folderPicker = new FolderPicker
            {
                SuggestedStartLocation = PickerLocationId.DocumentsLibrary,
                FileTypeFilter = { "*" }
            };

            // Ensure the picker is initialised with the window handle.
            IntPtr hwnd = WindowNative.GetWindowHandle(window);
            // Needed in a desktop WinUI app; without a window handle the picker throws when shown.
            InitializeWithWindow.Initialize(folderPicker, hwnd);

            StorageFolder? folder = await folderPicker.PickSingleFolderAsync();
            // Null when the user cancels, despite the non-nullable return type; callers must test
            // for both null and empty.
            return folder?.Path!;
        }
        catch (Exception ex)
        {
            App.Logger.Log(Services.LogLevel.Error, nameof(PickFolderAsync), ex.Message, ex.ToString());
            // The empty string tells an error apart from a cancel, which gives null.
            return string.Empty;
        }
    }
}
