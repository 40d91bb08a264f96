/*
 * Exposes the configured tasks as a typed sequence, read from the section that Create loaded.
 */
namespace Allabex.WCF.TaskSchedulerService.Configuration
{
    using System.Collections.Generic;
    using System.Linq;

    using Core.Configuration;

    public class TaskSchedulerSettings : CustomSettings<TaskSchedulerSettings, TaskSchedulerConfigSection>
    {
        public IEnumerable<TaskElement> Tasks
        {
            // Cast is lazy, so the collection is read again on each enumeration.
            get { return this.Section.Tasks.Cast<TaskElement>(); }
        }
    }
}
