using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using IS.Core;

namespace IS.Helper
{
    /// <summary>
    /// Kinds of log entries; a filter combines them.
    /// </summary>
    [Flags]
    public enum LogType
    {
        Undetermined = 0,
        Error = 1,
        Warning = 2,
        Information = 4,
        Debug = 8,
        Verbose = 16,
        RuntimeAlarm = 32
    }

    /// <summary>
    /// One log entry.
    /// </summary>
    public class Log
    {
        public LogType Type { get; set; }

        public string message { get; set; }

        public DateTime time { get; set; }

        public override string ToString()
        {
            return string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}", time, Type, message);
        }
    }

    /// <summary>
    /// Where the application shows its progress and status.
    /// </summary>
    public interface IApplicationStatus
    {
        void Start();

        void Finish();

        void UpdateStatus(string message);
    }

    /// <summary>
    /// The application's log.
    /// </summary>
    public class Logs : ObservableCollection<Log>
    {
        /// <summary>
        /// The most entries the log keeps.
        /// </summary>
        public const int MaxLines = 5000;

        /// <summary>
        /// The log of the running application.
        /// </summary>
        public static Logs CurrentLog { get; set; }

        /// <summary>
        /// Debug entries are kept only while this is true.
        /// </summary>
        public bool Debug { get; set; }

        /// <summary>
        /// Where the application shows its status.
        /// </summary>
        public IApplicationStatus ApplicationStatus { get; set; }

        /// <summary>
        /// Adds an entry, on the dispatcher's thread, and keeps the log within <see cref="MaxLines"/>.
        /// </summary>
        public void AddNew(string text, LogType type)
        {
            if (type == LogType.Debug && !Debug)
            {
                return;
            }
            Base.ExecuteAction(() =>
            {
                Add(new Log { Type = type, message = text, time = DateTime.Now });
                CheckLines(true);
            });
        }

        /// <summary>
        /// Writes the log to a file, one line an entry.
        /// </summary>
        public void Save(string path)
        {
            File.WriteAllLines(path, this.ToList().Select(log => log.ToString()));
        }

        /// <summary>
        /// Tells whether the log holds more than <see cref="MaxLines"/> entries; with trim, drops the oldest down to that limit.
        /// </summary>
        public bool CheckLines(bool trim)
        {
            bool overLimit = Count > MaxLines;
            while (trim && Count > MaxLines)
            {
                RemoveAt(0);
            }
            return overLimit;
        }

        /// <summary>
        /// Writes a zip of every entry of the log, whatever a view shows, and of the session's log files.
        /// </summary>
        public void ExportAllLogs(string zipPath)
        {
            File.Delete(zipPath);
            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(zip.CreateEntry("CurrentLog.txt").Open()))
                {
                    foreach (var log in this.ToList())
                    {
                        writer.WriteLine(log);
                    }
                }
                var folder = ApplicationSessionInformation.LogFileFolderPath;
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    foreach (var file in Directory.GetFiles(folder))
                    {
                        zip.CreateEntryFromFile(file, Path.GetFileName(file));
                    }
                }
            }
        }
    }
}
