namespace Allabex.WCF.TaskSchedulerService
{
    using System.ServiceModel;

    [ServiceContract]
    public interface ITaskSchedulerService
    {
        /// <summary>
        /// The names of the scheduled tasks.
        /// </summary>
        [OperationContract]
        string[] GetTasks();
    }
}
