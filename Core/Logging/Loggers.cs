namespace Allabex.Core.Logging
{
    /// <summary>
    /// The lowest level that is written, as an NLog ordinal: All writes every level.
    /// </summary>
    public enum LogLevel
    {
        All = 0
    }

    public interface ILogger
    {
        void Info(string message);

        void Error(string message);
    }

    public interface ILogManager
    {
        ILogger CreateLogger(LogLevel level);
    }

    public static class Loggers
    {
        public static ILogger Default { get; private set; }

        public static void CreateDefaultLogger<TManager>(LogLevel level) where TManager : ILogManager, new()
        {
            Default = new TManager().CreateLogger(level);
        }
    }
}
