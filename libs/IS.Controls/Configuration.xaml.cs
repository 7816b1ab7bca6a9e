using System.Windows.Controls;
using IS.Core;
using IS.Helper;

namespace IS.Controls
{
    /// <summary>
    /// The configuration page of the log and session options.
    /// </summary>
    public partial class Configuration : UserControl, IConfiguration
    {
        public Configuration()
        {
            InitializeComponent();
            DataContext = ConfigurationData.Deserialize();
        }

        public string Header => "Log";

        /// <summary>
        /// Saves this page's options over the saved configuration, leaving the other options as they were saved.
        /// </summary>
        public void Save()
        {
            var edited = (ConfigurationData)DataContext;
            var data = ConfigurationData.Deserialize();
            data.ActivateDebugLog = edited.ActivateDebugLog;
            data.ActivateVerboseLog = edited.ActivateVerboseLog;
            data.AlwaysDeleteSessionData = edited.AlwaysDeleteSessionData;
            data.Serialize();
            ConfigurationData.ReLoadCurrentConfiguration();
        }
    }
}
