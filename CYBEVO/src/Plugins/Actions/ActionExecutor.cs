/*
 * Runs actions under their error and warning policies. ExecuteWithPoliciesAsync first merges any
 * ActionParameters overrides named after the action. It then takes a slot from a semaphore shared
 * by every run of the same action type in the same workflow, and loops over attempts. Each attempt
 * may be bounded by a timeout, and a Failed state becomes ActionFailedException so it is retried
 * like a thrown error. Warnings may cause re-runs or a skip. When retries run out, the error
 * strategy yields Skipped, a stopped workflow or a Failed result. ExecuteNestedAsync uses the same
 * loop without the throttle.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Services;
using CYBEVO.Views;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace CYBEVO.Plugins.Actions
{
    public static class ActionExecutor
    {
        /// <summary>
        /// GetSemaphore is only called here with no explicit limit, so every semaphore gets this
        /// count.
        /// </summary>
        private const int DefaultMaxParallel = 10;

        /// <summary>
        /// Entries are created on first use and never removed, so one semaphore lives per workflow
        /// ID and action type for the life of the process.
        /// </summary>
        private static readonly ConcurrentDictionary<string, SemaphoreSlim> WorkflowSemaphores = [];

        private static SemaphoreSlim GetSemaphore(string workflowId, string actionType, int? maxParallel = null)
        {
            string key = workflowId + ":" + actionType;
            // GetOrAdd keeps the first semaphore created for a key, so a different maxParallel on
            // a later call has no effect.
            return WorkflowSemaphores.GetOrAdd(key, _ =>
                new SemaphoreSlim(maxParallel ?? DefaultMaxParallel)
            );
        }

        /// <summary>
        /// Runs a nested action: its own policies are honoured, but the throttle is left out, since its container already holds a slot.
        /// </summary>
        public static async Task<AgentResult> ExecuteNestedAsync(this IAction action, WorkflowContext ctx, WorkflowDefinition wf, CancellationToken ct)
        {
            // With no policy on the action there is no retry, no timeout and no override merge.
            // The action's own result, Failed or not, is returned as is.
            if (action.OnErrorPolicy is null && action.OnWarningPolicy is null)
                return await action.ExecuteAsync(wf, ctx, ct); // cheapest path

            // A missing error policy falls back to a default OnErrorPolicy. A missing warning
            // policy falls back to the workflow's, then to a default. Timeout 0 means no limit.
            var result = await action.ExecuteWithPoliciesAsync(ctx, wf, WorkflowStore.Instance.Engine,
                action.OnErrorPolicy ?? new OnErrorPolicy(), action.OnWarningPolicy ?? wf.OnWarningPolicy ?? new OnWarningPolicy(), 0, ct, throttle: false);
            return result ?? throw new InvalidOperationException((action.Name ?? action.AgentType) + " returned no result.");
        }

        public static async Task<AgentResult> ExecuteWithPoliciesAsync(
            this IAction action,
            WorkflowContext context,
            WorkflowDefinition wf,
            WorkflowEngine engine,
            OnErrorPolicy onError,
            OnWarningPolicy onWarning,
            int timeoutSeconds,
            CancellationToken ct,
            bool throttle = true)
        {
            // An ActionParameters key names the action by its custom name: the object under it is merged over the action's parameters.
            if (action.Name != null && context.TryGetActionParameters(action.Name, out var overrides))
                action = action.WithParameters(overrides);

            var semaphore = throttle // Hitzeschutz für diese Aktion
                ? GetSemaphore(wf.ID, action.AgentType, null)
                : null;
            // The slot is held across all attempts and retry delays, and released only in the
            // finally below.
            if (semaphore != null) await semaphore.WaitAsync(ct);

            int attempt = 0;
            // Warning retries are counted here: every attempt returns a new result.
            int warningRetries = 0;
            AgentResult? result = null;
            try
            {
                while (true)
                {
                    ct.ThrowIfCancellationRequested();

                    try
                    {
                        // With 30, for example, the linked source cancels the attempt after 30 s,
                        // while the caller's token can still cancel it at once.
                        if (timeoutSeconds > 0)
                        {
                            using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
                            cts.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
                            try
                            {
                                result = await action.ExecuteAsync(wf, context, cts.Token);
                            }
                            catch (OperationCanceledException) when (!ct.IsCancellationRequested)
                            {
                                // Only a cancellation caused by the timeout becomes a
                                // TimeoutException, which the outer catch treats as a failed
                                // attempt and may retry. A cancellation from the caller's token
                                // passes through as cancellation.
                                throw new TimeoutException($"Timed out after {timeoutSeconds} s.");
                            }
                        }
                        else
                        {
                            result = await action.ExecuteAsync(wf, context, ct);
                        }

                        // Actions that report failure in their status, instead of throwing, go
                        // through the same retry path as thrown errors.
                        if (result?.Status.State == "Failed") throw new ActionFailedException(result);

                        if (result?.Status.Warnings.Count > 0)
                        {
                            App.Logger?.Log(LogLevel.Warning, wf.Name, action.AgentType,
                            $"{result.Status.Warnings.Count} warning(s): {string.Join("; ", result.Status.Warnings)}");
                            // With Retry and RetryCount 2, an action that keeps warning runs three
                            // times, and the third result is returned with its warnings. A
                            // strategy other than Retry or SkipAction only logs the warnings.
                            if (onWarning.Strategy.Equals("Retry", StringComparison.OrdinalIgnoreCase))
                            {
                                // At most RetryCount re-runs; the returned result carries how many ran.
                                if (warningRetries < onWarning.RetryCount)
                                {
                                    warningRetries++;
                                    await Task.Delay(TimeSpan.FromSeconds(onWarning.RetryDelaySeconds), ct);
                                    continue;
                                }
                            }
                            else if (onWarning.Strategy.Equals("SkipAction", StringComparison.OrdinalIgnoreCase))
                            {
                                App.Logger?.Log(LogLevel.Info, wf.Name, action.AgentType,
                                    "Skipping action due to warning policy.");
                                result.Status.State = "Skipped";
                                return result;
                            }
                        }

                        if (result != null && warningRetries > 0) result.Status.RetryCount = warningRetries;
                        App.Logger?.Log(LogLevel.Info, wf.Name, action.AgentType,
                            LogJson.Obj(new { Event = "ActionCompleted", Action = action.Name ?? action.AgentType, Elapsed = Math.Round(result?.Status.ElapsedSeconds ?? 0, 3), Response = LogJson.Trim(result?.Response) }));
                        App.Logger?.Log(LogLevel.Trace, wf.Name, action.AgentType, result?.ToJson());
                        return result;
                    }
                    catch (OperationCanceledException)
                    {
                        App.Logger?.Log(LogLevel.Warning, wf.Name, action.AgentType, "Action cancelled.");
                        // When an earlier or current attempt left a result, that result is marked
                        // Cancelled before the exception is rethrown.
                        if (result != null)
                        {
                            result.Status.State = "Cancelled";
                            result.Status.MarkEnd();
                        }
                        throw;
                    }
                    catch (Exception ex)
                    {
                        attempt++;

                        // An action that reported State "Failed" is retried and policy-handled like a thrown error: its own result (status, errors,
                        // response) travels on the exception and replaces the generic one built below.
                        if (ex is ActionFailedException failed)
                        {
                            result = failed.Result;
                        }
                        else
                        {
                            // A result left by an earlier attempt is reused, so its errors
                            // accumulate. Otherwise a bare Failed result is built here.
                            result ??= new AgentResult { Name = action.Name ?? action.AgentType, Type = action.AgentType, Version = action.Version, Status = new AgentStatus { State = "Failed" } };
                            result.Status.Errors.Add(ex.Message);
                        }
                        result.Status.State = "Failed";

                        App.Logger?.Log(LogLevel.Error, wf.Name, action.AgentType,
                            $"Attempt {attempt}/{onError.MaxRetries}: {ex.Message}");

                        // With MaxRetries 2 the action runs at most three times: attempts 1 and 2
                        // retry, and attempt 3 breaks. A strategy not starting with Retry breaks
                        // after the first failure.
                        if (attempt > onError.MaxRetries ||
                            !onError.Strategy.StartsWith("Retry", StringComparison.OrdinalIgnoreCase))
                            break;

                        var delay = CalcBackoffSeconds(onError, attempt);
                        App.Logger?.Log(LogLevel.Info, wf.Name, action.AgentType,
                            $"Retrying after {delay:F1}s...");
                        // Cancellation during this delay is not caught by this loop's handlers. It
                        // leaves the method, and the finally still releases the slot.
                        await Task.Delay(TimeSpan.FromSeconds(delay), ct);
                    }
                }

                // Failed: apply the error strategy
                switch (onError.Strategy)
                {
                    // Strategy names are matched exactly here. RetryThenNotify and any unknown
                    // name fall to the default, which ends only this run as Failed.
                    case "SkipAction":
                    case "RetryThenSkip":
                        App.Logger?.Log(LogLevel.Warning, wf.Name, action.AgentType,
                            attempt > 1 ? $"Skipping the action after {attempt} failed attempts; the run continues."
                                        : "Skipping the failed action; the run continues.");
                        result.Status.State = "Skipped";
                        return result;
                    case "CancelWorkflow":
                        App.Logger?.Log(LogLevel.Error, wf.Name, action.AgentType, "Cancelling workflow due to error.");
                        // The workflow is stopped through the engine before the Failed result is
                        // returned to the caller.
                        await engine.StopWorkflowAsync(wf, WorkflowStatus.Stopped);
                        wf.RaiseStoppedByError(); // Trigger Windows notification
                        result.Status.State = "Failed";
                        return result;
                    case "CancelRun":
                    case "RetryThenNotify":
                    default:
                        App.Logger?.Log(LogLevel.Error, wf.Name, action.AgentType, "Cancelling this run due to error.");
                        result.Status.State = "Failed";
                        return result;
                }
            }
            finally
            {
                semaphore?.Release();
            }
        }

        private static double CalcBackoffSeconds(OnErrorPolicy policy, int attempt)
        {
            // Delay before retry n, with InitialDelaySeconds 2: linear gives 2, 4, 6 s and
            // exponential gives 2, 4, 8 s. Any other value, including a differently cased name,
            // gives a constant 2 s.
            return policy.BackoffStrategy switch
            {
                "linear" => policy.InitialDelaySeconds * attempt,
                "exponential" => policy.InitialDelaySeconds * Math.Pow(2, attempt - 1),
                _ => policy.InitialDelaySeconds
            };
        }
    }
}
