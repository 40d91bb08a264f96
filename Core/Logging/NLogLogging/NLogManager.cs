/*
 * Builds an NLog file logger and hides it behind ILogger, so the rest of the program logs through
 * Loggers.Default without touching NLog.
 */
namespace Allabex.Core.Logging.NLogLogging
{
    using NLog.Config;
    using NLog.Targets;

    /// <summary>
    /// Writes the log to service.log in the program's folder.
    /// </summary>
    public class NLogManager : ILogManager
    {
        public ILogger CreateLogger(LogLevel level)
        {
            var configuration = new LoggingConfiguration();
            // Writes every level from the requested ordinal up to Fatal. LogLevel.All is 0, which
            // NLog reads as Trace, so all levels reach the file.
            configuration.AddRule(
                NLog.LogLevel.FromOrdinal((int)level),
                NLog.LogLevel.Fatal,
                new FileTarget("file") { FileName = "${basedir}/service.log" });
            // Replaces the process-wide NLog configuration, so rules and targets from an earlier
            // call are dropped.
            NLog.LogManager.Configuration = configuration;

            return new NLogLogger(NLog.LogManager.GetLogger("Default"));
        }

        private class NLogLogger : ILogger
        {
            private readonly NLog.Logger m_logger;

            public NLogLogger(NLog.Logger logger)
            {
                m_logger = logger;
            }

            public void Info(string message)
            {
                m_logger.Info(message);
            }

            public void Error(string message)
            {
                m_logger.Error(message);
            }
        }
    }
}
