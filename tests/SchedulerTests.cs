/*
 * Tests the scheduler in-process against this project's config, and the exception-message helper.
 */
namespace Allabex.TaskSchedulerService.Tests
{
    using System;
    using System.Threading;

    using Core.Utils;
    using WCF.TaskSchedulerService;
    using WCF.TaskSchedulerService.Configuration;

    using Xunit;

    public class SchedulerTests
    {
        [Fact]
        public void FailingRunRaisesErrorAndRunsGoOnUntilStop()
        {
            // The task in this project's App.config fails every 0.2 seconds.
            TaskSchedulerSettings.Create();
            var service = new TaskSchedulerService();
            var errors = 0;
            service.Error += (s, e) => Interlocked.Increment(ref errors);

            service.StartService();
            // Two errors show the timer repeats rather than firing once.
            Assert.True(SpinWait.SpinUntil(() => errors >= 2, 10000));
            service.StopService();
            // After StopService returns no run can start, so this count must stay the same through
            // the second-long sleep.
            var stoppedAt = errors;
            Thread.Sleep(1000);

            Assert.Equal(stoppedAt, errors);
        }

        [Fact]
        public void ExceptionMessageIncludesInnerMessages()
        {
            var exception = new Exception("outer", new InvalidOperationException("inner"));

            // Messages join outer first, with the platform newline between levels.
            Assert.Equal("outer" + Environment.NewLine + "inner", exception.GetExceptionMessage());
        }
    }
}
