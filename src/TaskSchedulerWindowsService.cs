/*
 * Runs the scheduler under the Windows service control manager. The constructor initializes
 * context, settings and logging, creates the service instance, subscribes to its Error event and
 * builds the ServiceHost. OnStart then starts the service and opens the host, and OnStop stops the
 * service and closes the host. Outcomes and errors go to the log through static methods of the WCF
 * service class. Exceptions are rethrown so the control manager sees the start or stop as failed.
 */
namespace Allabex.TaskSchedulerService
{
    using System;
    using System.ServiceModel;
    using System.ServiceProcess;

    using Core.Utils;

    using WCF.TaskSchedulerService;

    public class TaskSchedulerWindowsService : ServiceBase
    {
        private static WCF.TaskSchedulerService.TaskSchedulerService m_service;  
        private static ServiceHost m_serviceHost;

        public TaskSchedulerWindowsService()
        {
            // InitializeComponent sets CanPauseAndContinue and CanShutdown to true, but the
            // assignments below override both to false, so only AutoLog = false from it takes
            // effect.
            InitializeComponent();

            this.ServiceName = Constants.ServiceName;
            this.CanPauseAndContinue = false;
            this.CanShutdown = false;

            // This runs when Program creates the instance, before ServiceBase.Run. A failure here
            // is therefore not caught and logged by OnStart's handler.
            TaskSchedulerServiceMixin.InitTaskSchedulerService();

            //Description and singleton creation.
            m_service = new WCF.TaskSchedulerService.TaskSchedulerService();

            //Subscribe threads errors
            m_service.Error += this.OnError;

            //Create service host
            m_serviceHost = new ServiceHost(m_service);
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                //Init and open
                m_service.StartService();

                m_serviceHost.Open();

                //Write log
                this.WriteInfoToLog(String.Format("Service started on: \"{0}\"", m_service.Address(m_serviceHost)));
            }
            catch (Exception exception)
            {
                //Write log
                this.WriteErrorToLog(exception.GetExceptionMessage());

                // Rethrowing after logging lets ServiceBase report the failed start to the control
                // manager.
                throw;
            }
        }

        protected override void OnStop()
        {
            try
            {
                m_service.StopService();

                m_serviceHost.Close();

                //Write log
                this.WriteInfoToLog("Service stoped.");
            }
            catch (Exception exception)
            {
                //Write log
                this.WriteErrorToLog(exception.GetExceptionMessage());

                // As in OnStart, the failure is logged first and then passed on so the stop is
                // reported as failed.
                throw;
            }
        }

        //SERVICE CALLBACKS
        private void OnError(object sender, ServiceError.ServiceErrorEventArgs args)
        {
            //Write log
            this.WriteErrorToLog(args.Exception.GetExceptionMessage());
        }

        /// <summary>
        /// Delegates to the static logging methods of the WCF service class, so both info and error
        /// messages go through that class.
        /// </summary>
        private void WriteInfoToLog(string message)
        {
            WCF.TaskSchedulerService.TaskSchedulerService.WriteInfoToLog(message);
        }

        private void WriteErrorToLog(string message)
        {
            WCF.TaskSchedulerService.TaskSchedulerService.WriteErrorToLog(message);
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

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// AutoLog false stops ServiceBase from writing its own start and stop entries to the event
        /// log. The two flags set here are overwritten in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoLog = false;
            this.CanPauseAndContinue = true;
            this.CanShutdown = true;
        }
        #endregion
    }
}
