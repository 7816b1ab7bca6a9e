// Stand-in for the BelneLia Visualisation CommonShell platform: the program's name and its default logger.
using System;
using System.IO;
using System.Reflection;
using Microsoft.Practices.Composite.Logging;

namespace BelneLia.Visualisation.CommonShell
{
    /// <summary>
    /// Facts of the running program.
    /// </summary>
    public static class SystemEnvironment
    {
        private static Assembly Program => Assembly.GetEntryAssembly() ?? typeof(SystemEnvironment).Assembly;

        public static string ApplicationName => Program.GetName().Name;

        public static string ApplicationNameWithVersion => ApplicationName + " " + Program.GetName().Version;

        /// <summary>
        /// The logger: by default a <see cref="DebugLogger"/> writing to the temporary folder.
        /// </summary>
        public static ILoggerFacade Logger { get; set; } = new DebugLogger { FilePath = Path.Combine(Path.GetTempPath(), ApplicationName + ".log") };

        /// <summary>
        /// Appends each message to a file.
        /// </summary>
        public class DebugLogger : ILoggerFacade
        {
            private readonly object _lock = new object();

            public string FilePath { get; set; }

            public void Log(string message, Category category, Priority priority)
            {
                lock (_lock)
                {
                    File.AppendAllText(FilePath, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}: {3}{4}", DateTime.Now, category, priority, message, Environment.NewLine));
                }
            }
        }
    }
}
