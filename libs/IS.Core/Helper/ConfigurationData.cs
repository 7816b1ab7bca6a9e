/*
 * Holds the program's options as properties that raise change notices, read from an XML file in
 * the store folder and written back by Serialize. CurrentConfiguration reads that file once
 * through Deserialize and keeps the result. ReLoadCurrentConfiguration replaces the kept instance.
 * Every setter goes through Set, so listeners hear only of real changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using IS.Core;

namespace IS.Helper
{
    /// <summary>
    /// The program's options, kept in a file of the store folder.
    /// </summary>
    public class ConfigurationData : INotifyPropertyChanged
    {
        /// <summary>
        /// Null until CurrentConfiguration is first read. A reload puts a new object here, so code
        /// holding the old one keeps old values and gets no further change notices.
        /// </summary>
        private static ConfigurationData _currentConfiguration;
        private string _backgroundImage;
        private string _hysysSnapshotsFolderPath;
        private string _apDynamicsSnapshotsFolderPath;
        private bool _activateDebugLog;
        private bool _activateVerboseLog;
        private bool _alwaysDeleteSessionData;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The options saved last, read once and again on <see cref="ReLoadCurrentConfiguration"/>.
        /// </summary>
        public static ConfigurationData CurrentConfiguration => _currentConfiguration ?? (_currentConfiguration = Deserialize());

        /// <summary>
        /// Worked out again on every use, so a change to StorePath moves both reads and writes.
        /// </summary>
        private static string FilePath => Path.Combine(ApplicationSessionInformation.StorePath, "Configuration.set");

        public string BackgroundImage
        {
            get { return _backgroundImage; }
            set { Set(ref _backgroundImage, value); }
        }

        public string HysysSnapshotsFolderPath
        {
            get { return _hysysSnapshotsFolderPath; }
            set { Set(ref _hysysSnapshotsFolderPath, value); }
        }

        public string APDynamicsSnapshotsFolderPath
        {
            get { return _apDynamicsSnapshotsFolderPath; }
            set { Set(ref _apDynamicsSnapshotsFolderPath, value); }
        }

        public bool ActivateDebugLog
        {
            get { return _activateDebugLog; }
            set { Set(ref _activateDebugLog, value); }
        }

        public bool ActivateVerboseLog
        {
            get { return _activateVerboseLog; }
            set { Set(ref _activateVerboseLog, value); }
        }

        public bool AlwaysDeleteSessionData
        {
            get { return _alwaysDeleteSessionData; }
            set { Set(ref _alwaysDeleteSessionData, value); }
        }

        /// <summary>
        /// Reads the saved options; the defaults when none are saved.
        /// </summary>
        public static ConfigurationData Deserialize()
        {
            // A null from the load, meaning nothing was saved, gives a new instance with default
            // values.
            return XmlFile.Load<ConfigurationData>(FilePath) ?? new ConfigurationData();
        }

        public static void ReLoadCurrentConfiguration()
        {
            _currentConfiguration = Deserialize();
        }

        public void Serialize()
        {
            // Saves this instance, which may not be CurrentConfiguration; the kept copy stays
            // unchanged until ReLoadCurrentConfiguration.
            XmlFile.Save(FilePath, this);
        }

        /// <summary>
        /// The caller's property name fills propertyName. For example, setting ActivateDebugLog
        /// from false to true raises one "ActivateDebugLog" notice, and setting true again raises
        /// none.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
