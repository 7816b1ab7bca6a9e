/*
 * Tests settings stored in the per-test folder that StoreFolder sets up. The checks cover
 * ConfigurationData round-tripping and falling back to defaults, the ordering and deduplication of
 * recent-file history, user checks in Settings, and text lookup in LanguageDictionary. The tests
 * depend on the static store path and log that the base class resets, so they run one at a time.
 */
using System.IO;
using IS.Core.Session;
using IS.Helper;
using IS.Helper.Localisation;
using IS.Helper.Models.Classes;
using Xunit;

namespace GalvaLia.Tests
{
    /// <summary>
    /// Inheriting StoreFolder gives each test a new empty folder and a new log, so files from one
    /// test never reach another.
    /// </summary>
    public class SettingsTests : StoreFolder
    {
        [Fact]
        public void ConfigurationIsSavedAndReadBack()
        {
            var data = new ConfigurationData { BackgroundImage = "back.png", ActivateDebugLog = true, AlwaysDeleteSessionData = true };

            data.Serialize();

            var read = ConfigurationData.Deserialize();
            Assert.Equal("back.png", read.BackgroundImage);
            Assert.True(read.ActivateDebugLog);
            // ActivateVerboseLog was never set, so it reads back as false.
            Assert.False(read.ActivateVerboseLog);
            Assert.True(read.AlwaysDeleteSessionData);
        }

        [Fact]
        public void ConfigurationHasDefaultsWithoutAFileOrWithAnUnreadableOne()
        {
            // The folder is still empty here, so reading falls back to default values.
            Assert.Null(ConfigurationData.Deserialize().HysysSnapshotsFolderPath);

            File.WriteAllText(Path.Combine(Folder, "Configuration.set"), "not xml");
            var read = ConfigurationData.Deserialize();

            Assert.False(read.ActivateDebugLog);
            // Exactly one log entry is expected for the failed read, because the base class starts
            // each test with a fresh log.
            Assert.Single(Logs.CurrentLog);
        }

        [Fact]
        public void RecentFilesComeNewestFirstOncePerPathAndType()
        {
            var history = new HistoryFiles();
            history.AddFile(new HistoryObj { FilePath = @"C:\a.aot", Type = HistoryObj.HistoryType.Edit });
            history.AddFile(new HistoryObj { FilePath = @"C:\b.aot", Type = HistoryObj.HistoryType.Edit });
            history.AddFile(new HistoryObj { FilePath = @"C:\a.aot", Type = HistoryObj.HistoryType.Runtime });
            // This entry replaces the first one, because paths match ignoring case when the type
            // is the same, while the Runtime entry for the same path is kept separately.
            history.AddFile(new HistoryObj { FilePath = @"C:\A.AOT", Type = HistoryObj.HistoryType.Edit });
            var path = Path.Combine(Folder, "HistoryFiles.set");

            history.Serialize(path);
            var read = new HistoryFiles();
            read.Deserialize(path);

            // The newest entry comes first: the Edit entry for A.AOT, then the Runtime entry for
            // a.aot, then the Edit entry for b.aot.
            Assert.Collection(read.GetFiles(),
                f => Assert.Equal((@"C:\A.AOT", HistoryObj.HistoryType.Edit), (f.FilePath, f.Type)),
                f => Assert.Equal((@"C:\a.aot", HistoryObj.HistoryType.Runtime), (f.FilePath, f.Type)),
                f => Assert.Equal((@"C:\b.aot", HistoryObj.HistoryType.Edit), (f.FilePath, f.Type)));

            // Reading a missing file clears the entries that were loaded before rather than
            // keeping them.
            read.Deserialize(Path.Combine(Folder, "missing.set"));
            Assert.Empty(read.GetFiles());
        }

        [Fact]
        public void UsersAreCheckedByNameAndPassword()
        {
            var path = Path.Combine(Folder, "settings.set");
            var settings = Settings.Deserialize(path);
            // With no settings file yet, reading supplies an admin user with an empty password.
            Assert.True(settings.CheckUser("admin", "").IsAdmin);

            settings.Users.Add(new User { Name = "trainee", Password = "secret" });
            settings.Serialize(path);
            var read = Settings.Deserialize(path);

            // User names match ignoring case, but the next check shows that passwords must match
            // exactly.
            Assert.False(read.CheckUser("Trainee", "secret").IsAdmin);
            Assert.Null(read.CheckUser("trainee", "Secret"));
            Assert.Null(read.CheckUser("nobody", ""));
        }

        [Fact]
        public void TextsAreLookedUpByIdAndUnknownIdsStay()
        {
            Assert.Equal("GalvaLia", LanguageDictionary.Translate("PROGRAM_NAME"));
            Assert.Equal("Close Case", LanguageDictionary.Translate("MENU_CLOSE_CLOSECASE"));
            // An unknown id is returned unchanged instead of failing.
            Assert.Equal("NO_SUCH_TEXT", LanguageDictionary.Translate("NO_SUCH_TEXT"));
        }
    }
}
