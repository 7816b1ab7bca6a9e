using System;
using System.IO;
using IS.Core;
using IS.Helper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalvaLia.Tests
{
    /// <summary>
    /// Points the store folder and the log at a fresh temporary folder for each test.
    /// </summary>
    public abstract class StoreFolder : IDisposable
    {
        protected StoreFolder()
        {
            // A new GUID gives each test its own folder.
            Folder = Path.Combine(Path.GetTempPath(), "GalvaLiaTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // These settings are static and shared by all tests, which is why the assembly
            // disables parallel test runs.
            ApplicationSessionInformation.StorePath = Folder;
            ApplicationSessionInformation.LogFileFolderPath = null;
            Logs.CurrentLog = new Logs();
        }

        protected string Folder { get; }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
