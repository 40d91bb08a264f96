/*
 * Fixed service name, display name and description text that the scheduler presents about itself.
 */
namespace Allabex.WCF.TaskSchedulerService
{
    public static class Constants
    {
        public const string ServiceName = "TaskSchedulerService";

        public const string ServiceDisplayName = "Task Scheduler Service";

        public const string ServiceDescription = "Runs the configured tasks at their intervals.";
    }
}
