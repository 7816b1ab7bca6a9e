/*
 * Settings page control whose Data property holds the ConfigurationData being edited. Save writes
 * Data, reloads the global current configuration, raises ConfigurationSavedEvent and copies the
 * two snapshot folders into ApplicationSessionInformation. The buttons fill the background image
 * and the snapshot folders from file and folder dialogs or from the session defaults.
 */
using System.Windows;
using System.Windows.Controls;
using IS.Core;
using Microsoft.Win32;
using IS.Helper;

namespace BelneLia.GalvaLia.Shell
{
    /// <summary>
    /// Interaction logic for Configuration.xaml
    /// </summary>
    public partial class Configuration : UserControl, IConfiguration
    {
        #region Properties

        /// <summary>
        /// Registered as a dependency property with a null default; Init sets Header from the
        /// constructor.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(Configuration), new UIPropertyMetadata(null));

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(ConfigurationData), typeof(Configuration), new UIPropertyMetadata(null));

        public ConfigurationData Data
        {
            get { return (ConfigurationData)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
        #endregion

        #region Ctor

        public Configuration()
        {
            InitializeComponent();
            Init();
        }

        #endregion

        #region Event

        public delegate void ConfigurationSavedEventHander(object sender, ConfigurationSavedEventArgs e);

        public event ConfigurationSavedEventHander ConfigurationSavedEvent;

        /// <summary>
        /// Raises the event only when a handler is attached; the arguments carry no data.
        /// </summary>
        private void NotifyConfigurationSavedEventHander()
        {
            ConfigurationSavedEventArgs eventArgs = new ConfigurationSavedEventArgs();
            if (ConfigurationSavedEvent != null)
            {
                ConfigurationSavedEvent(this, eventArgs);
            }
        }
        #endregion
        #region Method
        private void Init()
        {
            Header = Localization.AOTResource.PROGRAM_NAME;
        }

        #endregion

        /// <summary>
        /// Data is serialized first and the current configuration reloaded next, so
        /// ConfigurationSavedEvent handlers see the saved values through
        /// ConfigurationData.CurrentConfiguration; the snapshot folders reach the session only
        /// after those handlers have run. Data must be set before Save is called.
        /// </summary>
        public void Save()
        {
            Data.Serialize();
            ConfigurationData.ReLoadCurrentConfiguration();
            NotifyConfigurationSavedEventHander();

            ApplicationSessionInformation.HysysSnapshotsFolderPath = Data.HysysSnapshotsFolderPath;
            ApplicationSessionInformation.APDynamicsSnapshotsFolderPath = Data.APDynamicsSnapshotsFolderPath;

        }

        #region UI Events 

        /// <summary>
        /// RemovedItems is empty on the first selection, so the restart warning appears only when
        /// the user changes an existing language choice.
        /// </summary>
        private void cbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                MessageBox.Show(Localization.AOTResource.MESSAGE_CHANGES_TAKE_EFFECT_AFTER_REBOOT,
                    Localization.AOTResource.PROGRAM_NAME,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// FilterIndex counts from 1, so 5 preselects All Picture Files, the fifth pair in the
        /// filter string; a cancelled dialog leaves BackgroundImage unchanged.
        /// </summary>
        private void btnBackgroundImage_Click(object sender, RoutedEventArgs e)
        {
            // Configure open file dialog box
            var dlg = new OpenFileDialog
            {
                CheckFileExists = true,
                InitialDirectory = ApplicationSessionInformation.ProjectsPath,
                Filter = "JPEG Files (*.jpeg)|*.jpeg|JPG Files (*.jpg)|*.jpg|PNG Files (*.png)|*.png|GIF Files (*.gif)|*.gif|All Picture Files|*.bmp;*.gif;*.jpeg;*.jpg;*.png;*.tif;*.tiff|All files (*.*)|*.*",
                FilterIndex = 5
            };
            
            // Show open file dialog box
            var result = dlg.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                // Open document
                Data.BackgroundImage = dlg.FileName;
            }
        }

        private void btnDefault_Click(object sender, RoutedEventArgs e)
        {
            // Null clears the chosen image.
            Data.BackgroundImage = null;
        }

        /// <summary>
        /// Restores the per-session default folder created at startup and does nothing when Data is
        /// null.
        /// </summary>
        private void btnHYSYSSSDefault_Click(object sender, RoutedEventArgs e)
        {
            if(Data != null)
            {
                Data.HysysSnapshotsFolderPath = ApplicationSessionInformation.HysysDefaultSnapshotsFolderPath;
            }
        }

        /// <summary>
        /// Only an OK result replaces the path.
        /// </summary>
        private void btnHYSYSSSSel_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                Data.HysysSnapshotsFolderPath = dlg.SelectedPath;
            }
        }

        private void btnAPDSSDefault_Click(object sender, RoutedEventArgs e)
        {
            if (Data != null)
            {
                Data.APDynamicsSnapshotsFolderPath = ApplicationSessionInformation.APDynamicsDefaultSnapshotsFolderPath;
            }
        }

        private void btnAPDSSSel_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                Data.APDynamicsSnapshotsFolderPath = dlg.SelectedPath;
            }
        }
        #endregion


    }
}
