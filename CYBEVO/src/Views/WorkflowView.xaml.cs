using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using CYBEVO.Plugins;
using CYBEVO.Services;
namespace CYBEVO.Views;
/// <summary>
/// A small colored dot showing how the workflow's last run finished, with the time and the reason in a tooltip.
/// </summary>
/// <remarks>
/// It is the LAST run, not a percentage, and not tied to Status: a workflow can be running right now and still show that it
/// failed the last time, because both things are true and the Status text already says the first one.
/// </remarks>
public sealed class RunDot
{
    public RunDot(RunRecord run)
    {
        IsEmpty   = run is null;
        // A null run makes all three outcome flags false, leaving only IsEmpty true.
        IsSuccess = run?.Outcome == RunOutcome.Success;
        IsWarning = run?.Outcome == RunOutcome.Warning;
        IsError   = run?.Outcome == RunOutcome.Error;
        ToolTip   = run is null
            ? Loc.Get("Run_None")
            : $"{Loc.Get("Run_" + run.Outcome)} · {FormatTime(run.TimestampUtc)} · {FormatDuration(run.Seconds)}{Environment.NewLine}{run.Message}";
    }

    public bool IsEmpty { get; }
    public bool IsSuccess { get; }
    public bool IsWarning { get; }
    public bool IsError { get; }
    public string ToolTip { get; }

    /// <summary>Turns the engine's result into the one line a user needs: outcome, when, how long, and the reason if it was not clean.</summary>
    public static RunRecord ToRecord(WorkflowResult result)
    {
        // The trigger goes first, so its first error or warning wins over those of the actions.
        List<AgentResult> agents = (result.Trigger is not null
            ? result.Actions.Prepend(result.Trigger)
            : result.Actions).ToList();

        string Problem(Func<AgentStatus, List<string>> pick) => agents.Select(a => a.Status)
                                                                  .Where(s => s is not null)
                                                                  .SelectMany(pick)
                                                                  .FirstOrDefault(m => !string.IsNullOrWhiteSpace(m));

        double seconds = result.ElapsedSeconds ?? 0;
        string error = Problem(s => s.Errors);
        // A status warning comes first; the result's issues are only used when no agent reported
        // one.
        string warning = Problem(s => s.Warnings) ?? result.Issues?.FirstError ?? result.Issues?.FirstWarning;
        bool hasWarnings = warning is not null || agents.Any(a => a.Status?.State == "Warning");

        // Order matters: a failed or cancelled state wins even over a clean status, and an error
        // wins over warnings.
        var (outcome, message) = result.State switch
        {
            WorkflowState.Failed    => (RunOutcome.Error, result.Error ?? Loc.Get("Run_Error")),
            WorkflowState.Cancelled => (RunOutcome.Warning, Loc.Get("Run_Cancelled")),
            _ when error is not null     => (RunOutcome.Error, error),
            _ when hasWarnings => (RunOutcome.Warning, warning ?? Loc.Get("Run_Warning")),
            _ => (RunOutcome.Success, Loc.Format("Run_Completed", FormatDuration(seconds))),
        };

        // A missing end time is stamped with the time the record was made.
        return new RunRecord(result.EndTime ?? DateTime.UtcNow, outcome, seconds, FirstLine(message));
    }

    public static string FormatTime(DateTime utc)
    {
        DateTime local = utc.ToLocalTime();
        // A run from today shows only the time; an older one shows date and time.
        return local.Date == DateTime.Today ? local.ToString("t") : local.ToString("g");
    }

    /// <summary>
    /// Example: 75.4 s gives "1 min 15 s"; 9.25 s gives "9.2 s" or "9.3 s" depending on rounding.
    /// </summary>
    private static string FormatDuration(double seconds) => seconds < 60 ? $"{seconds:0.0} s" : $"{(int)(seconds / 60)} min {(int)(seconds % 60)} s";

    /// <summary>The message may keep the full text; the tooltip only wants to read one line.</summary>
    private static string FirstLine(string text)
    {
        string first = text.Trim().Split('\n', 2)[0].Trim();
        // Cut at 300 characters with an ellipsis so the tooltip stays short.
        return first.Length <= 300 ? first : first[..300] + "…";
    }
}
