/*
 * Settings for handling errors and warnings. A new instance defaults to the LogOnly warning
 * strategy with no retries and a one-second delay, and to the CancelRun error strategy with no
 * retries, a one-second initial delay and exponential backoff.
 */
using CYBEVO.Plugins.Actions;

namespace CYBEVO.Plugins
{
    public class OnWarningPolicy
    {
        public string Strategy { get; set; } = "LogOnly";
        public string EmailTo { get; set; }
        public int RetryCount { get; set; }
        public double RetryDelaySeconds { get; set; } = 1.0;
    }

    public class OnErrorPolicy
    {
        public string Strategy { get; set; } = "CancelRun";
        public int MaxRetries { get; set; }
        public int InitialDelaySeconds { get; set; } = 1;
        public string BackoffStrategy { get; set; } = "exponential";
    }
}
