/*
 * Carries the exception of a failed task run to handlers of TaskSchedulerService's Error event.
 */
namespace Allabex.WCF.TaskSchedulerService
{
    using System;

    public static class ServiceError
    {
        public class ServiceErrorEventArgs : EventArgs
        {
            public ServiceErrorEventArgs(Exception exception)
            {
                this.Exception = exception;
            }

            public Exception Exception { get; private set; }
        }
    }
}
