using Quartz;
using CYBEVO.Services;
using System;
using System.Threading.Tasks;

namespace CYBEVO.Plugins.Triggers
{
    /// <summary>
    /// Quartz job that runs a FileTrigger's scan every interval.
    /// <para/>
    /// It is <see cref="DisallowConcurrentExecutionAttribute"/>: a scan still in progress (a slow network drive) causes the next tick to wait rather than to
    /// start beside it.
    /// </summary>
    [DisallowConcurrentExecution]
    public class FileScanJob : IJob
    {
        public async Task Execute(IJobExecutionContext context)
        {
            var wf = (WorkflowDefinition)context.JobDetail.JobDataMap["WorkflowDefinition"];
            var trigger = (FileTrigger)context.JobDetail.JobDataMap["TriggerInstance"]; // save the type: dictionaries are key-value pairs
            // Only the round fired by a manual start carries this mark.
            var immediate = context.Trigger.JobDataMap.ContainsKey(FileTrigger.ImmediateScanKey);

            // ScanStarting is called before the try, so an exception it throws is not caught here
            // and goes to Quartz.
            trigger.ScanStarting();
            try
            {
                // The last argument is the negation of immediate, so a manual round passes false
                // and every scheduled tick passes true.
                await trigger.ScanAndFireAsync(wf, new WorkflowContext(), context.CancellationToken, !immediate);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // Log the error in this workflow, don't kill the scheduler.
                App.Logger?.Log(LogLevel.Error, wf.Name, "FileTrigger", LogJson.Obj(new { Event = "ScanFailed", Error = ex.Message }));
                // Cancellation is let through so that a stopped scheduler ends the job quietly,
                // while other errors are reported once for this workflow only.
                wf.RaiseTriggerError(trigger.Name ?? trigger.AgentType, ex.Message);
            }
        }
    }
}
