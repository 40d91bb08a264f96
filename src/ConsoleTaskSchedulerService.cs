/*
 * Hosts the task scheduler WCF service in a console window instead of under the service control
 * manager. Run sets up the shared context, settings and logger, then creates the service instance,
 * subscribes to its Error event, starts it, wraps it in a ServiceHost and opens it. The static
 * fields keep the instance and host reachable from the event callbacks, which echo the host's open
 * and close and the service's errors to the console.
 */
namespace Allabex.TaskSchedulerService
{
    using System;
    using WCF.TaskSchedulerService;
    using System.ServiceModel;
    using Core.Utils;

    public class ConsoleTaskSchedulerService
    {
        private static WCF.TaskSchedulerService.TaskSchedulerService m_service;
        private static ServiceHost m_serviceHost;

        public static void Run()
        {
            try
            {
                // Must come before the service object is built, because it sets
                // ApplicationContext.Current, creates the settings objects and creates the default
                // logger.
                TaskSchedulerServiceMixin.InitTaskSchedulerService();

                //Description and singleton creation.
                m_service = new WCF.TaskSchedulerService.TaskSchedulerService();

                //Subscribe threads errors
                m_service.Error += OnError;

                //Init and open
                m_service.StartService();

                // Passing the already started instance, rather than a type, makes the host serve
                // that one object.
                m_serviceHost = new ServiceHost(m_service);

                Console.WriteLine();
                Console.WriteLine("**************************************************");
                Console.WriteLine(
                    String.Format("{0} ({1})",
                        m_service.Description,
                        m_service.Brief
                        )
                    );
                Console.WriteLine("**************************************************");
                Console.WriteLine();

                // Handlers are attached before Open so that the Opened event it raises is caught
                // and the address gets printed.
                m_serviceHost.Opened += OnHostOpened;
                m_serviceHost.Closed += OnHostClosed;
                m_serviceHost.Open();

                Console.WriteLine("\nPress <Enter> to exit.\n");
                // Blocks here to keep the host alive; after Enter the service is stopped and the
                // host closed, in the order the Windows service stops them.
                Console.ReadLine();

                m_service.StopService();
                m_serviceHost.Close();
            }
            catch (Exception e)
            {
                // Any failure during setup, startup or shutdown ends up here, and the pause keeps
                // the message on screen until Enter is pressed.
                Console.WriteLine(e.GetExceptionMessage());
                Console.WriteLine("\nPress <Enter> to exit.\n");
                Console.ReadLine();
            }
        }

        //SERVICE CALLBACKS
        private static void OnHostOpened(object sender, EventArgs e)
        {
            // Prints the address that the service reports for this host, once opening has
            // succeeded.
            Console.WriteLine(
                String.Format("Service started on:\n{0}\n", m_service.Address(m_serviceHost))
                );
        }

        private static void OnHostClosed(object sender, EventArgs e)
        {
            Console.WriteLine("Service stoped.\n");
        }

        /// <summary>
        /// Only prints the error; Run keeps waiting for Enter.
        /// </summary>
        private static void OnError(object sender, ServiceError.ServiceErrorEventArgs args)
        {
            Console.WriteLine(String.Format("Error: {0}\n", args.Exception.GetExceptionMessage()));
        }
    }
}
