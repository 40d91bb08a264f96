/*
 * Shared startup used by both the console host and the Windows service host. It makes a
 * Windows-service application context with licensing off and a named version file the current
 * context. It creates the settings objects for the scheduler and platform configuration sections.
 * It then creates the default NLog-backed logger at LogLevel.All. Both hosts call it before
 * constructing the service.
 */
namespace Allabex.TaskSchedulerService
{
    using Core;
    using Core.Configuration;
    using Core.Logging;
    using Core.Logging.NLogLogging;

    using WCF.TaskSchedulerService.Configuration;

    public static class TaskSchedulerServiceMixin
    {
        /// <summary>
        /// Each call assigns a new ApplicationContext.Current, so it is meant to run once per
        /// process, before the service object exists.
        /// </summary>
        public static void InitTaskSchedulerService()
        {
            //Application Context
            ApplicationContext.Current = new WinServiceContext
                                             {
                                                 ProjectClass = new ProjectClass(),
                                                 UseLicensing = false,
                                                 VersionFileName = "Allabex.WCF.TaskSchedulerService.dll"
                                             };

            //Task scheduler service settings
            CustomSettings<TaskSchedulerSettings, TaskSchedulerConfigSection>.Create();

            //Platform settings
            CustomSettings<SystemSettings, PlatformConfigSection>.Create();

            //Logger
            InitLogger();
        }

        #region Logger

        private static void InitLogger()
        {
            Loggers.CreateDefaultLogger<NLogManager>(LogLevel.All);
        }

        #endregion
    }
}
