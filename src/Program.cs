/*
 * Chooses how to host the scheduler. With no arguments it runs under the Windows service control
 * manager. With /console or -console as the first argument it hosts the service in the console.
 * Any other first argument prints usage and waits for Enter. Only args[0] is examined.
 */
namespace Allabex.TaskSchedulerService
{
    using System;
    using System.ServiceProcess;


    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                // Lowercasing lets "/CONSOLE" or "-Console" match too.
                var param = args[0].ToLower();
                if (param == "/console" || param == "-console")
                {
                    RunAsConsoleServer();
                }
                else
                {
                    Console.WriteLine("TaskSchedulerService.exe [/console]");
                    Console.ReadLine();
                }
            }
            else
            {
                RunAsWindowsService();
            }
        }

        static void RunAsConsoleServer()
        {
            ConsoleTaskSchedulerService.Run();
        }

        static void RunAsWindowsService()
        {
            ServiceBase.Run(new ServiceBase[] { new TaskSchedulerWindowsService() });
        }
    }
}
