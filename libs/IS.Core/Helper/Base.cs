using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace IS.Helper
{
    /// <summary>
    /// Runs work on the user interface's thread.
    /// </summary>
    public static class Base
    {
        /// <summary>
        /// The user interface's dispatcher; none outside the application.
        /// </summary>
        public static Dispatcher Dispatcher { get; set; }

        /// <summary>
        /// Runs the action on the dispatcher's thread, directly when there is no dispatcher.
        /// </summary>
        public static void ExecuteAction(Action action)
        {
            if (Dispatcher == null)
            {
                action();
            }
            else
            {
                ExecuteOnDispatcher(action);
            }
        }

        private static void ExecuteOnDispatcher(Action action)
        {
            if (Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.Invoke(action);
            }
        }
    }

    /// <summary>
    /// Records exceptions.
    /// </summary>
    public static class Injection
    {
        /// <summary>
        /// Records the exception in the application's log.
        /// </summary>
        public static void WriteLine(Exception ex)
        {
            Logs.CurrentLog?.AddNew(ex.Message, LogType.Error);
        }
    }

    /// <summary>
    /// A list that several threads may use at once; it enumerates a copy.
    /// </summary>
    public class ThreadSafeList<T> : IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();

        public int Count
        {
            get
            {
                lock (_items)
                {
                    return _items.Count;
                }
            }
        }

        public void Add(T item)
        {
            lock (_items)
            {
                _items.Add(item);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (_items)
            {
                return new List<T>(_items).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class Memory
    {
        /// <summary>
        /// Frees the memory that is no longer used.
        /// </summary>
        public static void DoCleanUp()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }

    public static class Help
    {
        /// <summary>
        /// The prefix of the OPC tags, given on the command line.
        /// </summary>
        public static string suffix;
    }

    /// <summary>
    /// A file opened recently.
    /// </summary>
    public class HistoryObj
    {
        public enum HistoryType
        {
            Seq,
            Edit,
            Runtime,
            Communication,
            OPCServer
        }

        public string FilePath { get; set; }

        public HistoryType Type { get; set; }
    }

    /// <summary>
    /// Reads and writes the settings files as XML.
    /// </summary>
    internal static class XmlFile
    {
        /// <summary>
        /// The object stored in the file; null when there is no file or it cannot be read.
        /// </summary>
        public static T Load<T>(string path) where T : class
        {
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (InvalidOperationException ex)
            {
                Injection.WriteLine(ex);
                return null;
            }
        }

        public static void Save<T>(string path, T value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }
    }
}
