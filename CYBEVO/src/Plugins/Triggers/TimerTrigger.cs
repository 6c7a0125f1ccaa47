/*
 * Fires a workflow on a Quartz cron schedule. StartAsync registers a TimerFireJob in the process's
 * default scheduler, keyed by workflow ID and trigger name, and stores the workflow and this
 * trigger instance in the job data. On each tick the job counts the run, stops the trigger once
 * RepeatCount is passed, and otherwise calls FireOnceAsync. FireOnceAsync records a result in the
 * context and then fires the workflow, turning failures into a Failed result and a trigger error.
 * StopAsync deletes the job under the same key.
 */
using Newtonsoft.Json;
using Quartz;
using Quartz.Impl;
using CYBEVO.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CYBEVO.Plugins.Triggers
{
    public class TimerTriggerDefinition : IHasSchema
    {
        /// <summary>
        /// Quartz cron format, with seconds as the first field.
        /// </summary>
        public string CronExpression { get; set; } = "0/30 * * * * ?"; // every 30 seconds
        public int ConcurrentJobs { get; set; } = 1;
        /// <summary>
        /// With 3, ticks one to three fire and the fourth stops the trigger.
        /// </summary>
        public int RepeatCount { get; set; } = 0;
        public Newtonsoft.Json.Linq.JObject InputSchema => Newtonsoft.Json.Linq.JObject.FromObject(new
        {
            CronExpression = "string (CRON expression)",
            RepeatCount = "int (0 = unlimited)",
            ConcurrentJobs = "int"
        });
        public Newtonsoft.Json.Linq.JObject OutputSchema => new Newtonsoft.Json.Linq.JObject
        {
            ["Response"] = new Newtonsoft.Json.Linq.JObject
            {
                ["Results"] = new Newtonsoft.Json.Linq.JArray
                {
                    new Newtonsoft.Json.Linq.JObject { ["TriggeredAt"] = "DateTime", ["Message"] = "string" }
                },
                ["SuccessCount"] = "int",
                ["ErrorCount"] = "int"
            },
            ["Meta"] = new Newtonsoft.Json.Linq.JObject { ["Host"] = "string" },
            ["Status"] = new Newtonsoft.Json.Linq.JObject
            {
                ["State"] = "Running | Completed | Failed",
                ["StartTime"] = "DateTime",
                ["EndTime"] = "DateTime",
                ["ElapsedSeconds"] = "double"
            }
        };
    }

    public class TimerTrigger : BaseTrigger<TimerTriggerDefinition>, IHasSchema
    {
        private int _resolverLogged = 0;
        private IScheduler? _scheduler;
        private CancellationTokenSource? _cts;
        private bool _running = false;

        // Run-counter for the "RepeatCount" (run and stop)
        private int _currentRunCount = 0;
        public int CurrentRunCount => _currentRunCount;
        /// <summary>
        /// Interlocked keeps increments from overlapping ticks, and the reset in StartAsync, from
        /// being lost.
        /// </summary>
        public void IncrementRunCount() => Interlocked.Increment(ref _currentRunCount);

        public override string AgentType => "Time";
        public override string Version => "3.3.0";
        public Newtonsoft.Json.Linq.JObject InputSchema => Definition.InputSchema;
        public Newtonsoft.Json.Linq.JObject OutputSchema => Definition.OutputSchema;

        public override async Task StartAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
        {
            // A second StartAsync while running is ignored; only StopAsync clears the flag.
            if (_running) return;
            _running = true;
            Interlocked.Exchange(ref _currentRunCount, 0);
            _cts = CancellationTokenSource.CreateLinkedTokenSource(ct);

            // GetDefaultScheduler returns the same default scheduler to every caller in the
            // process, so timers of all workflows share it and are kept apart by their keys.
            _scheduler = await StdSchedulerFactory.GetDefaultScheduler(CancellationToken.None);  // Creates Scheduler from Factory
            await _scheduler.Start(ct);

            // Two timers of one workflow with the same Name share a key, so the second start
            // replaces the first one's job.
            var key = wf.ID + "_" + this.Name;
            var jobKey = new JobKey("Job-" + key, "TimerTriggerGroup");
            var triggerKey = new TriggerKey("Trigger-" + key, "TimerTriggerGroup");

            // If an older job is still running, incl. e.g. the name has changed by the JSON.
            if (await _scheduler.CheckExists(jobKey, CancellationToken.None))
            {
                // Deleting the job also removes its triggers, so ScheduleJob below finds no
                // existing job or trigger under these keys.
                await _scheduler.DeleteJob(jobKey, CancellationToken.None);
            }

            var job = JobBuilder.Create<TimerFireJob>()
                .WithIdentity(jobKey)
                .Build();
            // The job reads these two entries back on every tick, so it runs against this trigger
            // instance and its current Definition.
            job.JobDataMap["WorkflowDefinition"] = wf;
            job.JobDataMap["TriggerInstance"] = this;

            var trigger = TriggerBuilder.Create()
                .WithIdentity(triggerKey)
                .WithCronSchedule(Definition.CronExpression)
                .Build();

            await _scheduler.ScheduleJob(job, trigger, CancellationToken.None);
            App.Logger?.Log(LogLevel.Info, wf.Name, "TimerTrigger",
                LogJson.Obj(new { Event = "TimerTriggerScheduled", Definition.CronExpression, Definition.RepeatCount }));
        }

        public override async Task StopAsync(WorkflowDefinition wf)
        {
            _cts?.Cancel();
            _running = false;
            if (_scheduler is not null)
            {
                await _scheduler.DeleteJob(new JobKey("Job-" + wf.ID + "_" + this.Name, "TimerTriggerGroup"));
                // Only this reference is dropped; the shared default scheduler keeps running for
                // other jobs.
                _scheduler = null;
            }
            App.Logger?.Log(LogLevel.Cancel, wf.Name, "TimerTrigger",
                LogJson.Obj(new { Event = "TimerTriggerStopped" }));
        }

        /// <summary>
        /// Direct execution fires once without touching the run counter, which only the Quartz job
        /// increments.
        /// </summary>
        public override async Task<AgentResult> ExecuteAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct = default)
            => await FireOnceAsync(wf, ctx, ct);

        /// <summary>Fires the trigger once. Called from ExecuteAsync as well as from the Quartz job.</summary>
        public async Task<AgentResult> FireOnceAsync(WorkflowDefinition wf, WorkflowContext ctx, CancellationToken ct)
        {
            // A JSON round trip snapshots the definition, so the result keeps the values in force
            // at fire time.
            var defSnapshot = JsonConvert.DeserializeObject<TimerTriggerDefinition>(
                JsonConvert.SerializeObject(Definition)) ?? new TimerTriggerDefinition();
            var res = CreateResult(Newtonsoft.Json.Linq.JObject.FromObject(defSnapshot));
            try
            {
                var results = new Newtonsoft.Json.Linq.JArray
                {
                    new Newtonsoft.Json.Linq.JObject
                    {
                        ["TriggeredAt"] = DateTime.UtcNow,
                        ["Message"] = "Timer event fired"
                    }
                };

                res.Response = new Newtonsoft.Json.Linq.JObject
                {
                    ["Results"] = results,
                    ["SuccessCount"] = 1,
                    ["ErrorCount"] = 0
                };

                res.Meta = new Newtonsoft.Json.Linq.JObject { ["Host"] = Environment.MachineName };
                res.Status.State = "Completed";
                res.Status.MarkEnd();
                // The result is stored as Completed before FireAsync runs. If FireAsync throws,
                // the catch below sets Failed on this same result object.
                ctx.SetAgentOutput(this, res);
                App.Logger?.Log(LogLevel.Info, wf.Name, "TimerTrigger",
                    LogJson.Obj(new { Event = "TimerTriggerFire", RunCount = CurrentRunCount }));

                await FireAsync(ctx, ct);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is reported as a Cancelled result, without logging or a trigger
                // error.
                res.Status.State = "Cancelled";
                res.Status.MarkEnd();
            }
            catch (Exception ex)
            {
                // Other errors are kept in the returned result and raised on the workflow, not
                // thrown, so the Quartz job calling this does not fail.
                res.Status.State = "Failed";
                res.Status.Errors.Add(ex.Message);
                res.Status.MarkEnd();
                App.Logger?.Log(LogLevel.Error, wf.Name, "TimerTrigger",
                LogJson.Obj(new { Event = "TimerFireFailed", Error = ex.Message }));
                wf.RaiseTriggerError(Name ?? AgentType, ex.Message); // Windows notification
            }
            return res;
        }
    }

    /// <summary>Quartz job that fires a timer trigger.</summary>
    public class TimerFireJob : IJob
    {
        /// <summary>
        /// Each tick counts first and then compares. With RepeatCount 2, the ticks with counts 1
        /// and 2 fire, and count 3 stops the trigger and raises TriggerStopped without firing.
        /// </summary>
        public async Task Execute(IJobExecutionContext context)
        {
            var wf = (WorkflowDefinition)context.JobDetail.JobDataMap["WorkflowDefinition"];
            var trigger = (TimerTrigger)context.JobDetail.JobDataMap["TriggerInstance"]; // save the type because dictionaries are key-value pairs

            trigger.IncrementRunCount();
            if (trigger.Definition.RepeatCount > 0 && trigger.CurrentRunCount > trigger.Definition.RepeatCount)
            {
                App.Logger?.Log(LogLevel.Info, wf.Name, "TimerTrigger",
                    LogJson.Obj(new { Event = "RepeatLimitReached", trigger.Definition.RepeatCount }));
                await trigger.StopAsync(wf);
                wf.RaiseTriggerStopped();
            }
            else
                await trigger.FireOnceAsync(wf, new WorkflowContext(), context.CancellationToken);
        }
    }
}
