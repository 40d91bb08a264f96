/*
 * Starts one timer per configured task, and each tick starts the task's program, waits for it, and
 * reports a start failure or nonzero exit through the Error event. StartService reads
 * TaskSchedulerSettings.Current, so Create must come first. A reader-writer lock lets runs
 * overlap, while StopService waits for every run in progress before setting the stop flag, after
 * which late ticks return at once. GetTasks answers WCF callers from the same settings.
 */
namespace Allabex.WCF.TaskSchedulerService
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;

    using Core;
    using Core.Logging;

    using Configuration;

    /// <summary>
    /// A single instance serves every WCF call, so timers and the stop flag are shared.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class TaskSchedulerService : ITaskSchedulerService
    {
        private readonly List<Timer> m_timers = new List<Timer>();
        // Runs hold it for reading; StopService takes it for writing, so it waits for them.
        private readonly ReaderWriterLockSlim m_runs = new ReaderWriterLockSlim();
        /// <summary>
        /// Written under the write lock and read under the read lock; nothing sets it back to
        /// false.
        /// </summary>
        private bool m_stopped;

        public event EventHandler<ServiceError.ServiceErrorEventArgs> Error;

        public string Description
        {
            get { return Constants.ServiceDisplayName; }
        }

        public string Brief
        {
            get
            {
                // Relative to the program's folder, and needs ApplicationContext.Current to be
                // set.
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ApplicationContext.Current.VersionFileName);
                return FileVersionInfo.GetVersionInfo(path).FileVersion;
            }
        }

        public string[] GetTasks()
        {
            return TaskSchedulerSettings.Current.Tasks.Select(t => t.Name).ToArray();
        }

        public void StartService()
        {
            foreach (var task in TaskSchedulerSettings.Current.Tasks)
            {
                // Due time and period are both Interval, so with 00:00:01 the first run starts a
                // second after start, then every second. Ticks run on pool threads and can overlap
                // when a run outlasts the interval.
                m_timers.Add(new Timer(this.Run, task, task.Interval, task.Interval));
            }
        }

        public void StopService()
        {
            // Blocks until no run holds the read lock, so no program is still running or newly
            // started once StopService returns.
            m_runs.EnterWriteLock();
            m_stopped = true;
            m_runs.ExitWriteLock();

            // A tick already under way still enters Run but returns on the flag.
            m_timers.ForEach(t => t.Dispose());
            m_timers.Clear();
        }

        public string Address(ServiceHost host)
        {
            return String.Join(", ", host.Description.Endpoints.Select(e => e.Address.Uri));
        }

        public static void WriteInfoToLog(string message)
        {
            Loggers.Default.Info(message);
        }

        public static void WriteErrorToLog(string message)
        {
            Loggers.Default.Error(message);
        }

        private void Run(object state)
        {
            var task = (TaskElement)state;
            // Taken before the try, so the finally releases only a lock that was acquired.
            m_runs.EnterReadLock();
            try
            {
                if (m_stopped)
                {
                    return;
                }

                var startInfo = new ProcessStartInfo(task.Program, task.Arguments) { UseShellExecute = false };
                using (var process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    // A nonzero exit, such as 1 from false, becomes an exception and takes the
                    // same path as a failure to start.
                    if (process.ExitCode != 0)
                    {
                        throw new Exception(String.Format("Exit code {0}.", process.ExitCode));
                    }
                }
            }
            catch (Exception e)
            {
                // Copying the delegate keeps a handler removed on another thread from causing a
                // null call. With no handler, the failure is dropped.
                var error = this.Error;
                if (error != null)
                {
                    // The wrapper names the task; the original failure stays as its inner
                    // exception.
                    error(this, new ServiceError.ServiceErrorEventArgs(new Exception(String.Format("Task {0} failed.", task.Name), e)));
                }
            }
            finally
            {
                m_runs.ExitReadLock();
            }
        }
    }
}
