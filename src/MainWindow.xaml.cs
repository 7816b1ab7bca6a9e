/*
 * The main shell window of the application. After it loads, it shows a home screen and a login
 * dialog, then builds the ribbon's application menu from built-in entries plus the menus of
 * plugins the user may use. Opening, creating, activating and dropping files all end in
 * PublishEventAggregator, which publishes an AOTOpenPlugInScreenEvent naming a screen type, a path
 * or ID, and an action; in general admins get editing screens and other users get runtime screens.
 * Save, Save As, Close and Close All act on the active screen, and fall back to CurrentScreen
 * while a palette or property pane has focus. OnActiveScreenChanged keeps CurrentScreen, the
 * title, the ribbon and the palette in step, and a file watcher rebuilds the recent-files menu
 * whenever the history file changes.
 */
using BelneLia.GalvaLia.Infrastructure;
using BelneLia.GalvaLia.Infrastructure.Event;
using BelneLia.GalvaLia.Localization;
using BelneLia.Exchange.Launcher;
using BelneLia.HtmlHelp.HelpIntegration;
using BelneLia.Visualisation.CommonImages;
using BelneLia.Visualisation.CommonShell;
using BelneLia.Visualisation.Controls.Support.Commands;
using IS.Core;
using IS.Helper;
using IS.Helper.Localisation;
using Infragistics.Windows.Ribbon;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IS.Controls;
using System.Windows.Controls;
using System.Windows.Threading;
using Keys = System.Windows.Input.Key;
using MessageBox = System.Windows.MessageBox;
using Size = System.Windows.Size;

namespace BelneLia.GalvaLia.Shell
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow 
        : CommonShellWindow
    {
        /// <summary>
        /// Fixed web addresses that the community-page and update-readme commands pass to
        /// OpenUriWithDefaultBrowser.
        /// </summary>
        const string AspenUpdateLinkedInPageUrl = @"https://community.vendor.example/";
        const string AspenUpdateCenterUrl = @"https://support.vendor.example/updates/";
        /// <summary>
        /// Pack URIs of the recent-file icons. Besides being displayed, the icons decide routing:
        /// OpenFileWithDifferentTypes compares an item's image URI string with these constants to
        /// choose the screen that opens the file. Editing one string therefore changes where files
        /// of that kind open.
        /// </summary>
        const string EditorIconUri = "pack://application:,,,/BelneLia.GalvaLia.Localization;component/Resources/AOT_Icon.png";
        const string RuntimeIconUri = "pack://application:,,,/BelneLia.GalvaLia.Localization;component/Resources/AOT_RuntimeIcon32.png";
        const string CommunicationIconUri = "pack://application:,,,/BelneLia.GalvaLia.Localization;component/Resources/AOT_communication32.png";
        const string SequencerIconUri = "pack://application:,,,/BelneLia.GalvaLia.Localization;component/Resources/AOT_SequencerIcon32.png";
        const string OPCServerIconUri = "pack://application:,,,/BelneLia.GalvaLia.Localization;component/Resources/AOT_OPCIcon.png";
        /// <summary>
        /// Filter with three choices shared by every open dialog here. The dialogs do not route by
        /// the chosen extension, so an .iis or any other file goes to the same screen as an .aot,
        /// decided by the admin flag alone.
        /// </summary>
        const string OpenFileFilter = "GalvaLia files (*.aot)|*.aot|Inprocess files (*.iis)|*.iis|All files (*.*)|*.*";
        /// <summary>
        /// Becomes true once the login dialog has closed, whatever result it returned. File drops,
        /// both direct and relayed through the drop event, are ignored until then.
        /// </summary>
        private bool IsAfterLogin = false;
        public IAOTViewModel Document { get; set; }

        /// <summary>
        /// Flat list of menu entries that InitRibbonAndMenus rebuilds on every login. LoadRibbon
        /// turns a clone of it into the application menu and shows nothing while it is still null
        /// before the first login.
        /// </summary>
        MenusContainer DefaultMenuItems { get; set; }

        /// <summary>
        /// Configuration loaded by both constructors. The log screen receives it as its subject
        /// parameter, and the Configuration page edits it as its data.
        /// </summary>
        public static readonly DependencyProperty ConfigDataProperty =
            DependencyProperty.Register("ConfigData", typeof(ConfigurationData), typeof(MainWindow), new PropertyMetadata(null));

        public ConfigurationData ConfigData
        {
            get { return (ConfigurationData)GetValue(ConfigDataProperty); }
            set { SetValue(ConfigDataProperty, value); }
        } 

        /// <summary>
        /// Visibility of the log toggle button, collapsed until a basic document screen loses
        /// document focus or the log pane closes.
        /// </summary>
        public static readonly DependencyProperty IsLogButtonVisibleProperty =
            DependencyProperty.Register("IsLogButtonVisible", typeof(Visibility), typeof(MainWindow), new PropertyMetadata(Visibility.Collapsed));

        public Visibility IsLogButtonVisible
        {
            get { return (Visibility)GetValue(IsLogButtonVisibleProperty); }
            set { SetValue(IsLogButtonVisibleProperty, value); }
        }

        /// <summary>
        /// Plugin set created during InitRibbonAndMenus. Load_Configuration reads its
        /// AvailablePlugins to add each plugin's configuration page, so it depends on a login
        /// having happened.
        /// </summary>
        public static readonly DependencyProperty PluginsProperty =
            DependencyProperty.Register("Plugins", typeof(PluginServices), typeof(MainWindow), new UIPropertyMetadata(null));

        public PluginServices Plugins
        {
            get { return (PluginServices)GetValue(PluginsProperty); }
            set { SetValue(PluginsProperty, value); }
        }

        /// <summary>
        /// Watches the history file in the store folder. It is configured in SetHistoryFileWatch on
        /// load, and its handlers are removed and the field cleared when the window is allowed to
        /// close.
        /// </summary>
        private FileSystemWatcher historyFileWatcher = new FileSystemWatcher();

        /// <summary>
        /// Font family chosen once per process by the static constructor and applied to each window
        /// by the container constructor.
        /// </summary>
        private static string _selectedFont = null;
        public static string SelectedFont
        {
            get
            {
                return _selectedFont;
            }
            private set
            {
                _selectedFont = value;
            }
        }

        /// <summary>
        /// Size that goes with SelectedFont: 12 with Segoe UI, or 11 with the Tahoma fallback.
        /// </summary>
        public static int SelectedFontSize { get; private set; }

        #region ActivateItem

        /// <summary>
        /// Project row selected for activation. Every change to a non-null value runs
        /// ActivateProject, which either focuses the screen that already shows the project or asks
        /// a plugin to open it.
        /// </summary>
        public static readonly DependencyProperty ActivateItemProperty =
            DependencyProperty.Register("ActivateItem", typeof(DataTableClass), typeof(MainWindow), new PropertyMetadata(new PropertyChangedCallback(OnActivateItemChanged)));

        public DataTableClass ActivateItem
        {
            get { return (DataTableClass)GetValue(ActivateItemProperty); }
            set { SetValue(ActivateItemProperty, value); }
        }

        /// <summary>
        /// Forwards the dependency property change to the instance handler of the window that owns
        /// the value.
        /// </summary>
        private static void OnActivateItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MainWindow).OnActivateItemChanged((DataTableClass)e.OldValue, (DataTableClass)e.NewValue);
        }

        protected void OnActivateItemChanged(DataTableClass oldValue, DataTableClass newValue)
        {
            // Clearing the selection is ignored, so setting null never activates or closes
            // anything.
            if (newValue == null)
            {
                return;
            }
            ActivateProject(newValue);
        }

        #endregion

        /// <summary>
        /// The document-like screen last made current. Focus moving into a palette or property pane
        /// does not replace it, so Save, Save As and the contextual ribbon tabs still refer to the
        /// document while a tool pane is active.
        /// </summary>
        internal static readonly DependencyProperty CurrentScreenProperty =
            DependencyProperty.Register("CurrentScreen", typeof(ScreenContentControl), typeof(MainWindow), new FrameworkPropertyMetadata(null));

        public ScreenContentControl CurrentScreen
        {
            get { return (ScreenContentControl)GetValue(CurrentScreenProperty); }
            set { SetValue(CurrentScreenProperty, value); }
        }

        /// <summary>
        /// Whether the palette pane is open. ShowingScreen sets it and ClosingScreen clears it,
        /// both matching on the pane name "AOTPaletteScreen".
        /// </summary>
        public static readonly DependencyProperty IsPaletteShowProperty =
            DependencyProperty.Register("IsPaletteShow", typeof(bool), typeof(MainWindow), new PropertyMetadata(false));

        public bool IsPaletteShow
        {
            get { return (bool)GetValue(IsPaletteShowProperty); }
            set { SetValue(IsPaletteShowProperty, value); }
        }

        /// <summary>
        /// Whether the property pane is open, kept by ShowingScreen and ClosingScreen using the
        /// pane name "AOTPropertyScreen".
        /// </summary>
        public static readonly DependencyProperty IsPropertyShowProperty =
            DependencyProperty.Register("IsPropertyShow", typeof(bool), typeof(MainWindow), new PropertyMetadata(false));

        public bool IsPropertyShow
        {
            get { return (bool)GetValue(IsPropertyShowProperty); }
            set { SetValue(IsPropertyShowProperty, value); }
        }

        #region Resource commands

        /// <summary>
        /// Each command in this region is created on its first read and cached, so every binding
        /// shares one instance and RaiseCanExecuteChanged reaches all of them.
        /// </summary>
        private DelegateCommand<object> _ShowWhatsNewCommand;
        public ICommand ShowWhatsNewCommand
        {
            get
            {
                if (_ShowWhatsNewCommand == null)
                {
                    _ShowWhatsNewCommand = new DelegateCommand<object>(ExecuteShowWhatsNew);
                }
                return _ShowWhatsNewCommand;
            }
        }

        public void ExecuteShowWhatsNew(object arg)
        {
            // Opens the help topic with this fixed ID through the help provider; the command
            // argument is ignored.
            AOTHelpProvider.ExecuteHelpByID("35");
        }

        private DelegateCommand<object> _ShowExamplesCommand;
        public ICommand ShowExamplesCommand
        {
            get
            {
                if (_ShowExamplesCommand == null)
                {
                    _ShowExamplesCommand = new DelegateCommand<object>(ExecuteShowExamples);
                }
                return _ShowExamplesCommand;
            }
        }

        /// <summary>
        /// Lets the user pick a file from the Samples folder under the executable's startup path.
        /// Admins open the chosen file in the edit screen with "NewProject" and all other users
        /// open it in the runtime screen with "OPEN", whatever its extension.
        /// </summary>
        private void ExecuteShowExamples(object arg)
        {
            // CheckFileExists is false, so a typed name that does not exist is passed on without a
            // check here, unlike the Open menu handlers, which test File.Exists.
            var fileDialog = new OpenFileDialog
            {
                CheckFileExists = false,
                Filter = OpenFileFilter,
                InitialDirectory = System.Windows.Forms.Application.StartupPath + "\\Samples"
            };

            if (fileDialog.ShowDialog() == true)
            {
                // The start dialog is closed before the open event is published, and only after
                // the user has confirmed a file; cancelling leaves it open.
                ShellHelper.CloseStartUsingDialog(this.ScreenManager);
                if (ApplicationSessionInformation.IsAdmin)
                {
                    PublishEventAggregator("AOTEditScreen", fileDialog.FileName, "NewProject");
                    return;
                }
                PublishEventAggregator("AOTRuntimeScreen", fileDialog.FileName, "OPEN");
            }
        }

        private ICommand _showLinkedInPageCommand;
        public ICommand ShowLinkedInPageCommand
        {
            get
            {
                if (_showLinkedInPageCommand == null)
                {
                    // The command argument is ignored; the address is always the fixed community
                    // page.
                    _showLinkedInPageCommand = new RelayActionCommand<object>(obj => OpenUriWithDefaultBrowser(AspenUpdateLinkedInPageUrl));
                }
                return _showLinkedInPageCommand;
            }
        }

        /// <summary>
        /// Hands the address to Process.Start, which lets the shell open it in the registered
        /// browser. Any failure is logged at medium priority and reported in a warning box owned by
        /// this window, so the exception never leaves this method.
        /// </summary>
        public void OpenUriWithDefaultBrowser(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception ex)
            {
                SystemEnvironment.Logger.Log(ex.Message, Category.Exception, Priority.Medium);
                MessageBox.Show(this, AOTResource.OpenDefaultBrowserFailed, SystemEnvironment.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private ICommand _showSupportCenterCommand;
        public ICommand ShowSupportCenterCommand
        {
            get
            {
                if (_showSupportCenterCommand == null)
                {
                    // Opens the fixed support center address. Like the other browser commands, it
                    // is always enabled because no CanExecute delegate is given.
                    _showSupportCenterCommand = new DelegateCommand<object>(x => OpenUriWithDefaultBrowser("https://support.vendor.example"));
                }
                return _showSupportCenterCommand;
            }
        }

        private DelegateCommand<object> _ViewUpdateReadmeCommand;
        public ICommand ViewUpdateReadmeCommand
        {
            get
            {
                if (_ViewUpdateReadmeCommand == null)
                {
                    _ViewUpdateReadmeCommand = new DelegateCommand<object>(ExecuteViewUpdateReadme);
                }
                return _ViewUpdateReadmeCommand;
            }
        }

        /// <summary>
        /// Opens the update center address through the same error-handled browser call.
        /// </summary>
        private void ExecuteViewUpdateReadme(object arg)
        {
            OpenUriWithDefaultBrowser(AspenUpdateCenterUrl);
        }

        private ICommand _showLiveChatPageCommand;
        public ICommand ShowLiveChatPageCommand
        {
            get
            {
                if (_showLiveChatPageCommand == null)
                {
                    // Opens the fixed contact page through the same error-handled browser call.
                    _showLiveChatPageCommand = new DelegateCommand<object>(x => OpenUriWithDefaultBrowser("https://support.vendor.example/contact"));
                }
                return _showLiveChatPageCommand;
            }
        }

        private ICommand _showSupportPageCommand;
        public ICommand ShowSupportPageCommand
        {
            get
            {
                if (_showSupportPageCommand == null)
                {
                    // Opens the fixed page for reporting a new issue.
                    _showSupportPageCommand = new DelegateCommand<object>(x => OpenUriWithDefaultBrowser("https://support.vendor.example/newissue"));
                }
                return _showSupportPageCommand;
            }
        }

        private ICommand _ShowHelpCommand;
        public ICommand ShowHelpCommand
        {
            get
            {
                if (_ShowHelpCommand == null)
                {
                    // Opens the help provider's main help, the same action as the F1 hot key.
                    _ShowHelpCommand = new DelegateCommand<object>(x => AOTHelpProvider.ShowHelp());
                }
                return _ShowHelpCommand;
            }
        }

        #endregion

        #region Save / SaveAs

        /// <summary>
        /// Save and Save As both forward a named command ("Save" or "SaveAs") to the view model of
        /// the screen they resolve as the target; the window itself writes nothing.
        /// </summary>
        private DelegateCommand<string> _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new DelegateCommand<string>(ExecuteSaveCommand, CanExecuteSaveCommand);
                }
                return _saveCommand;
            }
        }

        /// <summary>
        /// Picks the screen to save. That is the active screen when it is an AOTBasicScreen with a
        /// view model. When a palette or property screen is active instead (these have no view
        /// model), CurrentScreen is used, which OnActiveScreenChanged keeps pointing at the last
        /// document. Every other case returns without saving.
        /// </summary>
        private void ExecuteSaveCommand(string arg)
        {
            if (ActiveScreen == null)
            {
                return;
            }
            var screen = ActiveScreen as AOTBasicScreen;
            if (screen == null)
            {
                return;
            }
            // Example: a document D is current and the palette pane P has focus. P's ViewModel is
            // null, P is a palette screen, so the target becomes CurrentScreen, which is D, and
            // D's view model saves.
            if (screen.ViewModel == null)
            {
                if (ActiveScreen is AOTPaletteScreen || ActiveScreen is AOTPropertyScreen)
                {
                    screen = CurrentScreen as AOTBasicScreen;
                    if (screen == null || screen.ViewModel == null)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            // Runs the save through the view model by command name. A file name set or changed by
            // the save shows up through the title refresh on the next line.
            screen.ViewModel.RunCommand("Save", null);
            SetApplicationTitle(ActiveScreen);
        }

        /// <summary>
        /// Enables Save for any active palette or property screen before CurrentScreen is checked,
        /// so the command can be enabled while executing it still finds nothing to save. For every
        /// other basic screen, the view model decides through CanRunCommand("Save").
        /// </summary>
        private bool CanExecuteSaveCommand(string arg)
        {
            if (ActiveScreen == null)
            {
                return false;
            }
            var screen = ActiveScreen as AOTBasicScreen;
            if (screen == null)
            {
                return false;
            }
            if (screen is AOTPaletteScreen || screen is AOTPropertyScreen)
            {
                return true;
            }
            if (screen.ViewModel == null)
            {
                return false;
            }
            return screen.ViewModel.CanRunCommand("Save", null);
        }

        private DelegateCommand<string> _saveAsCommand;
        public ICommand SaveAsCommand
        {
            get
            {
                if (_saveAsCommand == null)
                {
                    _saveAsCommand = new DelegateCommand<string>(ExecuteSaveAsCommand, CanExecuteSaveAsCommand);
                }
                return _saveAsCommand;
            }
        }

        /// <summary>
        /// Same target resolution as ExecuteSaveCommand, sending "SaveAs" instead of "Save".
        /// </summary>
        private void ExecuteSaveAsCommand(string arg)
        {
            if (ActiveScreen == null)
            {
                return;
            }
            var screen = ActiveScreen as AOTBasicScreen;
            if (screen == null)
            {
                return;
            }
            if (screen.ViewModel == null)
            {
                if (ActiveScreen is AOTPaletteScreen || ActiveScreen is AOTPropertyScreen)
                {
                    screen = CurrentScreen as AOTBasicScreen;
                    if (screen == null || screen.ViewModel == null)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            // The view model handles any file prompt for Save As; the title is refreshed
            // afterwards so the new name appears.
            screen.ViewModel.RunCommand("SaveAs", null);
            SetApplicationTitle(ActiveScreen);
        }

        /// <summary>
        /// Mirrors CanExecuteSaveCommand with the "SaveAs" command name.
        /// </summary>
        private bool CanExecuteSaveAsCommand(string arg)
        {
            if (ActiveScreen == null)
            {
                return false;
            }
            var screen = ActiveScreen as AOTBasicScreen;
            if (screen == null)
            {
                return false;
            }
            if (screen is AOTPaletteScreen || screen is AOTPropertyScreen)
            {
                return true;
            }
            if (screen.ViewModel == null)
            {
                return false;
            }
            return screen.ViewModel.CanRunCommand("SaveAs", null);
        }

        #endregion

        #region Close / CloseAll

        private DelegateCommand<string> _closeCaseCommand;
        public ICommand CloseCaseCommand
        {
            get
            {
                if (_closeCaseCommand == null)
                {
                    _closeCaseCommand = new DelegateCommand<string>(ExecuteCloseCaseCommand, CanExecuteCloseCaseCommand);
                }
                return _closeCaseCommand;
            }
        }

        /// <summary>
        /// Closes the active screen. For a document screen, the view model's "Close" command runs
        /// and its ViewModel is cleared only when CloseScreen really closed the screen, so a close
        /// the screen refused leaves its document alone. Tool panes and the user roles page close
        /// without any view model call. Afterwards the application menu closes and both close
        /// commands re-query CanExecute.
        /// </summary>
        private void ExecuteCloseCaseCommand(string arg)
        {
            if (ActiveScreen == null)
            {
                return;
            }
            var screen = ActiveScreen as AOTBasicScreen;
            if (screen != null)
            {
                if (screen.ViewModel != null)
                {
                    CloseScreen(screen);
                    // IsClosed is read after CloseScreen returns; the screen can still be open
                    // here.
                    if (screen.IsClosed)
                    {
                        screen.ViewModel.RunCommand("Close", null);
                        // With ViewModel cleared, the screen fails the save and close checks from
                        // now on, even if it stays referenced elsewhere.
                        screen.ViewModel = null;
                    }
                }
                else if (screen is AOTPaletteScreen || screen is AOTPropertyScreen)
                {
                    CloseScreen(screen);
                }
            }
            else if (ActiveScreen is AOTUserRolesScreen)
            {
                CloseScreen(ActiveScreen);
            }

            CloseApplicationMenu2010();

            // Both close commands re-query because closing one screen can change whether anything
            // is left to close.
            if (_closeCaseCommand != null)
            {
                _closeCaseCommand.RaiseCanExecuteChanged();
            }

            if (_closeAllCasesCommand != null)
            {
                _closeAllCasesCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Close is enabled for a basic screen with a view model, for the palette and property
        /// panes even without one, and for the user roles page; everything else, including no
        /// active screen, disables it.
        /// </summary>
        private bool CanExecuteCloseCaseCommand(string arg)
        {
            if (ActiveScreen == null)
            {
                return false;
            }
            var screen = ActiveScreen as AOTBasicScreen;
            if (screen == null)
            {
                // A screen that is not an AOTBasicScreen can be closed only when it is the user
                // roles page.
                return ActiveScreen is AOTUserRolesScreen;
            }
            if (screen is AOTPaletteScreen || screen is AOTPropertyScreen)
            {
                return true;
            }
            return screen.ViewModel != null;
        }

        private DelegateCommand<string> _closeAllCasesCommand;
        public ICommand CloseAllCasesCommand
        {
            get
            {
                if (_closeAllCasesCommand == null)
                {
                    _closeAllCasesCommand = new DelegateCommand<string>(ExecuteCloseAllCasesCommand, CanExecuteCloseAllCasesCommand);
                }
                return _closeAllCasesCommand;
            }
        }

        /// <summary>
        /// Closes the same kinds of screens as ExecuteCloseCaseCommand, but for every open screen:
        /// document screens with a view model, palette and property panes, and the user roles page.
        /// Basic screens without a view model that are not tool panes, and screens of other kinds,
        /// stay open.
        /// </summary>
        private void ExecuteCloseAllCasesCommand(string arg)
        {
            var screens = ScreenManager.SelectScreens(null);

            if (screens != null)
            {
                // Counting down from the last index means that a screen removed at index i does
                // not shift the screens that are still to be visited at lower indexes.
                for (int i = screens.Count() - 1; i >= 0; i--)
                {
                    var screen = screens.ElementAt(i);
                    if (screen != null)
                    {
                        var basicScreen = screen as AOTBasicScreen;
                        if (basicScreen != null)
                        {
                            // As with a single close, the view model is closed and released only
                            // when CloseScreen really closed that screen.
                            if (basicScreen.ViewModel != null)
                            {
                                CloseScreen(basicScreen);
                                if (basicScreen.IsClosed)
                                {
                                    basicScreen.ViewModel.RunCommand("Close", null);
                                    basicScreen.ViewModel = null;
                                }
                            }
                            else if (basicScreen is AOTPaletteScreen || basicScreen is AOTPropertyScreen)
                            {
                                CloseScreen(basicScreen);
                            }
                        }
                        else if (screen is AOTUserRolesScreen)
                        {
                            CloseScreen(screen);
                        }
                    }
                }
            }

            CloseApplicationMenu2010();

            if (_closeCaseCommand != null)
            {
                _closeCaseCommand.RaiseCanExecuteChanged();
            }

            if (_closeAllCasesCommand != null)
            {
                _closeAllCasesCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// First asks the session manager view model, resolved from the container by name, through
        /// the "HasDocument" command, whose answer comes back as the first entry of the parameter's
        /// Results. A missing answer, or one that is not a bool, counts as false. In that case any
        /// open basic or user roles screen other than the home screen still enables Close All.
        /// </summary>
        private bool CanExecuteCloseAllCasesCommand(string arg)
        {
            bool hasDocument = false;
            // The session manager is looked up on every CanExecute query; the result is not
            // cached.
            var viewModel = this.ScreenManager.Container.Resolve<IAOTViewModel>("AOTSessionManager");
            if (viewModel != null)
            {
                var cp = new CommandComplexParameter();
                viewModel.RunCommand("HasDocument", cp);
                if (cp.Results != null && cp.Results.Count > 0)
                {
                    // A boxed bool converts to a bool?; any other object becomes null and leaves
                    // hasDocument false.
                    var result = cp.Results[0] as bool?;
                    if (result.HasValue)
                    {
                        hasDocument = result.Value;
                    }
                }
            }

            // Example: the session manager reports no document, but the user roles page is open,
            // so the fallback loop finds it and the command is enabled.
            if (!hasDocument)
            {
                foreach (var screen in ScreenManager.SelectScreens(null))
                {
                    if (!(screen is AOTHomeScreen))
                    {
                        if (screen is AOTBasicScreen || screen is AOTUserRolesScreen)
                        {
                            hasDocument = true;
                            break;
                        }
                    }
                }
            }
            return hasDocument;
        }

        #endregion

        /// <summary>
        /// The log toggle passes its checked state as the argument. true shows the log pane; false,
        /// null or a value that is not a bool closes it.
        /// </summary>
        private ICommand _showLogWindowCommand;
        public ICommand ShowLogWindowCommand
        {
            get
            {
                if (_showLogWindowCommand == null)
                {
                    _showLogWindowCommand = new RelayActionCommand<object>(obj =>
                    {
                        // A missing or non-bool argument is treated as unchecked, so the log pane
                        // closes.
                        var isShow = obj as bool?;
                        if (!isShow.HasValue)
                        {
                            ShowLogScreen(false);
                            return;
                        }
                        ShowLogScreen(isShow.Value);
                    });
                }
                return _showLogWindowCommand;
            }
        }

        /// <summary>
        /// Only loads the components and the configuration. Unlike the container constructor, it
        /// assigns no container or event aggregator and hooks no events, hot keys or Loaded
        /// handler.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            ConfigData = ConfigurationData.Deserialize();
        }

        /// <summary>
        /// Runs once before the first window is created. It picks the UI font for the whole
        /// process, Segoe UI at size 12 when that family is installed and Tahoma at 11 otherwise,
        /// and binds the standard Help command for every MainWindow to the help provider's
        /// handlers.
        /// </summary>
        static MainWindow()
        {
            var installedFontCollection = new InstalledFontCollection();
            
            // The installed font families are looked up through System.Drawing, and the family
            // name must match exactly, "Segoe UI".
            var segoeFont = installedFontCollection.Families.FirstOrDefault(family => family.Name == "Segoe UI");
            if(segoeFont != null)
            {
                SelectedFont = "Segoe UI";
                SelectedFontSize = 12;
            }
            else
            {
                SelectedFont = "Tahoma";
                SelectedFontSize = 11;
            }



            // Contextual Help
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(ApplicationCommands.Help, AOTHelpProvider.HelpExecuted, AOTHelpProvider.CanExecuteHelp));
        }

        /// <summary>
        /// Stores the container and event aggregator first, because the subscriptions below and
        /// every later handler read them. Subscribes to login, close-screens, screen-closing,
        /// status-text, file-drop and show-screen events, registers the hot keys, and hooks the
        /// closing, drop and key-down handlers. Everything visible, including the login, waits for
        /// the Loaded event.
        /// </summary>
        public MainWindow(Microsoft.Practices.Unity.IUnityContainer container, IEventAggregator eventAggregator)
        {
            InitializeComponent();

            Container = container;
            EventAggregator = eventAggregator;

            // The navigator bar starts hidden; the start dialog later receives it as a parameter.
            NavigatorBar.Visibility = System.Windows.Visibility.Collapsed;

            Loaded += MainWindow_Loaded;
            // The static constructor has already run at this point, so SelectedFont and
            // SelectedFontSize are set.
            this.FontFamily = new System.Windows.Media.FontFamily(SelectedFont);
            this.FontSize = SelectedFontSize;

            // The login event drives InitRibbonAndMenus, so the application menu is empty until
            // this event arrives.
            EventAggregator.GetEvent<AOTLoginEvent>().Subscribe(OnLoginChanged);
            EventAggregator.GetEvent<AOTCloseScreensEvent>().Subscribe(CloseScreens);
            EventAggregator.GetEvent<AOTScreenClosingEvent>().Subscribe(ClosingScreen);
            EventAggregator.GetEvent<AOTUpdateStatusTextEvent>().Subscribe(UpdateStatusText);

            EventAggregator.GetEvent<AOTFileDropEvent>().Subscribe(OnFileDrop);

            EventAggregator.GetEvent<ShowScreenEvent>().Subscribe(ShowingScreen);
            // Hot keys are added after the subscriptions; Ctrl+N is handled separately in
            // MainWindow_PreviewKeyDown.
            AddHotKeys();
            this.Closing += MainWindow_Closing;
            this.PreviewDrop += MainWindow_PreviewDrop;
            this.PreviewKeyDown += MainWindow_PreviewKeyDown;


            this.ConfigData = ConfigurationData.Deserialize();
        }

        

        /// <summary>
        /// Ctrl+N with no other modifier runs the same path as double-clicking the New menu;
        /// Ctrl+Shift+N does not match. The event is not marked handled, so it keeps routing.
        /// </summary>
        private void MainWindow_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == Key.N && (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Control))
            {
                NewMenu_PreviewMouseDoubleClick(sender, null);
            }
        }

        /// <summary>
        /// Builds the product information for the start dialog, sets the no-document title, shows
        /// the home screen, starts watching the history file and hides the View tab. The rest is
        /// queued on the dispatcher, so the login dialog opens only after this handler has
        /// returned.
        /// </summary>
        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The same product information object is passed later to the start dialog; the recent
            // menu builds a separate one.
            var productCommunication = SetProductCommunication();

            Title = FormatAppliactionTitle(AOTResource.NoDocument);

            ShowHomeScreen();
            SetHistoryFileWatch();

            // The View tab stays hidden until a document screen becomes active;
            // OnActiveDocumentScreenChanged shows it.
            ShowViewRibbonTab(false);

            // The log pane is requested before the modal login dialog opens, so it exists whether
            // or not login succeeds.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowLogScreen();

                LoginWnd login = new LoginWnd();
                login.Owner = this;
                login.ShowInTaskbar = false;
                login.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                login.ShowActivated = true;
                // BuildUp injects container dependencies into the login part, an instance that the
                // container did not create itself.
                this.Container.BuildUp<Login>(login.PART_Login);
                // Only a successful login asks for the home screen again. ReuseExisting Any allows
                // the tab opened by ShowHomeScreen to be reused.
                if (login.ShowDialog() == true)
                {
                    ShowScreenOptions showOptions = new ShowScreenOptions();
                    showOptions.CreateNewTab = true;
                    showOptions.ReuseExisting = ShowScreenReuseOptions.Any;
                    showOptions.PaneName = "HomeScreen";
                    showOptions.InitialLocation = ScreenLocation.Document;
                    ShowScreen(AOTHomeScreen.FactoryKey, new ScreenSubject(), showOptions);
                }

                // Set even when the dialog returned false or null; the startup file and start
                // dialog logic below also runs in every case.
                IsAfterLogin = true;
                // A file given on the command line is routed by StartUpMode and by a
                // case-insensitive ".xml" test, so "Plan.XML" counts as a sequencer file.
                if (!string.IsNullOrEmpty(ApplicationSessionInformation.StartUpWithFilePath))
                {
                    // Mode 0 applies the rules of an interactive open: .xml goes to the sequencer
                    // for admins and is refused for everyone else, and any other file opens in the
                    // editor for admins and in the runtime for everyone else.
                    if (ApplicationSessionInformation.StartUpMode == 0)
                    {
                        if (ApplicationSessionInformation.StartUpWithFilePath.ToLower().EndsWith(".xml"))
                        {
                            if (ApplicationSessionInformation.IsAdmin)
                            {
                                PublishEventAggregator("AOTSequencerScreen",
                                    ApplicationSessionInformation.StartUpWithFilePath,
                                    "OPENRECENT");
                            }
                            else
                            {
                                MessageBox.Show(AOTResource.MESSAGE_NOT_PERMISSION, AOTResource.PROGRAM_NAME, MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                        else
                        {
                            if (ApplicationSessionInformation.IsAdmin)
                            {
                                PublishEventAggregator("AOTEditScreen",
                                    ApplicationSessionInformation.StartUpWithFilePath,
                                    "NewProject");
                            }
                            else
                            {
                                PublishEventAggregator("AOTRuntimeScreen",
                                    ApplicationSessionInformation.StartUpWithFilePath,
                                    "OPEN");
                            }
                        }
                    }
                    else if (ApplicationSessionInformation.StartUpMode == AOTStartUpMode.Editor)
                    {
                        // Editor mode requires an admin. Then .xml opens the sequencer and
                        // anything else opens the editor; a non-admin only gets the permission
                        // warning.
                        if (ApplicationSessionInformation.IsAdmin)
                        {
                            if (ApplicationSessionInformation.StartUpWithFilePath.ToLower().EndsWith(".xml"))
                            {
                                PublishEventAggregator("AOTSequencerScreen",
                                    ApplicationSessionInformation.StartUpWithFilePath,
                                    "OPENRECENT");

                            }
                            else
                            {
                                PublishEventAggregator("AOTEditScreen",
                                    ApplicationSessionInformation.StartUpWithFilePath,
                                    "NewProject");
                            }
                        }
                        else
                        {
                            MessageBox.Show(AOTResource.MESSAGE_NOT_PERMISSION, AOTResource.PROGRAM_NAME, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                    else if (ApplicationSessionInformation.StartUpMode == AOTStartUpMode.Runtime)
                    {
                        // Runtime mode opens every non-.xml file in the runtime for all users and
                        // rejects .xml files with the not-supported message.
                        if (ApplicationSessionInformation.StartUpWithFilePath.ToLower().EndsWith(".xml"))
                        {
                            MessageBox.Show(AOTResource.MESSAGE_STARTUP_FILE_NOT_SUPPORT, AOTResource.PROGRAM_NAME, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        else
                        {
                            PublishEventAggregator("AOTRuntimeScreen",
                                ApplicationSessionInformation.StartUpWithFilePath,
                                "OPEN");

                        }
                    }
                }
                else
                {

                    // With no startup file, the start dialog is shown, filled with the recent
                    // files, and given three callbacks: browse for another file, open a recent
                    // item, and start a new file.
                    var startUsingDialog = ShellHelper.ShowStartUsingDialog(Container, this.ScreenManager, this.NavigatorBar, productCommunication);
                    SetRecentModels(startUsingDialog);
                    // Browsing uses the projects folder and the same split as the Samples command:
                    // admins get the edit screen, everyone else the runtime screen.
                    startUsingDialog.OpenOtherFileAction = () =>
                    {
                        var fileDialog = new OpenFileDialog
                        {
                            CheckFileExists = false,
                            Filter = OpenFileFilter,
                            InitialDirectory = ApplicationSessionInformation.ProjectsPath
                        };

                        if (fileDialog.ShowDialog() == true)
                        {
                            ShellHelper.CloseStartUsingDialog(this.ScreenManager);
                            if (ApplicationSessionInformation.IsAdmin)
                            {
                                PublishEventAggregator("AOTEditScreen", fileDialog.FileName, "NewProject");
                            }
                            else
                            {
                                PublishEventAggregator("AOTRuntimeScreen", fileDialog.FileName, "OPEN");
                            }
                        }
                    };
                    // A recent item's image decides which screen opens it; see
                    // OpenFileWithDifferentTypes.
                    startUsingDialog.DefaultOpenAction = (RecentItem SelectedRecentItem) =>
                    {
                        ShellHelper.CloseStartUsingDialog(this.ScreenManager);
                        OpenFile(SelectedRecentItem.FilePath, SelectedRecentItem.FileImage);
                    };
                    // A null path and image make OpenFile start a new document: an editor project
                    // for admins, the OPC server screen for everyone else.
                    startUsingDialog.NewFileAction = () =>
                    {
                        ShellHelper.CloseStartUsingDialog(this.ScreenManager);
                        OpenFile(null, null);
                    };
                }

                // Keyboard focus returns to the window after the dialogs, so its key handlers and
                // gestures receive input.
                System.Windows.Input.Keyboard.Focus(this);
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Gives every dirty document a chance to be saved; Cancel in any prompt cancels the window
        /// close. When closing goes ahead, the help viewer is disposed and the history watcher's
        /// handlers are removed. An exception anywhere here is swallowed, and the window then
        /// closes unless Cancel was already set.
        /// </summary>
        void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Returns false only when the user pressed Cancel on a save prompt.
                if (!CloseAllScreenBeforeMainWindowClosing())
                {
                    e.Cancel = true;
                }
                else
                {
                    // The static help helper is disposed and cleared so that nothing keeps it
                    // after this window closes.
                    if (AOTHelpProvider.Html5Helper != null)
                    {
                        AOTHelpProvider.Html5Helper.HtmlHelpDispose();
                        AOTHelpProvider.Html5Helper = null;
                    }
                    // The null check lets this cleanup run at most once, even if an earlier close
                    // attempt was cancelled and the user closes again.
                    if (historyFileWatcher != null)
                    {
                        historyFileWatcher.Deleted -= new FileSystemEventHandler(Watcher_Deleted);
                        historyFileWatcher.Changed -= new FileSystemEventHandler(Watcher_Changed);
                        historyFileWatcher = null;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Visits screens from last to first and touches only document screens whose view model is
        /// dirty. Yes saves and then closes, No just closes, and Cancel returns false at once,
        /// leaving the screens not yet visited unprompted. Example: dirty screens A, B and C are
        /// visited as C, B, A; pressing Cancel on B leaves C already closed and A untouched. Clean
        /// screens are not closed here. Every other path returns true, including when there are no
        /// screens.
        /// </summary>
        bool CloseAllScreenBeforeMainWindowClosing()
        {
            var screens = ScreenManager.SelectScreens(null);

            if (screens != null)
            {
                // Counting down keeps the indexes still to be visited valid while screens close.
                for (int i = screens.Count() - 1; i >= 0; i--)
                {
                    var screen = screens.ElementAt(i);
                    if (screen != null)
                    {
                        var basicScreen = screen as AOTBasicScreen;
                        if (basicScreen != null && basicScreen.ViewModel != null)
                        {
                            // Clean documents are skipped entirely; the window's own close handles
                            // them.
                            if (basicScreen.ViewModel.IsDirty)
                            {
                                MessageBoxResult result = MessageBox.Show(string.Format(AOTResource.MESSAGE_SAVE_CASE, basicScreen.ViewModel.Name),
                                    AOTResource.PROGRAM_NAME, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

                                if (result == MessageBoxResult.Cancel)
                                {
                                    return false;
                                }

                                if (result == MessageBoxResult.Yes)
                                {
                                    basicScreen.ViewModel.RunCommand("Save", null);
                                }

                                // The dirty flag is cleared after either answer, whether or not a
                                // save ran, before the screen is asked to close.
                                basicScreen.ViewModel.IsDirty = false;

                                // As elsewhere, the view model is closed and released only when
                                // the screen really closed.
                                CloseScreen(basicScreen);
                                if (basicScreen.IsClosed)
                                {
                                    basicScreen.ViewModel.RunCommand("Close", null);
                                    basicScreen.ViewModel = null;
                                }
                            }
                        }
                    }
                }
            }

            // Closes the menu and lets the close commands re-query, because documents may have
            // gone away even though the window might still stay open.
            CloseApplicationMenu2010();

            if (_closeCaseCommand != null)
            {
                _closeCaseCommand.RaiseCanExecuteChanged();
            }

            if (_closeAllCasesCommand != null)
            {
                _closeAllCasesCommand.RaiseCanExecuteChanged();
            }

            // Reached after every prompt was answered Yes or No, or when no screen needed one.
            return true;
        }

        /// <summary>
        /// Shows or collapses the ribbon tab whose header equals the string "View"; when no tab
        /// matches, nothing changes.
        /// </summary>
        void ShowViewRibbonTab(bool isShow)
        {
            // Equals compares the header object with the literal, so only a header that is that
            // exact string matches.
            var viewTabItem = PART_Ribbon.Tabs.FirstOrDefault(t => Equals(t.Header, "View"));
            if (viewTabItem != null)
            {
                if (!isShow)
                {
                    viewTabItem.Visibility = System.Windows.Visibility.Collapsed;

                }
                else
                {
                    viewTabItem.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Handles the screen-closing event by pane name. Closing "LogWnd" makes the log button
        /// visible and unchecked, and closing the palette or property pane clears its flag. Other
        /// pane names are ignored.
        /// </summary>
        public void ClosingScreen(AOTScreenClosingEventArgs args)
        {
            if (string.Equals(args.PaneName, "LogWnd"))
            {
                IsLogButtonVisible = System.Windows.Visibility.Visible;
                LogButton.IsChecked = false;
            }
            if (string.Equals(args.PaneName, "AOTPaletteScreen"))
            {
                IsPaletteShow = false;
            }
            if (string.Equals(args.PaneName, "AOTPropertyScreen"))
            {
                IsPropertyShow = false;
            }
        }

        /// <summary>
        /// Runs for every ShowScreenEvent, including the ones this window publishes. The flags are
        /// set when a show is requested for those pane names.
        /// </summary>
        public void ShowingScreen(ShowScreenEventArgs args)
        {
            if (string.Equals(args.PaneName, "AOTPaletteScreen"))
            {
                IsPaletteShow = true;
            }
            if (string.Equals(args.PaneName, "AOTPropertyScreen"))
            {
                IsPropertyShow = true;
            }
        }

        /// <summary>
        /// Queues the text at ApplicationIdle priority, so callers on any thread are marshalled to
        /// the UI thread, and several quick updates apply in order, the last one winning.
        /// </summary>
        public void UpdateStatusText(AOTUpdateStatusTextEventArgs args)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.RefreshStatusText(args.Text);
            }), DispatcherPriority.ApplicationIdle);
        }
        /// <summary>
        /// Binds three routed commands to key gestures: F1 opens help, Ctrl+S saves when allowed,
        /// and Ctrl+O opens the file dialog. Any error while adding them is ignored, which can
        /// leave fewer hot keys.
        /// </summary>
        private void AddHotKeys()
        {
            try
            {
                //--> Help
                RoutedCommand myRoutedCommand = new RoutedCommand();
                // Each gesture gets its own RoutedCommand instance, so only the CommandBinding on
                // this window reacts to it.
                myRoutedCommand.InputGestures.Add(new KeyGesture(Keys.F1, ModifierKeys.None));
                CommandBindings.Add(new CommandBinding(myRoutedCommand, Ayuda));
                //<-- Help
                RoutedCommand myRoutedCommandSave = new RoutedCommand();
                myRoutedCommandSave.InputGestures.Add(new KeyGesture(Keys.S, ModifierKeys.Control));
                CommandBindings.Add(new CommandBinding(myRoutedCommandSave, CtrlS));
                RoutedCommand myRoutedCommandopen = new RoutedCommand();
                myRoutedCommandopen.InputGestures.Add(new KeyGesture(Keys.O, ModifierKeys.Control));
                CommandBindings.Add(new CommandBinding(myRoutedCommandopen, CtrlO));
            }
            catch
            { }
        }

        private void Ayuda(object sender, ExecutedRoutedEventArgs e)
        {
            Help();
        }

        private void Help()
        {
            AOTHelpProvider.ShowHelp();
        }

        /// <summary>
        /// The routed binding fires whatever SaveCommand's state is, so CanExecute is checked first
        /// to keep Ctrl+S from saving when the Save menu entry would be disabled.
        /// </summary>
        private void CtrlS(object sender, ExecutedRoutedEventArgs e)
        {
            if (SaveCommand.CanExecute(null))
            {
                SaveCommand.Execute(null);
            }
        }

        /// <summary>
        /// Reuses the Open menu handler; the null event argument is unused there.
        /// </summary>
        private void CtrlO(object sender, ExecutedRoutedEventArgs e)
        {
            OpenMenu_PreviewMouseDoubleClick(sender, null);
        }

        public override ShowScreenEventArgs SelectContentForNewScreenTab(ScreenContentControl activeScreen)
        {
            return base.SelectContentForNewScreenTab(activeScreen);
        }

        /// <summary>
        /// Closes each pane named in the event, in the order the event lists them.
        /// </summary>
        void CloseScreens(AOTCloseScreensEventArgs args)
        {
            foreach (var screen in args.PaneNames)
            {
                CloseNamedPane(screen);
            }
        }

        /// <summary>
        /// After the base handling, Save re-queries its state. When no open screen reports that it
        /// can host the palette and property panes, those panes are closed, the close commands
        /// re-query, and the new screen becomes CurrentScreen with a fresh title and ribbon.
        /// Otherwise, focus moving into a tool pane keeps CurrentScreen on the previous document
        /// and copies that document's contextual tabs, and focus moving anywhere else makes the new
        /// screen current.
        /// </summary>
        protected override void OnActiveScreenChanged(ScreenContentControl oldScreen, ScreenContentControl newScreen)
        {
            base.OnActiveScreenChanged(oldScreen, newScreen);
            if (_saveCommand != null)
            {
                _saveCommand.RaiseCanExecuteChanged();
            }
            // The tool panes only make sense next to a screen that can host them, so they close as
            // soon as no such screen is open.
            if (!IsAnyEditOrSeqScreenExist())
            {
                var screens = ScreenManager.SelectScreens(null);

                if (screens != null)
                {
                    // Counting down keeps the remaining indexes valid while tool panes close.
                    for (int i = screens.Count() - 1; i >= 0; i--)
                    {
                        var screen = screens.ElementAt(i);
                        if (screen != null)
                        {
                            if (screen is AOTPaletteScreen || screen is AOTPropertyScreen)
                            {
                                CloseScreen(screen);
                            }
                        }
                    }
                }

                if (_closeCaseCommand != null)
                {
                    _closeCaseCommand.RaiseCanExecuteChanged();
                }

                if (_closeAllCasesCommand != null)
                {
                    _closeAllCasesCommand.RaiseCanExecuteChanged();
                }

                CurrentScreen = newScreen;
                SetApplicationTitle(newScreen);
                LoadRibbon();
            }
            else
            {
                // Moving between the palette and the property pane leaves CurrentScreen unchanged;
                // only a move from another screen sets it. Example: document D to palette P sets
                // CurrentScreen to D, and P to property pane Q keeps D.
                if (newScreen is AOTPaletteScreen || newScreen is AOTPropertyScreen)
                {
                    if (!(oldScreen is AOTPaletteScreen) && !(oldScreen is AOTPropertyScreen))
                    {
                        CurrentScreen = oldScreen;
                    }

                    // The tool pane takes over the contextual ribbon tabs of the basic screen it
                    // came from, so the document's tabs stay visible. Coming from any other screen
                    // leaves the pane with none.
                    newScreen.RequiredContextualTabs.Clear();
                    if (oldScreen != null && oldScreen is AOTBasicScreen && oldScreen.RequiredContextualTabs != null)
                    {
                        foreach (var item in oldScreen.RequiredContextualTabs)
                        {
                            newScreen.RequiredContextualTabs.Add(item);
                        }
                    }
                }
                else
                {
                    // A screen that is not a tool pane always becomes current and sets the title.
                    CurrentScreen = newScreen;
                    SetApplicationTitle(newScreen);
                    // Returning from a tool pane to a screen that needs the same single contextual
                    // tab skips the ribbon rebuild. Example: document D needs tab T, the palette
                    // copied T, and going back to D finds both lists equal to [T], so only
                    // UpdatePalette runs.
                    if ((oldScreen is AOTPaletteScreen && !(newScreen is AOTPaletteScreen))
                        || (oldScreen is AOTPropertyScreen && !(newScreen is AOTPropertyScreen)))
                    {
                        if (oldScreen.RequiredContextualTabs != null && oldScreen.RequiredContextualTabs.Count == 1 &&
                            newScreen.RequiredContextualTabs != null && newScreen.RequiredContextualTabs.Count == 1 &&
                            oldScreen.RequiredContextualTabs[0] == newScreen.RequiredContextualTabs[0])
                        {
                            UpdatePalette(newScreen);
                            return;
                        }
                    }
                    LoadRibbon();
                    UpdatePalette(newScreen);
                }
            }
        }

        /// <summary>
        /// When document focus moves, the old document is sent "UpdateStatusText" with a default
        /// parameter and the new one with Parameter true; the status bar is cleared in between.
        /// Leaving any basic screen shows the log button, and every change makes the View tab
        /// visible.
        /// </summary>
        protected override void OnActiveDocumentScreenChanged(ScreenContentControl oldScreen, ScreenContentControl newScreen)
        {
            base.OnActiveDocumentScreenChanged(oldScreen, newScreen);
            var olds = oldScreen as AOTBasicScreen;
            if (olds != null)
            {
                IsLogButtonVisible = System.Windows.Visibility.Visible;
            }
            // Only a basic screen with a view model can be told that it lost the status bar.
            if (olds != null && olds.ViewModel != null)
            {
                CommandGeneralParameter parOld = new CommandGeneralParameter();
                olds.ViewModel.RunCommand("UpdateStatusText", parOld);
            }
            // The clearing is queued like any status update, so it applies after earlier queued
            // texts.
            UpdateStatusText(new AOTUpdateStatusTextEventArgs() { Text = string.Empty });

            var news = newScreen as AOTBasicScreen;
            // Parameter true tells the newly active document's view model that it now owns the
            // status bar.
            if (news != null && news.ViewModel != null)
            {
                CommandGeneralParameter parNew = new CommandGeneralParameter();
                parNew.Parameter = true;
                news.ViewModel.RunCommand("UpdateStatusText", parNew);
            }
            ShowViewRibbonTab(true);
        }

        /// <summary>
        /// For a basic screen the title comes from its view model. For any other screen, the title
        /// is reset to the no-document text only when every open screen is a home, log or user
        /// roles screen; otherwise the title is left as it was. A null screen always resets it.
        /// </summary>
        private void SetApplicationTitle(ScreenContentControl activeScreen)
        {
            if (activeScreen != null)
            {
                AOTBasicScreen screen = activeScreen as AOTBasicScreen;
                if (screen != null)
                {
                    Title = GetApplicationTitleFromVM(screen);
                    return;
                }
                else
                {
                    // Example: the user roles page gains focus while an editor is open. The editor
                    // counts as a document screen, so the editor's title stays.
                    bool hasDocumentScreen = false;
                    foreach (var item in ScreenManager.SelectScreens(null))
                    {
                        if (!(item is AOTHomeScreen) && !(item is AOTLogScreen) && !(item is AOTUserRolesScreen))
                        {
                            hasDocumentScreen = true;
                            break;
                        }
                    }

                    if (!hasDocumentScreen)
                    {
                        Title = FormatAppliactionTitle(AOTResource.NoDocument);
                        return;
                    }
                }
            }
            else
            {
                {
                    // With no active screen at all, the title always shows the no-document text.
                    Title = FormatAppliactionTitle(AOTResource.NoDocument);
                }
            }
        }

        /// <summary>
        /// Prefers the view model's file name with extension, then its Name, then the no-document
        /// text. Example: an unsaved case with no file name but the name "Case1" gives a title that
        /// starts with "Case1". A screen without a view model gets the no-document text.
        /// </summary>
        private string GetApplicationTitleFromVM(AOTBasicScreen screen)
        {
            if (screen.ViewModel != null)
            {
                string title = screen.ViewModel.FileNameWithExtension;
                if (!string.IsNullOrEmpty(title))
                {
                    return FormatAppliactionTitle(title);
                }
                title = screen.ViewModel.Name;
                if (!string.IsNullOrEmpty(title))
                {
                    return FormatAppliactionTitle(title);
                }
            }
            return FormatAppliactionTitle(AOTResource.NoDocument);
        }

        /// <summary>
        /// Every login event rebuilds the menus, so the permissions and licensed modules of the
        /// user who just logged in decide the entries.
        /// </summary>
        void OnLoginChanged(AOTLoginEventArgs obj)
        {
            InitRibbonAndMenus();
        }

        /// <summary>
        /// Builds the product description passed to the start dialog and to the recent list. The
        /// product name and versions are fixed strings.
        /// </summary>
        private ProductCommunication SetProductCommunication()
        {
            var pc = new ProductCommunication();
            pc.ProductName = "GalvaLia";
            pc.ProductDisplayVersion = "V11";
            pc.ProductInternalVersion = "1";            
            // UICulture becomes the name of the current thread's UI culture, for example "en-US".
            var sysCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            if (sysCulture != null)
            {
                pc.UICulture = sysCulture.Name;
            }
            
            return pc;
        }

        /// <summary>
        /// Converts the options into a ShowScreenEvent and publishes it; ShowingScreen on this
        /// window receives it as well.
        /// </summary>
        void ShowScreen(string key, ScreenSubject subject, ShowScreenOptions options)
        {
            ShowScreenEventArgs args = new ShowScreenEventArgs();
            args.ScreenFactoryKey = key;
            args.ScreenSubject = subject;
            args.ApplyShowScreenOptions(options);
            EventAggregator.GetEvent<ShowScreenEvent>().Publish(args);
        }

        /// <summary>
        /// With true, asks for the log screen as an auto-hide pane at the bottom, 600 by 260, with
        /// ConfigData as its parameter. With false, closes the pane and makes the log button
        /// visible so the pane can be shown again.
        /// </summary>
        void ShowLogScreen(bool isshow = true)
        {
            if (isshow)
            {
                // The pane name "LogWnd" must match the name that ClosingScreen and CloseNamedPane
                // use.
                ShowScreenEventArgs args = new ShowScreenEventArgs()
                {
                    ScreenFactoryKey = AOTLogScreen.FactoryKey,
                    ScreenSubject = new AOTPlugInScreenSubject()
                    {
                        Parameter = this.ConfigData
                    },
                    PaneName = "LogWnd",
                    CreateNewTab = true,
                    InitialLocation = ScreenLocation.AutoHideBottom,
                    InitialSize = new Size(600, 260)

                };

                EventAggregator.GetEvent<ShowScreenEvent>().Publish(args);
            }
            else
            {
                // Closing by pane name is a no-op when the log pane is not open.
                CloseNamedPane("LogWnd");
                IsLogButtonVisible = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Requests the home screen as a document tab under the pane name "HomeScreen", the same
        /// name the post-login show uses.
        /// </summary>
        void ShowHomeScreen()
        {
            var args = new ShowScreenEventArgs
            {
                ScreenFactoryKey = AOTHomeScreen.FactoryKey,
                ScreenSubject = new ScreenSubject(),
                PaneName = "HomeScreen",
                CreateNewTab = true,
                InitialLocation = ScreenLocation.Document
            };
            EventAggregator.GetEvent<ShowScreenEvent>().Publish(args);
        }
        /// <summary>
        /// Init  PART_Ribbon 's menu
        /// </summary>
        void InitRibbonAndMenus()
        {
            // Rebuilds DefaultMenuItems from scratch on every call, so menus from a previous user
            // do not remain.
            IS.Helper.Logs.CurrentLog.AddNew("Initializing menus...", LogType.Information);
            // Fixed entries use resource IDs for their texts. LoadRibbon translates GroupID as the
            // header for top-level items and HeaderID for sub-items.
            DefaultMenuItems = new MenusContainer();

            #region consructor default menu

            #region new
            // Top-level GroupOrder values: New 10, Open 20, Close 40, Save 50, Save As and Recent
            // both 60, Activate 65, separator 70, About 80, security 150, Options 200 and Exit
            // int.MaxValue, a value that no other int can exceed.
            DefaultMenuItems.Add(new MenuContainer()
            {
                GroupID = "MENU_NEW",
                Image = CommonImages.Instance.New_16,
                GroupOrder = 10,
                ToolTipID = "MENU_NEW_DESCRIPTION"
            });
            #endregion

            #region open
            DefaultMenuItems.Add(new MenuContainer()
            {
                GroupID = "MENU_OPEN",
                Image = CommonImages.Instance.Open_16,
                GroupOrder = 20,
                ToolTipID = "MENU_OPEN_DESCRIPTION"
            });
            #endregion

            #region close
            DefaultMenuItems.Add(new MenuContainer()
            {
                GroupID = "MENU_CLOSE",
                Image = CommonImages.Instance.Close_32,
                GroupOrder = 40,
                ToolTipID = "MENU_CLOSE_CLOSECASE_DESCRIPTION"
            });
            #endregion

            #region save

            DefaultMenuItems.Add(new MenuContainer()
            {
                GroupID = "MENU_FILE_EDITOR_BASIC_SAVE",
                Image = CommonImages.Instance.Save_32,
                GroupOrder = 50,
                Command = SaveCommand,
                ToolTipID = "MENU_SAVE_DESCRIPTION"
            });
            #endregion

            #region save as

            DefaultMenuItems.Add(new MenuContainer()
            {
                GroupID = "MENU_FILE_EDITOR_BASIC_SAVE_AS",
                Image = CommonImages.Instance.SaveAs_32,
                GroupOrder = 60,
                Command = SaveAsCommand,
                ToolTipID = "MENU_SAVE_AS_DESCRIPTION"
            });
            #endregion

            #region recent
            // LoadRibbon recognizes this entry by its GroupID and fills it with the recent-file
            // list; RefreshRecentMenu later finds it by the item name that LoadRibbon assigns.
            DefaultMenuItems.Add(new MenuContainer()
            {
                GroupID = "MENU_RECENT",
                Image = new BitmapImage(new Uri("pack://application:,,,/BelneLia.GalvaLia.Localization;component/Resources/AOT_Open_Recent.ico")),
                GroupOrder = 60,
                ToolTipID = "MENU_RECENT_DESCRIPTION"
            });
            #endregion

            #region activate
            // LoadRibbon fills this entry with the view models that the session manager returns
            // for "GetActivateViewModels".
            DefaultMenuItems.Add(new MenuContainer()
            {
                GroupID = "MENU_ACTIVATE",
                Image = CommonImages.Instance.Open_16,
                GroupOrder = 65,
                ToolTipID = "MENU_ACTIVATE_DESCRIPTION"
            });
            #endregion

            #region separate
            // An entry of type Separate becomes a separator line; its empty GroupID is never
            // translated.
            DefaultMenuItems.Add(new MenuContainer()
            {
                GroupID = "",
                GroupOrder = 70,
                Type = MenuContainerType.Separate
            });
            #endregion

            #region about
            // About uses a Click handler because it has no command; LoadRibbon attaches Click only
            // when Command is null.
            DefaultMenuItems.Add(new MenuContainer()
            {
                Click = PART_Ribbon_Help_About_Click,
                GroupID = "MENU_HELP_ABOUT",
                GroupOrder = 80,
                HeaderID = "MENU_HELP_ABOUT",
                Order = 100,
                Image =  new BitmapImage(new Uri("pack://application:,,,/BelneLia.GalvaLia.Localization;component/Resources/AspenLeafOfficeButton_32.ico")),
                ToolTipID = "MENU_HELP_ABOUT_DESCRIPTION",
                Plugin = null
            });

            #endregion

            #region property pages

            // The security group and its user roles entry exist only for admins.
            if (ApplicationSessionInformation.IsAdmin)
            {
                DefaultMenuItems.Add(new MenuContainer()
                {
                    GroupID = "MENU_FILE_PROPERTY_PAGES_SECURITY_NAME",
                    Image = new BitmapImage(new Uri("pack://application:,,,/BelneLia.GalvaLia.Localization;component/Resources/AOT_Security.png")),
                    GroupOrder = 150,
                    ToolTipID = "MENU_FILE_PROPERTY_PAGES_SECURITY_NAME"
                });
            }

            #endregion

            #region configuration
            DefaultMenuItems.Add(new MenuContainer()
            {
                GroupID = "MENU_OPTIONS",
                GroupOrder = 200,
                Image = CommonImages.Instance.Options_16,
                ToolTipID = "MENU_OPTIONS"
            });
            #endregion

            #region exit
            // Exit closes the window, which still goes through MainWindow_Closing and its save
            // prompts.
            DefaultMenuItems.Add(new MenuContainer()
            {
                Click = PART_Ribbon_Exit_Click,
                GroupID = "MENU_EXIT",
                Image = CommonImages.Instance.Exit_16,
                GroupOrder = int.MaxValue,
                ToolTipID = "MENU_EXIT_DESCRIPTION"
            });
            #endregion

            #region configuration - configuration folder
            // Sub-entries carry a GroupID that matches their parent's and a SubGroupID; LoadRibbon
            // renders top-level items that have children as submenus.
            DefaultMenuItems.Add(new MenuContainer()
            {
                Click = PART_Ribbon_ConfigFolder_Click,
                GroupID = "MENU_OPTIONS",
                GroupOrder = 0,
                SubGroupID = "MENU_OPTIONS",
                SubGroupOrder = 5,
                HeaderID = "MENU_FILE_CONFIGFOLDER",
                Order = 5,
                Image = CommonImages.Instance.Close_32,
                ToolTipID = "MENU_FILE_CONFIGFOLDER_DESCRIPTION",
                Plugin = null
            });
            #endregion

            #region configuration - configuration
            DefaultMenuItems.Add(new MenuContainer()
            {
                Click = PART_Ribbon_Config_Click,
                GroupID = "MENU_OPTIONS",
                GroupOrder = 0,
                SubGroupID = "MENU_OPTIONS",
                SubGroupOrder = 5,
                HeaderID = "MENU_FILE_CONFIGURATION",
                Order = 10,
                Image = new BitmapImage(new Uri("pack://application:,,,/BelneLia.GalvaLia.Localization;component/Resources/AOT_Menu_config.png")),
                ToolTipID = "MENU_FILE_CONFIGURATION_DESCRIPTION",
                Plugin = null
            });
            #endregion

            #region close - CloseCase
            // Close and Close All use commands, so their enabled state follows
            // CanExecuteCloseCaseCommand and CanExecuteCloseAllCasesCommand.
            DefaultMenuItems.Add(new MenuContainer()
            {
                Command = CloseCaseCommand,
                GroupID = "MENU_CLOSE",
                GroupOrder = 0,
                SubGroupID = "MENU_CLOSE",
                SubGroupOrder = 5,
                HeaderID = "MENU_CLOSE_CLOSECASE",
                Order = 5,
                Image = CommonImages.Instance.Close_32,
                ToolTipID = "MENU_CLOSE_CLOSECASE_DESCRIPTION",
                Plugin = null
            });
            #endregion

            #region close - CloseAllCases
            DefaultMenuItems.Add(new MenuContainer()
            {
                Command = CloseAllCasesCommand,
                GroupID = "MENU_CLOSE",
                GroupOrder = 0,
                SubGroupID = "MENU_CLOSE",
                SubGroupOrder = 5,
                HeaderID = "MENU_CLOSE_CLOSEALLCASES",
                Order = 10,
                Image = CommonImages.Instance.Close_32,
                ToolTipID = "MENU_CLOSE_CLOSEALLCASES_DESCRIPTION",
                Plugin = null
            });
            #endregion

            #region property pages user account

            if (ApplicationSessionInformation.IsAdmin)
            {
                DefaultMenuItems.Add(new MenuContainer()
                {
                    Click = PART_Ribbon_UserRoles_Click,
                    GroupID = "MENU_FILE_PROPERTY_PAGES_SECURITY_NAME",
                    GroupOrder = 0,
                    SubGroupID = "MENU_FILE_PROPERTY_PAGES",
                    SubGroupOrder = 5,
                    HeaderID = "MENU_FILE_PROPERTY_PAGES_USER_ROLES_NAME",
                    Order = 5,
                    Image = new BitmapImage(new Uri("pack://application:,,,/BelneLia.GalvaLia.Localization;component/Resources/AOT_UserRoles.png")),
                    ToolTipID = "MENU_FILE_PROPERTY_PAGES_USER_ROLES_DESCRIPTION",
                    Plugin = null
                });
            }

            #endregion

            #endregion

            // Plugins are discovered after BuildUp has injected their dependencies. Menus from a
            // plugin are added only for admins or when the user's licensed modules contain that
            // plugin's ID, and a plugin whose MenuItems or GetMenus is null contributes nothing.
            IS.Helper.Logs.CurrentLog.AddNew("Loading plugins...", LogType.Information);
            //加载插件并加到所有的菜单上
            Plugins = new PluginServices();
            // BuildUp fills the container dependencies of a PluginServices object created with
            // new, before FindPlugins runs.
            this.Container.BuildUp<PluginServices>(Plugins);
            //Plugins.AvailablePlugins是有效的插件
            Plugins.FindPlugins();

            //添加插件的菜单项
            foreach (var item in Plugins.AvailablePlugins)
            {
                //判断用户权限
                if (ApplicationSessionInformation.IsAdmin || ApplicationSessionInformation.CurrentUser_LicensedModules.Contains(item.Instance.ID))
                {
                    // GetMenus is called twice, once for the null check and once for the loop.
                    if(item.Instance.MenuItems != null)
                    {
                        if (item.Instance.MenuItems.GetMenus() != null)
                        {
                            foreach (var menu in item.Instance.MenuItems.GetMenus())
                                DefaultMenuItems.Add(menu);
                        }
                    }
                }
            }
            // The ribbon is rendered only after plugin menus have joined the fixed entries.
            LoadRibbon();

            Memory.DoCleanUp();
        }
        /// <summary>
        /// 把当前的菜菜项转换为界面显示，生成界面
        /// </summary>
        void LoadRibbon()
        {
            // Turns DefaultMenuItems into ApplicationMenu2010 items. Entries without children
            // become plain items bound to a command or a click handler; entries with children
            // become items whose content is a grid of sub-items. Any exception is logged at low
            // priority and leaves the menu as far as it was built.
            try
            {
                // The menu is cleared before the null check, so before login it is simply empty.
                PART_Ribbon.ApplicationMenu2010.Items.Clear();

                if (DefaultMenuItems == null)
                {
                    return;
                    
                }

                #region file

                // The hierarchy is built from a clone of DefaultMenuItems rather than from the
                // stored list itself.
                var hierarchyMenus = DefaultMenuItems.Clone().GetHierarchyMenus();
                Infragistics.Windows.Ribbon.ApplicationMenu2010 fileMenuParent = PART_Ribbon.ApplicationMenu2010;
                fileMenuParent.Items.Clear();

                var ordinal = 0;
                foreach (var item in hierarchyMenus)
                {
                    if (item.Type == MenuContainerType.Separate)
                    {
                        fileMenuParent.Items.Add(new ApplicationMenu2010Separator());
                    }
                    else
                    {
                        // An entry with no children is a single clickable item; recent and
                        // activate entries also get panel content.
                        if (item.Children.Count == 0)
                        {
                            var item1 = new ApplicationMenu2010Item()
                            {
                                ToolTip = LanguageDictionary.Translate(item.ToolTipID),
                                Header = LanguageDictionary.Translate(item.GroupID),
                                Image = item.Image,
                                Tag = item.Plugin
                            };

                            // A command takes precedence; a Click handler is attached only when
                            // there is no command.
                            if (item.Command != null)
                            {
                                item1.Command = item.Command;
                            }
                            else if (item.Click != null)
                            {
                                item1.Click += item.Click;
                            }

                            // The recent entry is named so that RefreshRecentMenu can find it
                            // later, and it gets a new recent list whose selection opens files
                            // through OpenFile.
                            if (string.Equals(item.GroupID, "MENU_RECENT"))
                            {
                                if (item1.Content == null)
                                {
                                    item1.Name = "MENU_RECENT";

                                    var launcher = new MarketplaceLauncher(Container);
                                    ProductCommunication productCommunication = SetProductCommunication();
                                    var recentList = ShellHelper.GetRecentListUI(Container, this.ScreenManager.ScreenFactoryCatalog, launcher, productCommunication);
                                    item1.Content = recentList;
                                    recentList.DefaultOpenAction = (RecentItem SelectedRecentItem) =>
                                    {
                                        ShellHelper.CloseStartUsingDialog(this.ScreenManager);
                                        OpenFile(SelectedRecentItem.FilePath, SelectedRecentItem.FileImage);
                                    };
                                    SetRecentModels(recentList);
                                }
                            }
                            else if (string.Equals(item.GroupID, "MENU_ACTIVATE"))
                            {
                                if(item1.Content == null)
                                {
                                    // The session manager answers "GetActivateViewModels" in
                                    // Results[0]. If that answer is missing or of another type,
                                    // the menu shows an empty list.
                                    var viewModel = this.ScreenManager.Container.Resolve<BelneLia.GalvaLia.Infrastructure.IAOTViewModel>("AOTSessionManager");
                                    ThreadSafeList<IAOTViewModel> viewModels = new ThreadSafeList<IAOTViewModel>();
                                    if(viewModel != null)
                                    {
                                        var cp = new CommandComplexParameter();

                                        viewModel.RunCommand("GetActivateViewModels", cp);
                                        // Example: Results holds a ThreadSafeList with two view
                                        // models, so the activate panel lists those two.
                                        if(cp.Results != null && cp.Results.Count > 0)
                                        {
                                            var vms = cp.Results[0] as IS.Helper.ThreadSafeList<BelneLia.GalvaLia.Infrastructure.IAOTViewModel>;
                                            if(vms != null)
                                            {
                                                viewModels = vms;
                                                
                                            }
                                        }

                                    }
                                    item1.Content = new ActivateMenuContent(viewModels);
                                }
                            }

                            fileMenuParent.Items.Add(item1);
}
else
{
    // A group with children gets a header item whose content is the grid built by
    // CreateApplicationMenuItem.
    var item2 = new ApplicationMenu2010Item
    {
        Header = LanguageDictionary.Translate(item.GroupID),
        Image = item.Image,
        ToolTip = LanguageDictionary.Translate(item.ToolTipID)
    };

    // Only the New, Open and Close groups act on a double-click of the group header itself; other
    // groups just open their content.
    if (string.Equals(item.GroupID, "MENU_NEW"))
    {
        item2.PreviewMouseDoubleClick += NewMenu_PreviewMouseDoubleClick;

    }
    else if (string.Equals(item.GroupID, "MENU_OPEN"))
    {
        item2.PreviewMouseDoubleClick += OpenMenu_PreviewMouseDoubleClick;
    }
    else if (string.Equals(item.GroupID, "MENU_CLOSE"))
    {
        item2.PreviewMouseDoubleClick += CloseMenu_PreviewMouseDoubleClick;
    }
    // The entry's Children list is passed in; CreateApplicationMenuItem renders the children of
    // each entry in that list.
    var menuparent = CreateApplicationMenuItem(item.Children);
    item2.Content = menuparent;
    fileMenuParent.Items.Add(item2);
}

ordinal++;
}
}
                PART_Ribbon.ApplicationMenu2010 = fileMenuParent;
                #endregion
            }
            catch (Exception ex)
            {
                SystemEnvironment.Logger.Log(ex.Message, Category.Exception, Priority.Low);
            }
        }
        
        private bool IsAnyEditOrSeqScreenExist()
        {
            foreach (var screen in ScreenManager.SelectScreens(null))
            {
                if (!(screen is AOTHomeScreen || screen is AOTLogScreen || screen is AOTUserRolesScreen || screen is AOTPaletteScreen || screen is AOTPropertyScreen))
                {
                    var basicScreen = screen as AOTBasicScreen;


                    if(basicScreen != null && basicScreen.Content != null)
                    {
                        var cp = new BelneLia.GalvaLia.Infrastructure.CommandGeneralParameter();
                        (basicScreen.Content as IAOTCommonControl).RunCommand("CanPaletteAndPropertyDisplay", cp);
                        if (cp.Result != null)
                        {
                            bool result = false;
                            if (bool.TryParse(cp.Result.ToString(), out result) && result)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tells the open palette and property screens which document screen is active now.
        /// </summary>
        private void UpdatePalette(ScreenContentControl documentScreen)
        {
            // Every open palette and property screen receives "UpdatePalette" with the document
            // screen as its parameter. Contents that are not IAOTCommonControl are skipped by the
            // null-conditional call.
            foreach (var screen in ScreenManager.SelectScreens(s => s is AOTPaletteScreen || s is AOTPropertyScreen))
            {
                (screen.Content as IAOTCommonControl)?.RunCommand("UpdatePalette", new CommandGeneralParameter { Parameter = documentScreen });
            }
        }
        
        /// <summary>
        /// Double-clicking the Close group header closes the active screen when the Close command
        /// would be enabled.
        /// </summary>
        private void CloseMenu_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if(CanExecuteCloseCaseCommand(null))
            {
                ExecuteCloseCaseCommand(null);
            }
        }

        /// <summary>
        /// Closes the menu and the start dialog, then asks for a file in the projects folder. A
        /// name that does not exist on disk is dropped without a message. Admins open the file in
        /// the editor and other users in the runtime, whatever its extension. Exceptions are
        /// written through Injection.WriteLine.
        /// </summary>
        private void OpenMenu_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CloseApplicationMenu2010();
                ShellHelper.CloseStartUsingDialog(this.ScreenManager);

                // Both branches show the same dialog; they differ only in which screens may open
                // the chosen file.
                if (ApplicationSessionInformation.IsAdmin)
                {
                    OpenFileDialog fileDialog = new OpenFileDialog
                    {
                        CheckFileExists = false,
                        Filter = OpenFileFilter,
                        InitialDirectory = ApplicationSessionInformation.ProjectsPath
                    };

                    if (fileDialog.ShowDialog() == true)
                    {
                        // The dialog does not check for existence, so the check here is what
                        // rejects typed names that are not on disk.
                        if (!File.Exists(fileDialog.FileName))
                        {
                            return;
                        }

                        if (ApplicationSessionInformation.IsAdmin)
                        {
                            PublishEventAggregator("AOTEditScreen", fileDialog.FileName, "NewProject");
                        }
                        else
                        {
                            PublishEventAggregator("AOTRuntimeScreen", fileDialog.FileName, "OPEN");
                        }
                    }

                }
                else
                {
                    OpenFileDialog fileDialog = new OpenFileDialog
                    {
                        CheckFileExists = false,
                        Filter = OpenFileFilter,
                        InitialDirectory = ApplicationSessionInformation.ProjectsPath
                    };

                    if (fileDialog.ShowDialog() == true)
                    {
                        if (!File.Exists(fileDialog.FileName))
                        {
                            return;
                        }

                        PublishEventAggregator("AOTRuntimeScreen", fileDialog.FileName, "OPEN");
                    }
                }

            }
            catch(Exception ex)
            {
                Injection.WriteLine(ex);
            }
        }

        /// <summary>
        /// Starts a new document: admins get a new editor project with an empty path, and other
        /// users open the OPC server screen. Any exception is only written out.
        /// </summary>
        private void NewMenu_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CloseApplicationMenu2010();
                ShellHelper.CloseStartUsingDialog(this.ScreenManager);
                
                if (ApplicationSessionInformation.IsAdmin)
                {
                    // An empty parameter means no file; the editor creates a new project.
                    PublishEventAggregator("AOTEditScreen", "", "NewProject");

                }
                else
                {
                    PublishEventAggregator("AOTOpcServerScreen", "", "OPEN");
                }
            }
            catch(Exception ex)
            {
                Injection.WriteLine(ex);
            }
        }
        /// <summary>
        /// Same flow as the Open menu handler: the menu and start dialog close, the chosen file
        /// must exist, and the admin flag picks editor or runtime.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CloseApplicationMenu2010();
                ShellHelper.CloseStartUsingDialog(this.ScreenManager);

                OpenFileDialog fileDialog = new OpenFileDialog
                {
                    CheckFileExists = false,
                    Filter = OpenFileFilter,
                    InitialDirectory = ApplicationSessionInformation.ProjectsPath
                };

                if (fileDialog.ShowDialog() == true)
                {
                    if (!File.Exists(fileDialog.FileName))
                    {
                        return;
                    }

                    if (ApplicationSessionInformation.IsAdmin)
                    {
                        PublishEventAggregator("AOTEditScreen", fileDialog.FileName, "NewProject");
                    }
                    else
                    {
                        PublishEventAggregator("AOTRuntimeScreen", fileDialog.FileName, "OPEN");
                    }
                }
            }
            catch(Exception ex)
            {
                Injection.WriteLine(ex);
            }
        }

        /// <summary>
        /// Lays out sub-items in a one-column grid with one auto-height row per child of each entry
        /// in the list, numbered across all entries: two entries with 2 and 3 children give rows 0
        /// to 4. The entries of the list are not shown themselves, only their children.
        /// </summary>
        Grid CreateApplicationMenuItem(List<MenuContainer> list)
        {
            Grid parent = new Grid();
            parent.Margin = new Thickness(20, 20, 0, 0);
            ColumnDefinition cd = new ColumnDefinition();
            cd.Width = GridLength.Auto;
            parent.ColumnDefinitions.Add(cd);
            // A null list still returns the empty single-column grid, so the caller always gets
            // content.
            if (list == null)
            {
                return parent;
            }
            var i = 0;
            foreach (var item in list)
            {
                // The row counter i runs across all entries and is not reset per entry.
                foreach (var subitem in item.Children)
                {
                    RowDefinition rd = new RowDefinition();
                    rd.Height = GridLength.Auto;
                    parent.RowDefinitions.Add(rd);

                    var item1 = new ApplicationMenu2010Item()
                    {
                        Header = LanguageDictionary.Translate(subitem.HeaderID),
                        ToolTip = LanguageDictionary.Translate(subitem.ToolTipID),
                        Image = subitem.Image,
                        Tag = subitem.Plugin
                    };

                    // Every sub-item first closes the start dialog on click; the item's own
                    // command or Click handler then runs as well.
                    item1.Click += PART_Ribbon_Button_Click;

                    if (subitem.Command != null)
                    {
                        item1.Command = subitem.Command;
                    }
                    else if (subitem.Click != null)
                    {
                        item1.Click += subitem.Click;
                    }

                    parent.Children.Add(item1);
                    Grid.SetRow(item1, i);
                    i++;
                }
            }
            return parent;
        }

        /// <summary>
        /// Builds one RecentItem per history entry, with the file name, full path and last write
        /// time read through FileInfo, plus an icon chosen by history type. The icon later decides
        /// which screen opens the file. A null list is ignored.
        /// </summary>
        public void SetRecentModels(IRecentList objRecentList)
        {
            if (objRecentList == null)
            {
                return;
            }
            var recentItems = new List<RecentItem>();
            foreach (var x in ApplicationSessionInformation.History.GetFiles())
            {
                var fileObject = new FileInfo(x.FilePath);
                RecentItem item = new BelneLia.Exchange.Launcher.RecentItem();
                item.FileName = fileObject.Name;
                // Each history type maps to its icon; an unlisted type falls back to the editor
                // icon, so such files open in the editor.
                switch (x.Type)
                {
                    case IS.Helper.HistoryObj.HistoryType.Seq:
                        item.FileImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(SequencerIconUri));
                        break;
                    case IS.Helper.HistoryObj.HistoryType.Edit:
                        item.FileImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(EditorIconUri));
                        break;
                    case IS.Helper.HistoryObj.HistoryType.Runtime:
                        item.FileImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(RuntimeIconUri));
                        break;
                    case IS.Helper.HistoryObj.HistoryType.Communication:
                        item.FileImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(CommunicationIconUri));
                        break;
                    case IS.Helper.HistoryObj.HistoryType.OPCServer:
                        item.FileImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(OPCServerIconUri));
                        break;
                    default:
                        item.FileImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(EditorIconUri));
                        break;
                }
                item.FilePath = fileObject.FullName;
                item.FileModifiedTime = fileObject.LastWriteTime;
                recentItems.Add(item);
            }
            objRecentList.SetRecentList(recentItems);
        }

        /// <summary>
        /// Watches only HistoryFiles.set directly in the store folder for name changes,
        /// directory-name changes and writes. Only Changed and Deleted are handled, so a rename
        /// alone causes no refresh.
        /// </summary>
        private void SetHistoryFileWatch()
        {
            historyFileWatcher.Path = ApplicationSessionInformation.StorePath;
            historyFileWatcher.IncludeSubdirectories = false;
            historyFileWatcher.Filter = "HistoryFiles.set";
            // LastWrite makes each save of the history file raise Changed, which can fire more
            // than once per save.
            historyFileWatcher.NotifyFilter = System.IO.NotifyFilters.FileName | System.IO.NotifyFilters.DirectoryName | System.IO.NotifyFilters.LastWrite;
            historyFileWatcher.Deleted += new FileSystemEventHandler(Watcher_Deleted);
            historyFileWatcher.Changed += new FileSystemEventHandler(Watcher_Changed);
            historyFileWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Finds the menu item named MENU_RECENT. Before reloading the history from disk, it
        /// captures, for each open document screen whose view model has a Project, the history
        /// entries matching that project's OriginalZipPath and history type; after the reload it
        /// adds them again with AddFile. It then replaces the item's content with a new recent list
        /// and returns.
        /// </summary>
        private void RefreshRecentMenu()
        {
            foreach (var item in PART_Ribbon.ApplicationMenu2010.Items)
            {
                var item1 = item as ApplicationMenu2010Item;
                if (string.Equals(item1.Name, "MENU_RECENT"))
                {
                    // Entries for documents that are open now are captured first, because the
                    // Deserialize call below replaces the in-memory history with the file's
                    // contents.
                    var itemCapture = new List<IS.Helper.HistoryObj>();
                    var screens = ScreenManager.SelectScreens(null);
                    foreach (var screen in screens)
                    {
                        if (!(screen is AOTHomeScreen || screen is AOTLogScreen || screen is AOTUserRolesScreen))
                        {
                            BelneLia.GalvaLia.Infrastructure.AOTBasicScreen basicScreen =
                                screen as BelneLia.GalvaLia.Infrastructure.AOTBasicScreen;
                            if (basicScreen != null && basicScreen.ViewModel != null)
                            {
                                IS.Core.Project vmProject = basicScreen.ViewModel.GetDataObject("Project") as IS.Core.Project;
                                if (vmProject != null)
                                {
                                    IS.Helper.HistoryObj.HistoryType type;
                                    // The view model's "HistoryType" object is turned into text
                                    // and parsed by name, so it must be spelled like a HistoryType
                                    // member.
                                    var strType = basicScreen.ViewModel.GetDataObject("HistoryType").ToString();
                                    if (!string.IsNullOrEmpty(strType))
                                    {
                                        type = (IS.Helper.HistoryObj.HistoryType)Enum.Parse(typeof(IS.Helper.HistoryObj.HistoryType), strType);
                                        var items = ApplicationSessionInformation.History.GetFiles().Where(history => history.FilePath.Equals(vmProject.OriginalZipPath, StringComparison.InvariantCultureIgnoreCase)
                                         && history.Type == type);
                                        if (items != null)
                                        {
                                            itemCapture.AddRange(items);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Reloads the history from the same file name that the watcher filters on.
                    ApplicationSessionInformation.History.Deserialize(Path.Combine(ApplicationSessionInformation.StorePath, "HistoryFiles.set"));
                    if (itemCapture.Count > 0)
                    {
                        foreach (var historyItem in itemCapture)
                        {
                            // Re-adds the captured entries, so open documents take part in the
                            // rebuilt list.
                            ApplicationSessionInformation.History.AddFile(historyItem);
                        }
                    }

                    // A new recent list control replaces the old content instead of updating it,
                    // using the same setup as LoadRibbon.
                    var launcher = new MarketplaceLauncher(Container);
                    ProductCommunication productCommunication = SetProductCommunication();
                    var recentList = ShellHelper.GetRecentListUI(Container, this.ScreenManager.ScreenFactoryCatalog, launcher, productCommunication);
                    item1.Content = recentList;
                    recentList.DefaultOpenAction = (RecentItem SelectedRecentItem) =>
                    {
                        ShellHelper.CloseStartUsingDialog(this.ScreenManager);
                        OpenFile(SelectedRecentItem.FilePath, SelectedRecentItem.FileImage);
                    };
                    SetRecentModels(recentList);
                    return;
                }
            }

        }

        /// <summary>
        /// FileSystemWatcher raises its events on a thread-pool thread, so the refresh is
        /// marshalled to the dispatcher. Once the history reports that the application is exiting,
        /// the handlers are detached instead.
        /// </summary>
        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Removing a newly constructed delegate works because delegates with the same target
            // and method compare equal.
            if (ApplicationSessionInformation.History.IsAppExit)
            {
                historyFileWatcher.Deleted -= new FileSystemEventHandler(Watcher_Deleted);
                historyFileWatcher.Changed -= new FileSystemEventHandler(Watcher_Changed);
            }
            else
            {
                // The menu rebuild touches UI elements, so it has to run on the UI thread.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    RefreshRecentMenu();
                }));
            }
        }

        /// <summary>
        /// A deleted history file also triggers a refresh; unlike Changed, there is no exit check
        /// here.
        /// </summary>
        private void Watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                RefreshRecentMenu();
            }));
        }

        private void ApplicationMenu_Loaded(object sender, RoutedEventArgs e)
        {
            LoadRecentCaseOnApplicationMenu();
        }

        /// <summary>
        /// Fills the RecentItems of the ribbon's ApplicationMenu with one button per history path.
        /// With an empty history, the existing recent items are left in place rather than cleared.
        /// </summary>
        private void LoadRecentCaseOnApplicationMenu()
        {
            var caseItems = new List<string>();

            foreach (var item in ApplicationSessionInformation.History.GetFiles())
            {
                caseItems.Add(item.FilePath);
            }

            var menu = PART_Ribbon.ApplicationMenu;
            // Empty paths are skipped and the remaining ones keep their history order.
            if (caseItems.Count > 0)
            {
                if (menu.RecentItems != null)
                {
                    menu.RecentItems.Clear();
                }

                foreach (var itemFullPath in caseItems)
                {
                    if (!string.IsNullOrEmpty(itemFullPath))
                    {
                        // Underscores are doubled because a single underscore in a caption marks
                        // an access key; "my_case.aot" then shows as typed. The full path goes
                        // into the tooltip, which RecentCase_Clicked reads back.
                        var historyMenuItem = new ButtonTool()
                        {
                            Caption = System.IO.Path.GetFileName(itemFullPath).Replace("_", "__"),
                            ToolTip = itemFullPath
                        };

                        historyMenuItem.Click += RecentCase_Clicked;
                        menu.RecentItems.Add(historyMenuItem);
                    }
                }
            }

        }

        /// <summary>
        /// Finds the history entry whose path matches the clicked button's tooltip exactly and
        /// opens the file with the icon that belongs to its type.
        /// </summary>
        private void RecentCase_Clicked(object sender, RoutedEventArgs e)
        {
            string fullPath = (sender as ButtonTool).ToolTip as string;
            var history = ApplicationSessionInformation.History.GetFiles().FirstOrDefault(x => string.Equals(x.FilePath, fullPath));
            // the icons in the order of HistoryObj.HistoryType
            string[] iconUris = { SequencerIconUri, EditorIconUri, RuntimeIconUri, CommunicationIconUri, OPCServerIconUri };
            // An entry that is no longer in the history opens with a null image, and
            // OpenFileWithDifferentTypes then starts a new document instead.
            OpenFile(fullPath, history != null ? new BitmapImage(new Uri(iconUris[(int)history.Type])) : null);
        }

        /// <summary>
        /// A non-empty path that is not on disk shows an error and returns false. An empty or null
        /// path passes straight through and leads to a new document. Otherwise the image's original
        /// URI string selects the screen.
        /// </summary>
        private bool OpenFile(string pathName, BitmapImage img = null)
        {
            if (!string.IsNullOrEmpty(pathName))
            {
                if (!System.IO.File.Exists(pathName))
                {
                    MessageBox.Show(string.Format("Invalid File Path: {0}", pathName));
                    return false;
                }
            }

            // The URI is passed as the original string, because routing compares it with the icon
            // constants by text.
            OpenFileWithDifferentTypes(pathName, img != null ? img.UriSource.OriginalString : string.Empty);

            return true;
        }

        /// <summary>
        /// Routes by icon URI, compared case-insensitively: sequencer (admins only), runtime,
        /// editor, communication and OPC server. Example: a recent item with the runtime icon opens
        /// in the runtime screen with "OPEN" even for an admin. A URI matching none of the five
        /// opens nothing.
        /// </summary>
        private void OpenFileWithDifferentTypes(string pathName, string imgUri)
        {
            // A missing path or a missing image both fall back to a new document: the editor for
            // admins, the OPC server screen for everyone else.
            if (string.IsNullOrEmpty(pathName) || string.IsNullOrEmpty(imgUri))
            {
                if (ApplicationSessionInformation.IsAdmin)
                {
                    PublishEventAggregator("AOTEditScreen", "", "NewProject");
                }
                else
                {
                    PublishEventAggregator("AOTOpcServerScreen", "", "OPEN");
                }
            }
            else
            {
                // Sequencer files are refused for non-admins with the permission warning; the
                // other four kinds open for every user.
                if (imgUri.Equals(SequencerIconUri, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (ApplicationSessionInformation.IsAdmin)
                    {
                        PublishEventAggregator("AOTSequencerScreen", pathName, "OPENRECENT");
                    }
                    else
                    {
                        MessageBox.Show(AOTResource.MESSAGE_NOT_PERMISSION, AOTResource.PROGRAM_NAME, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else if (imgUri.Equals(RuntimeIconUri, StringComparison.InvariantCultureIgnoreCase))
                {
                    PublishEventAggregator("AOTRuntimeScreen", pathName, "OPEN");
                }
                else if (imgUri.Equals(EditorIconUri, StringComparison.InvariantCultureIgnoreCase))
                {
                    PublishEventAggregator("AOTEditScreen", pathName, "NewProject");
                }
                else if (imgUri.Equals(CommunicationIconUri, StringComparison.InvariantCultureIgnoreCase))
                {
                    PublishEventAggregator("AOTCommunicationScreen", pathName, "OPEN");
                }
                else if (imgUri.Equals(OPCServerIconUri, StringComparison.InvariantCultureIgnoreCase))
                {
                    PublishEventAggregator("AOTOpcServerScreen", pathName, "OPEN");
                }
            }
        }

        #region New

        private void New_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void New_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion

        /// <summary>
        /// If an open basic screen's view model has a DataId equal to the row's ID, that screen is
        /// activated. Otherwise the row's Mode is compared with localized resource strings to pick
        /// an activate command, which is published with the ID as text. A mode that matches none of
        /// them does nothing. The application menu closes in every case.
        /// </summary>
        private void ActivateProject(DataTableClass dtc)
        {
            try
            {
                // Only screens with a view model can match; closed documents whose view model was
                // cleared are skipped.
                foreach (var screen in ScreenManager.SelectScreens(null))
                {
                    var basicScreen = screen as AOTBasicScreen;
                    if (basicScreen != null && basicScreen.ViewModel != null)
                    {
                        if (basicScreen.ViewModel.DataId.Equals(dtc.ID))
                        {
                            screen.Activate();
                            
                            return;
                        }
                    }
                }

                // The four checks are independent ifs, so when two resource strings were equal the
                // last matching one would win.
                string command = "";
                if(dtc.Mode == AOTResource.MENU_MODULES_COMMUNICATION)
                {
                    command = "ActivateAOTCommunicationScreen";
                }
                if(dtc.Mode == AOTResource.PLUGIN_EDITOR_NAME)
                {
                    command = "ActivateAOTEditScreen";
                }
                if(dtc.Mode == AOTResource.PLUGIN_RUNTIME_NAME)
                {
                    command = "ActivateAOTRuntimeScreen";
                }
                if(dtc.Mode == AOTResource.PLUGIN_SEQUENCER_NAME)
                {
                    command = "ActivateAOTSequencerScreen";
                }

                // An unmatched Mode leaves the command empty, and nothing is published.
                if(string.IsNullOrEmpty(command))
                {
                    return;
                }

                PublishEventAggregator(command, dtc.ID.ToString(), "ActivateProject");
            }
            catch (Exception ex)
            {
                Injection.WriteLine(ex);
            }
            finally
            {
                // In the finally block, so the menu also closes after an early return or an
                // exception.
                CloseApplicationMenu2010();
            }
        }

        /// <summary>
        /// Single exit point for opening plugin screens. screenType names the target screen or
        /// activate command, parameter carries a path, an ID string or an empty string for a new
        /// document, and commandParameter carries the action, such as "OPEN", "OPENRECENT",
        /// "NewProject" or "ActivateProject". Subscribers decide how to handle it.
        /// </summary>
        private void PublishEventAggregator(string screenType, string parameter, string commandParameter)
        {
            EventAggregator.GetEvent<AOTOpenPlugInScreenEvent>().Publish(new AOTOpenPlugInScreenEventArgs
            {
                ScreenType = screenType,
                Parameter = parameter,
                CommandParameter = commandParameter
            });
        }

        /// <summary>
        /// Closes the application menu only when the ribbon and its menu exist and the menu is
        /// open; otherwise it does nothing, so it can be called freely.
        /// </summary>
        void CloseApplicationMenu2010()
        {
            if (PART_Ribbon != null && PART_Ribbon.ApplicationMenu2010 != null && PART_Ribbon.ApplicationMenu2010.IsOpen)
            {
                PART_Ribbon.ApplicationMenu2010.IsOpen = false;
            }
        }

        #region PART_Ribbon

        /// <summary>
        /// Makes the pressed element the focused element of the window's focus scope. A sender that
        /// is not an IInputElement becomes null, which clears the focused element.
        /// </summary>
        private void PART_Ribbon_Button_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), sender as IInputElement);
        }

        private void PART_Ribbon_UserRoles_Click(object sender, RoutedEventArgs e)
        {
            Load_UserRoles_PropertyPage();
        }

        private void PART_Ribbon_Help_About_Click(object sender, RoutedEventArgs e)
        {
            // The About dialog comes from the services object held in the session information.
            ApplicationSessionInformation.AspenServices.ShowAboutDialog();
        }

        private void PART_Ribbon_Help_Doc_Click(object sender, RoutedEventArgs e)
        {
            // A relative file name passed to Process.Start is resolved against the process's
            // current directory.
            Process.Start("GalvaLia.chm");
        }
        
        private void PART_Ribbon_Button_Click(object sender, RoutedEventArgs e)
        {
            ShellHelper.CloseStartUsingDialog(this.ScreenManager);
        }
        private void PART_Ribbon_Config_Click(object sender, RoutedEventArgs e)
        {
            Load_Configuration();
        }

        private void PART_Ribbon_Exit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void PART_Ribbon_Help_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("GalvaLia.chm");
        }

        /// <summary>
        /// Opens the store folder in the shell. Failures are only written out, and the menu closes
        /// either way.
        /// </summary>
        private void PART_Ribbon_ConfigFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(ApplicationSessionInformation.StorePath);
            }
            catch (Exception ex)
            {
                Injection.WriteLine(ex);
            }
            finally
            {
                CloseApplicationMenu2010();
            }
        }

        /// <summary>
        /// Activates the open Configuration pane if there is one. Otherwise it builds the page
        /// list: this application's configuration bound to ConfigData, then the IS.Controls
        /// configuration, then each available plugin's configuration in discovery order, and shows
        /// it as a document tab. The menu closes in every case.
        /// </summary>
        void Load_Configuration()
        {
            try
            {
                var screenManager = ScreenManager;

                if (screenManager != null)
                {
                    // Finding the pane by name makes repeated clicks reuse one tab instead of
                    // opening duplicates.
                    var foundScreen = screenManager.FindScreenByPaneName("Configuration", false);
                    if (foundScreen != null)
                    {
                        foundScreen.Activate();
                        return;
                    }
                }

                // Order in this list is the order in which the pages are handed to the
                // configuration screen.
                List<IConfiguration> items = new List<IConfiguration>();

                var aotConfiguration = new Configuration();
                aotConfiguration.Data = ConfigData;
                aotConfiguration.ConfigurationSavedEvent += Config_ConfigurationSavedEvent;
                items.Add(aotConfiguration);
                items.Add(new IS.Controls.Configuration());

                foreach (var item in Plugins.AvailablePlugins)
                {
                    items.Add(item.Instance.Configuration);
                }

                ShowScreenEventArgs args = new ShowScreenEventArgs
                {
                    ScreenFactoryKey = AOTConfigurationScreen.FactoryKey,
                    ScreenSubject = new AOTPlugInScreenSubject() { Parameter = items },
                    PaneName = "Configuration",
                    CreateNewTab = true,
                    InitialLocation = ScreenLocation.Document
                };

                EventAggregator.GetEvent<ShowScreenEvent>().Publish(args);
            }
            catch (Exception ex)
            {
                Injection.WriteLine(ex);
            }
            finally
            {
                CloseApplicationMenu2010();
            }
        }
        
        /// <summary>
        /// A saved configuration is announced to the whole application through
        /// AOTUpdateConfigurationEvent, which carries no data.
        /// </summary>
        void Config_ConfigurationSavedEvent(object sender, ConfigurationSavedEventArgs e)
        {
            EventAggregator.GetEvent<AOTUpdateConfigurationEvent>().Publish(new AOTUpdateConfigurationEventArgs());
        }

        /// <summary>
        /// Activates an existing "UserRoles" pane or requests a new user roles screen as a document
        /// tab; the menu closes in every case.
        /// </summary>
        void Load_UserRoles_PropertyPage()
        {
            try
            {
                var screenManager = ScreenManager;

                if (screenManager != null)
                {
                    var foundScreen = screenManager.FindScreenByPaneName("UserRoles", false);
                    if (foundScreen != null)
                    {
                        foundScreen.Activate();
                        return;
                    }
                }

                ShowScreenEventArgs args = new ShowScreenEventArgs
                {
                    ScreenFactoryKey = AOTUserRolesScreen.FactoryKey,
                    ScreenSubject = new ScreenSubject(),
                    PaneName = "UserRoles",
                    CreateNewTab = true,
                    InitialLocation = ScreenLocation.Document
                };

                EventAggregator.GetEvent<ShowScreenEvent>().Publish(args);
            }
            catch (Exception ex)
            {
                Injection.WriteLine(ex);
            }
            finally
            {
                CloseApplicationMenu2010();
            }
        }

        #endregion

        /// <summary>
        /// Builds the window title as the document name, the application name with version, and a
        /// fixed suffix, joined by " - ".
        /// </summary>
        public static string FormatAppliactionTitle(string fileName)
        {
            return string.Format("{0} - {1} - aspenONE", fileName, SystemEnvironment.ApplicationNameWithVersion);
        }
        

        /// <summary>
        /// Drops relayed through the file-drop event are ignored before login or when the list is
        /// null.
        /// </summary>
        private void OnFileDrop(AOTFileDropEventArg arg)
        {
            if(arg.DropFiles != null && IsAfterLogin)
                OnFileDropImpl(arg.DropFiles);
        }

        /// <summary>
        /// PreviewDrop tunnels, so this handler sees file drops before any child control does.
        /// GetData with autoconvert true returns the paths as a string array.
        /// </summary>
        private void MainWindow_PreviewDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop) && IsAfterLogin)
            {
                // Data in another shape gives null, and OnFileDropImpl receives that value.
                String[] fileDrop = e.Data.GetData(System.Windows.DataFormats.FileDrop, true) as String[];
                OnFileDropImpl(fileDrop);
            }
        }

        /// <summary>
        /// Opens each dropped path that exists as a file, in drop order; folders and missing paths
        /// are skipped without a message.
        /// </summary>
        private void OnFileDropImpl(string[] droppedFilePaths)
        {
            foreach (var filePath in droppedFilePaths)
            {
                if (File.Exists(filePath))
                {
                    OpenDropFile(filePath);
                }
            }
        }

        /// <summary>
        /// Extensions accepted for dropping, all in lower case, because CheckFileTypeSuppported
        /// lowercases before comparing.
        /// </summary>
        static readonly string[] _SupportedFileTypes = new string[] { ".aot", ".iis", ".xml" };

        /// <summary>
        /// Compares the lower-cased extension, so ".AOT" passes. A file without an extension yields
        /// an empty string and fails. Each rejected file shows its own message.
        /// </summary>
        private bool CheckFileTypeSuppported(string filePath)
        {
            string extensionName = Path.GetExtension(filePath);
            bool retVal = _SupportedFileTypes.Contains(extensionName.ToLower());
            if (!retVal)
            {
                MessageBox.Show(AOTResource.MESSAGE_FILETYPENOTSUPPORTED, AOTResource.PROGRAM_NAME);
            }
            return retVal;
        }

        /// <summary>
        /// Routes a dropped file by extension: .xml goes to the sequencer for admins only, and .aot
        /// or .iis goes to the editor for admins and to the runtime for everyone else.
        /// </summary>
        private void OpenDropFile(string fileName)
        {
            if (CheckFileTypeSuppported(fileName) == false)
            {
                return;
            }
            ShellHelper.CloseStartUsingDialog(this.ScreenManager);
            var fileExt = Path.GetExtension(fileName);
            // The extension is compared case-insensitively here as well, so "Plan.XML" takes the
            // sequencer path.
            if (fileExt.Equals(".xml", StringComparison.InvariantCultureIgnoreCase))
            {
                if (!ApplicationSessionInformation.IsAdmin)
                {
                    MessageBox.Show(AOTResource.MESSAGE_NOT_PERMISSION, AOTResource.PROGRAM_NAME, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                PublishEventAggregator("AOTSequencerScreen", fileName, "OPENRECENT");
                ShellHelper.CloseStartUsingDialog(this.ScreenManager);
            }
            else if(fileExt.Equals(".aot", StringComparison.InvariantCultureIgnoreCase)
                || (fileExt.Equals(".iis", StringComparison.InvariantCultureIgnoreCase)))
            {
                // For .aot and .iis there is no permission refusal; non-admins always get the
                // runtime screen.
                if (!ApplicationSessionInformation.IsAdmin)
                {
                    PublishEventAggregator("AOTRuntimeScreen", fileName, "OPEN");
                }
                else
                {
                    PublishEventAggregator("AOTEditScreen", fileName, "NewProject");
                }
            }
        }
    }
}
