namespace Allabex.Core
{
    /// <summary>
    /// The running program's context, set once at start-up.
    /// </summary>
    public class ApplicationContext
    {
        public static ApplicationContext Current { get; set; }

        public ProjectClass ProjectClass { get; set; }

        public bool UseLicensing { get; set; }

        /// <summary>
        /// The file, in the program's folder, whose version is the program's version.
        /// </summary>
        public string VersionFileName { get; set; }
    }

    public class WinServiceContext : ApplicationContext
    {
    }

    public class ProjectClass
    {
    }
}
