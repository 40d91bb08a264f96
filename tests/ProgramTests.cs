/*
 * End-to-end tests that copy the built program into a fresh temp folder, edit its config for a
 * port and task list, and start it as a separate process. They then check its console output, WCF
 * answers, created files and log. Output arrives on a reader thread and is read through a lock.
 * One test drives the console server and stops it with Enter, one passes an unknown switch, and
 * one runs it under mono-service and stops it with SIGTERM.
 */
namespace Allabex.TaskSchedulerService.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;

    using WCF.TaskSchedulerService;

    using Xunit;

    /// <summary>
    /// Runs the built TaskSchedulerService.exe under Mono, as a user starts it.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// Milliseconds, used for each wait on the child process or its output.
        /// </summary>
        private const int Timeout = 30000;

        [Fact]
        public void ConsoleServerRunsTasksAnswersCallsAndStopsOnEnter()
        {
            // Its own port keeps this test apart from the other copied program. mark succeeds and
            // leaves a file; fail exits with 1 every second.
            var folder = CopyProgram(18931,
                "<add name=\"mark\" program=\"touch\" arguments=\"mark\" interval=\"00:00:01\" />" +
                "<add name=\"fail\" program=\"false\" interval=\"00:00:01\" />" +
                // Fails on its first run only, which comes before the banner is printed.
                "<add name=\"once\" program=\"sh\" arguments=\"-c &quot;test -e once || ! touch once&quot;\" interval=\"00:00:00.01\" />");
            var lines = new List<string>();
            using (var program = Start(folder, "mono", "TaskSchedulerService.exe /CONSOLE", lines))
            {
                // Waits for the prompt before reading the banner and address lines.
                Assert.True(SpinWait.SpinUntil(() => Output(lines).Contains("Press <Enter> to exit."), Timeout));
                Assert.Contains("Task Scheduler Service (1.0.0.0)", Output(lines));
                // The line right after the "Service started on:" heading is taken as the endpoint
                // address.
                var address = Output(lines).SkipWhile(l => l != "Service started on:").ElementAt(1);

                var factory = new ChannelFactory<ITaskSchedulerService>(new BasicHttpBinding(), address);
                // Names come back in the order of the config entries.
                Assert.Equal(new[] { "mark", "fail", "once" }, factory.CreateChannel().GetTasks());
                factory.Close();

                // Contains compares whole lines, so each error must print "Error: Task ...
                // failed." on its own line.
                Assert.True(SpinWait.SpinUntil(
                    () => File.Exists(Path.Combine(folder, "mark")) && Output(lines).Contains("Error: Task fail failed.") && Output(lines).Contains("Error: Task once failed."),
                    Timeout));

                // An empty line on stdin is the Enter the server waits for.
                program.StandardInput.WriteLine();
                Assert.True(program.WaitForExit(Timeout));
                // The unbounded wait lets the asynchronous output reader finish, so the last lines
                // are in the list before the check.
                program.WaitForExit();
                Assert.Contains("Service stoped.", Output(lines));
            }
        }

        [Fact]
        public void UnknownArgumentPrintsUsage()
        {
            var lines = new List<string>();
            // Runs from the test's own folder, since no config edit is needed.
            using (var program = Start(AppDomain.CurrentDomain.BaseDirectory, "mono", "TaskSchedulerService.exe /help", lines))
            {
                // Closes stdin so any read of it ends at once instead of blocking.
                program.StandardInput.Close();
                Assert.True(program.WaitForExit(Timeout));
                program.WaitForExit();
                Assert.Contains("TaskSchedulerService.exe [/console]", Output(lines));
            }
        }

        [Fact]
        public void WindowsServiceLogsStartAndStop()
        {
            var folder = CopyProgram(18932, "");
            var lockFile = Path.Combine(folder, "service.lock");
            var log = Path.Combine(folder, "service.log");
            // -d sets the working folder and -l the lock file, whose text is later read as the
            // process id to signal.
            Start(folder, "mono-service", String.Format("-d:{0} -l:{1} TaskSchedulerService.exe", folder, lockFile), null).WaitForExit();

            Assert.True(SpinWait.SpinUntil(() => File.Exists(log) && File.ReadAllText(log).Contains("Service started on: \"http://localhost:18932/"), Timeout));
            // mono-service catches SIGTERM only a moment after OnStart; before that it ends the process.
            Thread.Sleep(2000);
            // SIGTERM makes mono-service stop the service, which should write the stop line to the
            // log.
            Start(folder, "kill", "-TERM " + File.ReadAllText(lockFile).Trim(), null).WaitForExit();
            Assert.True(SpinWait.SpinUntil(() => File.ReadAllText(log).Contains("Service stoped."), Timeout));
        }

        private static string CopyProgram(int port, string tasks)
        {
            // A random folder per call keeps tests from sharing files such as mark or service.log.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }

            var config = Path.Combine(folder, "TaskSchedulerService.exe.config");
            // Relies on the shipped config having an endpoint on localhost:8085 and a <tasks>
            // element; the given tasks become its first children.
            File.WriteAllText(config, File.ReadAllText(config)
                .Replace("localhost:8085", "localhost:" + port)
                .Replace("<tasks>", "<tasks>" + tasks));
            return folder;
        }

        private static Process Start(string folder, string program, string arguments, List<string> lines)
        {
            var startInfo = new ProcessStartInfo(program, arguments)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardInput = lines != null,
                RedirectStandardOutput = lines != null
            };
            var process = new Process { StartInfo = startInfo };
            // Lines arrive on another thread, hence the lock. The final event carries null Data,
            // which is added too. With lines null the handler never runs, because output isn't
            // read.
            process.OutputDataReceived += (s, e) => { lock (lines) lines.Add(e.Data); };
            process.Start();
            if (lines != null)
            {
                process.BeginOutputReadLine();
            }

            return process;
        }

        private static string[] Output(List<string> lines)
        {
            lock (lines)
            {
                // A snapshot lets callers run LINQ over it while more lines arrive.
                return lines.ToArray();
            }
        }
    }
}
