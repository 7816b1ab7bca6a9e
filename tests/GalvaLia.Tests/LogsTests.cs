/*
 * Checks the Logs collection in four ways. Debug entries are kept only while Debug is on. Save
 * writes one line per entry, ending in the bracketed type and the message. ExportAllLogs zips the
 * current entries together with the files of the session log folder. The log drops its oldest
 * entries once it passes Logs.MaxLines. Files go under Folder, which comes from the StoreFolder
 * base class.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using IS.Helper;
using IS.Core;
using Xunit;

namespace GalvaLia.Tests
{
    public class LogsTests : StoreFolder
    {
        [Fact]
        public void DebugEntriesAreKeptOnlyWhileDebugIsOn()
        {
            var logs = new Logs();
            // This entry is added while Debug is still off, so the test expects it to be missing;
            // the Error entry added after Debug goes off again must still be kept.
            logs.AddNew("hidden", LogType.Debug);
            logs.Debug = true;
            logs.AddNew("kept", LogType.Debug);
            logs.Debug = false;
            logs.AddNew("error", LogType.Error);

            Assert.Equal(new[] { "kept", "error" }, logs.Select(l => l.message));
        }

        [Fact]
        public void SaveWritesOneLineAnEntry()
        {
            var logs = new Logs();
            logs.AddNew("first", LogType.Information);
            logs.AddNew("second", LogType.Warning);
            var path = Path.Combine(Folder, "log.txt");

            logs.Save(path);

            var lines = File.ReadAllLines(path);
            Assert.Equal(2, lines.Length);
            // EndsWith rather than Equal, so whatever comes before the bracketed type on each line
            // is not checked.
            Assert.EndsWith("[Information] first", lines[0]);
            Assert.EndsWith("[Warning] second", lines[1]);
        }

        [Fact]
        public void ExportAllLogsZipsEveryEntryAndTheSessionLogFiles()
        {
            // Debug is on from the start, so the debug line is kept and must appear in the
            // exported text.
            var logs = new Logs { Debug = true };
            logs.AddNew("an error", LogType.Error);
            logs.AddNew("a detail", LogType.Verbose);
            logs.AddNew("a debug line", LogType.Debug);
            // LogFileFolderPath is a static on ApplicationSessionInformation, so the test points
            // it at its own folder and seeds one file, which must then appear in the zip beside
            // CurrentLog.txt.
            ApplicationSessionInformation.LogFileFolderPath = Path.Combine(Folder, "Logs");
            Directory.CreateDirectory(ApplicationSessionInformation.LogFileFolderPath);
            File.WriteAllText(Path.Combine(ApplicationSessionInformation.LogFileFolderPath, "log.txt"), "earlier");
            var zipPath = Path.Combine(Folder, "Log.zip");

            logs.ExportAllLogs(zipPath);

            using (var zip = ZipFile.OpenRead(zipPath))
            {
                Assert.Equal(new[] { "CurrentLog.txt", "log.txt" }, zip.Entries.Select(e => e.Name).OrderBy(n => n));
                string current;
                using (var reader = new StreamReader(zip.GetEntry("CurrentLog.txt").Open()))
                {
                    current = reader.ReadToEnd();
                }
                Assert.Contains("an error", current);
                Assert.Contains("a detail", current);
                Assert.Contains("a debug line", current);
            }
        }

        [Fact]
        public void TheLogKeepsItsNewestEntriesWithinTheLineLimit()
        {
            var logs = new Logs();
            // Worked case: after MaxLines + 3 entries numbered from 0, MaxLines of them remain and
            // the first is entry 3, so entries 0 to 2 were dropped oldest first.
            for (int i = 0; i < Logs.MaxLines + 3; i++)
            {
                logs.AddNew("entry " + i, LogType.Information);
            }

            Assert.Equal(Logs.MaxLines, logs.Count);
            Assert.Equal("entry 3", logs.First().message);
            // The test expects CheckLines(true) to answer false for a log that holds exactly
            // MaxLines entries.
            Assert.False(logs.CheckLines(true));
        }
    }
}
