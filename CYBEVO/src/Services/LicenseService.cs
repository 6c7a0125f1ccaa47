using System;
using System.IO;

namespace CYBEVO.Services
{
    /// <summary>
    /// The licence gate that WorkflowEngine checks before every run. The code has no licence server
    /// and no verification scheme, so a License.json cannot be verified: runs stay refused.
    /// </summary>
    public static class LicenseService
    {
        private static readonly object _gate = new();
        private static LicenseState? _alerted;

        /// <summary>Starting until the first <see cref="Check"/>.</summary>
        public static LicenseState State { get; private set; } = LicenseState.Starting;

        /// <summary>No License.json → NotActivated; a file → Unverifiable (nothing can verify it).</summary>
        public static void Check()
        {
            bool present;
            try { present = File.Exists(DataPaths.LicenseFile); }
            catch (Exception) { present = false; }
            State = present ? LicenseState.Unverifiable : LicenseState.NotActivated;
        }

        /// <summary>Runs are allowed only for Valid and Expiring; nothing here sets either.</summary>
        public static bool CanRunWorkflows => State is LicenseState.Valid or LicenseState.Expiring;

        /// <summary>The state's message.</summary>
        public static string Describe() => Loc.Get("License_" + State);

        /// <summary>Logs every refused run; alerts the user once per state.</summary>
        public static void ReportBlockedRun(string workflowName)
        {
            var message = Describe();
            App.Logger?.Log(LogLevel.Warning, workflowName, "License", message);
            lock (_gate)
            {
                if (_alerted == State) return;
                _alerted = State;
            }
            UserAlerts.Error(workflowName, message);
        }
    }
}
