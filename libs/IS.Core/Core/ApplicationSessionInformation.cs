using System;
using System.Collections.Generic;
using System.IO;
using AspenAOTServices;
using IS.Core.Session;
using IS.Helper.Models.Classes;

namespace IS.Core
{
    /// <summary>
    /// What the running application knows of its installation, its session and its user.
    /// </summary>
    public static class ApplicationSessionInformation
    {
        /// <summary>
        /// The folder of the settings, the configuration and the history.
        /// </summary>
        public static string StorePath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalvaLia");

        /// <summary>
        /// The folder that holds one folder per session.
        /// </summary>
        public static string SessionPath => Path.Combine(StorePath, "Sessions");

        /// <summary>
        /// The folder where the user's projects go.
        /// </summary>
        public static string ProjectsPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "GalvaLia");

        /// <summary>
        /// One of the <see cref="AOTStartUpMode"/> values; 0 for none.
        /// </summary>
        public static int StartUpMode { get; set; }

        public static string StartUpWithFilePath { get; set; }

        public static string CommandLineUsername { get; set; }

        public static string CommandLinePassword { get; set; }

        public static AspenOneServices AspenServices { get; set; }

        public static string MainAppPath { get; set; }

        public static string DisplayVersion { get; set; }

        public static Version ApplicationVersion { get; set; }

        public static string SettingsPath { get; set; }

        public static Settings Settings { get; set; }

        public static HistoryFiles History { get; set; }

        public static string LicensePath { get; set; }

        public static string TemporalProjectsFolderPath { get; set; }

        public static string SessionInformationFolderPath { get; set; }

        public static string LogFileFolderPath { get; set; }

        public static string LogFilePath { get; set; }

        public static string ActionLogsFolderPath { get; set; }

        public static string HistoricalDataFolderPath { get; set; }

        public static string HysysDefaultSnapshotsFolderPath { get; set; }

        public static string APDynamicsDefaultSnapshotsFolderPath { get; set; }

        public static string HysysSnapshotsFolderPath { get; set; }

        public static string APDynamicsSnapshotsFolderPath { get; set; }

        /// <summary>
        /// Whether the session produced data worth keeping.
        /// </summary>
        public static bool AnyJobMade { get; set; }

        public static bool IsAdmin { get; set; }

        public static List<Guid> CurrentInstallation_LicensedModules { get; set; } = new List<Guid>();

        public static List<Guid> CurrentUser_LicensedModules { get; set; } = new List<Guid>();
    }

    /// <summary>
    /// The modes the command line can start the program in.
    /// </summary>
    public static class AOTStartUpMode
    {
        public const int Editor = 1;

        public const int Runtime = 2;
    }

    public class Project
    {
        /// <summary>
        /// The file the project was opened from.
        /// </summary>
        public string OriginalZipPath { get; set; }
    }

    /// <summary>
    /// A page of the configuration screen.
    /// </summary>
    public interface IConfiguration
    {
        string Header { get; }

        void Save();
    }
}
