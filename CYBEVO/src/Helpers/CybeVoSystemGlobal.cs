using CYBEVO.Services;
using Microsoft.Win32;

namespace CYBEVO.Helpers
{
    /// <summary>
    /// Program-wide system state, one shared instance (App.GetService). Autostart: setting it true writes
    /// the HKCU Run entry and its StartupApproved flag that MainViewModel.IsConfigured checks; false writes
    /// nothing, so an installer's entry stays as it is. Windows only.
    /// </summary>
    public class CybeVoSystemGlobal
    {
        /// <summary>The argument the Run entry adds, so that a launch from it starts hidden in the tray.</summary>
        public const string AutostartArgument = "--autostart";

        const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        const string ApprovedKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\StartupApproved\Run";

        bool _autostart;

        /// <summary>True when this launch came from the autostart entry.</summary>
        public static bool IsAutostartLaunch(IEnumerable<string>? args) =>
            args?.Any(a => string.Equals(a, AutostartArgument, StringComparison.OrdinalIgnoreCase)) == true;

        public bool Autostart
        {
            get => _autostart;
            set
            {
                _autostart = value;
                if (value) WriteStartupEntry();
            }
        }

        static void WriteStartupEntry()
        {
            try
            {
                string name = AppDomain.CurrentDomain.FriendlyName;
                using var root = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                using (var run = root.CreateSubKey(RunKey))
                    run.SetValue(name, $"\"{Environment.ProcessPath}\" {AutostartArgument}", RegistryValueKind.String);
                // StartupApproved: 12 bytes, the first 0x02 = enabled (Task Manager's "Enabled").
                var approved = new byte[12];
                approved[0] = 0x02;
                using (var key = root.CreateSubKey(ApprovedKey))
                    key.SetValue(name, approved, RegistryValueKind.Binary);
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Error, "Helper", ex.Message, ex.ToString());
            }
        }
    }
}
