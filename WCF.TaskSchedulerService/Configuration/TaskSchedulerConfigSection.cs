/*
 * Maps the tasks section of the config file onto typed elements. The section holds one collection,
 * and each entry names a program to start, its optional arguments and how often to start it.
 */
namespace Allabex.WCF.TaskSchedulerService.Configuration
{
    using System;
    using System.Configuration;

    /// <summary>
    /// &lt;tasks&gt;&lt;add name="..." program="..." arguments="..." interval="hh:mm:ss" /&gt;&lt;/tasks&gt;
    /// </summary>
    public class TaskSchedulerConfigSection : ConfigurationSection
    {
        [ConfigurationProperty("tasks")]
        [ConfigurationCollection(typeof(TaskElement))]
        public TaskElementCollection Tasks
        {
            get { return (TaskElementCollection)this["tasks"]; }
        }
    }

    public class TaskElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new TaskElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Name is the key that identifies each entry within the collection.
            return ((TaskElement)element).Name;
        }
    }

    public class TaskElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        [ConfigurationProperty("program", IsRequired = true)]
        public string Program
        {
            get { return (string)this["program"]; }
        }

        [ConfigurationProperty("arguments")]
        public string Arguments
        {
            get { return (string)this["arguments"]; }
        }

        /// <summary>
        /// Parsed from text such as 00:00:01 (one second) or 00:00:00.01 (ten milliseconds). It
        /// serves as both the first delay and the repeat period of the task's timer.
        /// </summary>
        [ConfigurationProperty("interval", IsRequired = true)]
        public TimeSpan Interval
        {
            get { return (TimeSpan)this["interval"]; }
        }
    }
}
