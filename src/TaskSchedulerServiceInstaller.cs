/*
 * An installer found by installutil through RunInstaller. It registers the scheduler as a Windows
 * service that starts automatically and runs as LocalSystem, taking its name, display name and
 * description from Constants. Before installing, it removes any existing service with the same
 * name, so a reinstall replaces the old registration instead of colliding with it.
 */
namespace Allabex.TaskSchedulerService
{
    using System;
    using System.ComponentModel;
    using System.ServiceProcess;
    using System.Linq;
    using System.Configuration.Install;

    using WCF.TaskSchedulerService;


    /// <summary>
    /// For console mode installation run:
    /// installutil.exe TaskSchedulerService.exe /LogFile=install.log /LogToConsole=false
    /// </summary>
    [RunInstaller(true)]
    public class TaskSchedulerServiceInstaller : Installer
    {
        public TaskSchedulerServiceInstaller()
        {
            // Subscribed in the constructor so the old registration is removed before the child
            // installers run.
            this.BeforeInstall += this.OnBeforeInstall;

            // Must run before the next lines, because it creates the serviceInstaller they
            // configure.
            InitializeComponent();

            this.serviceInstaller.ServiceName = Constants.ServiceName;
            this.serviceInstaller.DisplayName = Constants.ServiceDisplayName;
            this.serviceInstaller.Description = Constants.ServiceDescription;
        }

        #region Setup project

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnBeforeInstall(object sender, InstallEventArgs e)
        {
            var services = ServiceController.GetServices();

            // The name is compared ignoring case, matching how Windows treats service names.
            if (services.Any(s => string.Equals(s.ServiceName, Constants.ServiceName, StringComparison.OrdinalIgnoreCase)))
            {
                // A separate ServiceInstaller does the removal; sharing this installer's Context
                // sends its output to the same install log.
                var serviceInstaller = new ServiceInstaller();
                serviceInstaller.Context = Context;

                serviceInstaller.ServiceName = Constants.ServiceName;
                serviceInstaller.Uninstall(null);
            }
        }

        #endregion Setup project

        /// <summary>
        /// Registers the process and service installers as children, so both are installed
        /// together. LocalSystem needs no credentials, which is why Username and Password stay
        /// null.
        /// </summary>
        private void InitializeComponent()
        {
            this.processInstaller = new ServiceProcessInstaller();
            this.serviceInstaller = new ServiceInstaller();

            // processInstaller
            //
            this.processInstaller.Account = ServiceAccount.LocalSystem;
            this.processInstaller.Password = null;
            this.processInstaller.Username = null;

            // serviceInstaller
            //
            this.serviceInstaller.StartType = ServiceStartMode.Automatic;

            // ProjectInstaller
            //
            this.Installers.AddRange(
                new Installer[]
                    {
                        this.processInstaller,
                        this.serviceInstaller
                    });
        }

        private IContainer components;
        private ServiceProcessInstaller processInstaller;
        private ServiceInstaller serviceInstaller;
    }
}
