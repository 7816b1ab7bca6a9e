/*
 * Starts and stops the WPF desktop application. OnStartup reads command-line key=value pairs into
 * ApplicationSessionInformation, initialises the licensing services and the per-session folders,
 * builds the module container through the bootstrapper, registers a default session and shows the
 * main window. A five-minute timer rechecks the license and shuts the application down when the
 * check fails. A dispatcher handler swallows, passes on or logs unhandled UI exceptions. OnExit
 * writes settings, history and the log back to the paths set during startup, then keeps or deletes
 * the session folder.
 */
using BelneLia.Visualisation.CommonShell;
using IS.Helper;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Threading;
using Microsoft.Win32;
using System.Windows.Threading;
using IS.Core;
using IS.Core.Session;
using IS.Helper.Models.Classes;
using BelneLia.Visualisation.CommonShell.Infrastructure;
using BelneLia.GalvaLia.Infrastructure;
using AspenAOTServices;
using BelneLia.HtmlHelp.HelpIntegration;

namespace BelneLia.GalvaLia.Shell
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Created in OnStartup before InitializeOTS runs; the heartbeat timer calls it on every
        /// tick, so it has to exist before the timer is started.
        /// </summary>
        private AspenOneServices _aspenOneServices;
        /// <summary>
        /// Cleared the first time the crash-prompt path runs, so the user sees at most one crash
        /// prompt per run and later exceptions are only logged.
        /// </summary>
        private bool showCrashMessage = true;
        /// <summary>
        /// Created with the application object but started only in InitializeOTS, and only after
        /// Initialise succeeds.
        /// </summary>
        private System.Windows.Forms.Timer heartbeatTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Lowercase extensions with the leading dot, matching what Path.GetExtension returns once
        /// CheckFileTypeSuppported has lowercased it.
        /// </summary>
        static string[] _SupportedFileTypes = { ".aot", ".iis", ".xml" };

        /// <summary>
        /// Container used to build and assemble the different modules of the main application
        /// </summary>
        private IUnityContainer UnityContainer { get; set; }

        #region Overrides

        /// <summary>
        /// On Exit serialize configurations
        /// </summary>
        /// <param name="e"></param>
        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            // Serialize HistroyFile Collection

            base.OnExit(e);

            // History is assigned only in InitializeOTS, so a failed or aborted initialisation
            // skips every save below and the session folder deletion.
            if (ApplicationSessionInformation.History != null)
            {
                // Marks the history as belonging to an exiting application before it is
                // serialized.
                ApplicationSessionInformation.History.IsAppExit = true;

                // Written back to the settings.set path that InitializeOTS computed and read from.
                ApplicationSessionInformation.Settings.Serialize(ApplicationSessionInformation.SettingsPath);

                // Same file name that InitializeOTS deserializes, so the history carries over from
                // one run to the next.
                string historyFile = System.IO.Path.Combine(ApplicationSessionInformation.StorePath, "HistoryFiles.set");
                ApplicationSessionInformation.History.Serialize(historyFile);

                // Serialize Log
                string logFilePath = System.IO.Path.Combine(ApplicationSessionInformation.LogFileFolderPath, "log.txt");
                // The log is saved as log.txt inside the session Logs folder, which the code below
                // may delete together with the rest of the session folder.
                Logs.CurrentLog.Save(logFilePath);
                Logs.CurrentLog.CheckLines(true);

                // The session folder is kept only when configuration does not force deletion, some
                // job was made and the user answers Yes; the dialog defaults to No, and every
                // other outcome falls to the else branch and deletes it.
                if (!ConfigurationData.CurrentConfiguration.AlwaysDeleteSessionData
                  && ApplicationSessionInformation.AnyJobMade
                  && MessageBox.Show(Localization.AOTResource.MESSAGE_KEEP_SESSION_DATA,
                      Localization.AOTResource.PROGRAM_NAME,
                      MessageBoxButton.YesNo,
                      MessageBoxImage.Question,
                      MessageBoxResult.No) == MessageBoxResult.Yes)
                {

                }
                else
                {
                    // Delete session folder
                    try
                    {
                        // Recursive delete of the timestamped session folder, including the log
                        // just saved; a failure such as a locked file is logged at low priority
                        // and does not stop the exit.
                        Directory.Delete(ApplicationSessionInformation.SessionInformationFolderPath, true);
                    }
                    catch (Exception ex)
                    {
                        SystemEnvironment.Logger.Log(ex.Message, Category.Exception, Priority.Low);
                    }
                }
            }
        }

        /// <summary>
        /// Start GalvaLia app here
        /// </summary>
        /// <param name="e">Startup arguments </param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // GetCommandLineArgs returns the executable path as element 0, so more than one
            // element means at least one user argument was given.
            string[] cmdLine = Environment.GetCommandLineArgs();
            if (cmdLine != null && cmdLine.Length > 1)
            {
                // Read before InitializeOTS and the bootstrapper, so startup mode, credentials and
                // the start file are set before the modules load; "mode=reg" ends the process from
                // inside this call.
                ReadCommandLine(cmdLine);
            }
            _aspenOneServices = new AspenOneServices();
            // InitializeOTS requests Shutdown when the services fail to initialise, but the rest
            // of OnStartup still runs, which is why the command-line logging at the end checks
            // Logs.CurrentLog for null.
            InitializeOTS();

            Thread.CurrentThread.CurrentCulture = CultureInfo.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;

            // When a debug text file exists at this fixed path, its first line is taken as a
            // culture name, for example "de-DE", and overrides both thread cultures; an invalid
            // name shows the exception message and leaves the cultures as they were.
            if (File.Exists(@"c:\debug.txt"))
            {
                List<string> lines = File.ReadLines(@"c:\debug.txt").ToList();
                if (lines.Count > 0)
                {
                    string option = lines.First();
                    if (!string.IsNullOrEmpty(option))
                    {
                        try
                        {
                            Thread.CurrentThread.CurrentCulture = new CultureInfo(option);
                            Thread.CurrentThread.CurrentUICulture = new CultureInfo(option);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message,
                                Localization.AOTResource.PROGRAM_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Hand);
                        }
                    }
                }
            }

            // Closing the main window ends the application even if other windows are still open;
            // any exception from setting the mode is ignored.
            try
            {
                ShutdownMode = ShutdownMode.OnMainWindowClose;
            }
            catch (Exception) { }

            // These static shell preferences are set before the bootstrapper runs, so the shell it
            // builds uses wizard navigation and a single main window.
            CommonShellPreferences.NavigationMode = ShellNavigationMode.Wizard;
            CommonShellPreferences.MultipleMainWindowsEnabled = false;

            // Sends exceptions that reach the UI dispatcher unhandled to
            // App_DispatcherUnhandledException for filtering and logging.
            DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);

            //start the bootstrapper
            var bootstrapper = new AOTShellBootstrapper();
            // Run builds the container and loads the modules; the container is read only after
            // this call, and the named view models below are resolved from it.
            bootstrapper.Run();
            //handle unity container
            UnityContainer = bootstrapper.Container;

            // Both view models are resolved by registration name, and the session is added to the
            // manager before it is made the default.
            IAOTViewModel sessionManager = UnityContainer.Resolve<IAOTViewModel>("AOTSessionManager");
            IAOTViewModel session = UnityContainer.Resolve<IAOTViewModel>("AOTSession");
            sessionManager.RunCommand("AddSession", session);
            sessionManager.RunCommand("SetDefaultSession", session);

            //show the main window
            bootstrapper.ShowMainWindow();

            // The wait window is created only after the main window has been shown.
            AOTWaitUI.Ui = new AOTWaitWindow();

            //online help
            InitializeHtml5Help(bootstrapper);

            // Logged last because Logs.CurrentLog is created in InitializeOTS and may be null if
            // that step failed. An argument whose trimmed, lowercased key is "pass" is written as
            // pass=***, so "app.exe user=op1 pass=x" is logged with the password masked.
            if (cmdLine != null && cmdLine.Length > 1 && Logs.CurrentLog != null)
            {
                var loggedArgs = cmdLine.Select(arg => arg.Split('=')[0].Trim().ToLower() == "pass" ? "pass=***" : arg);
                Logs.CurrentLog.AddNew(string.Format("Command line : [{0}].", string.Join(" ", loggedArgs)), LogType.Information);
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Splits each argument on '=' and handles only arguments that give exactly two parts; the
        /// executable path and a value that itself contains '=', such as pass=a=b (three parts),
        /// are skipped without a message. Keys are trimmed and lowercased, values are only trimmed.
        /// Any exception stops the remaining arguments from being read and is shown in a message
        /// box.
        /// </summary>
        private void ReadCommandLine(string[] args)
        {
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string argument = args[i];
                    string[] splitArgument = argument.Split('=');
                    if (splitArgument.Length == 2)
                    {
                        string key = splitArgument[0].Trim().ToLower();
                        string value = splitArgument[1].Trim();
                        switch (key)
                        {
                            // The key is accepted and ignored, so it does not raise the
                            // unknown-argument message.
                            case "start_integrator" : //no longer used
                                break;
                            case "mode":
                                // Compared case-insensitively: "editor" selects Editor, "reg"
                                // registers the file association and ends the process with the
                                // current exit code, and any other value, including an empty one,
                                // selects Runtime.
                                if (string.Compare(value, "editor", true, CultureInfo.InvariantCulture) == 0)
                                {
                                    ApplicationSessionInformation.StartUpMode = AOTStartUpMode.Editor;
                                }
                                else if (string.Compare(value, "reg", true, CultureInfo.InvariantCulture) == 0)
                                {
                                    UpdateReg();
                                    Environment.Exit(Environment.ExitCode);
                                }
                                else
                                {
                                    //make Runtime the default mode
                                    ApplicationSessionInformation.StartUpMode = AOTStartUpMode.Runtime;
                                }
                                break;
                            case "user":
                                ApplicationSessionInformation.CommandLineUsername = value;
                                break;
                            case "pass":
                                ApplicationSessionInformation.CommandLinePassword = value;
                                break;
                            // The start file is recorded only when it exists and has a supported
                            // extension; a missing file shows a message here, an unsupported one
                            // shows CheckFileTypeSuppported's message, and startup goes on in both
                            // cases.
                            case "case":
                                if (File.Exists(value))
                                {
                                    if (CheckFileTypeSuppported(value))
                                    {
                                        ApplicationSessionInformation.StartUpWithFilePath = value;
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(string.Format(Localization.AOTResource.MESSAGE_STARTUP_FILE_NOT_EXIST, value),
                                        Localization.AOTResource.PROGRAM_NAME,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Hand);
                                }
                                break;
                            case "opc_prefix":
                                {
                                    // Stores the raw value in Help.suffix.
                                    Help.suffix = value;
                                    break;
                                }
                            // An unknown key shows the message, but the loop carries on with the
                            // next argument; arguments without exactly one '=' never reach this
                            // switch.
                            default:
                                {
                                    MessageBox.Show(Localization.AOTResource.MESSAGE_STARTUP_COMMAND_LINE_ARGUMENTS_NOT_CORRECT,
                                        Localization.AOTResource.PROGRAM_NAME,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Hand);
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message,
                    Localization.AOTResource.PROGRAM_NAME,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Registers .aot under HKEY_CLASSES_ROOT as file type "aotfile", with a default icon at
        /// index 0 of the running executable and an open command that passes the opened file as
        /// case="%1", which ReadCommandLine then reads as the case argument. Failures, such as
        /// missing rights to write the keys, go to Injection.WriteLine.
        /// </summary>
        private void UpdateReg()
        {
            try
            {
                RegistryKey hkcr = Registry.ClassesRoot;
                RegistryKey key = hkcr.CreateSubKey(".aot");
                key.SetValue("", "aotfile");
                RegistryKey typeKey = hkcr.CreateSubKey("aotfile");
                RegistryKey icon = typeKey.CreateSubKey("DefaultIcon");
                string path = Assembly.GetEntryAssembly().Location;
                // Every backslash in the executable path is doubled before the path is written
                // into both the icon value and the command value.
                path = path.Replace("\\", "\\\\");
                string value = path + " ,0";
                icon.SetValue("", value);
                RegistryKey shell = typeKey.CreateSubKey("shell\\open\\command");
                // For an executable at C:\App\G.exe the command value becomes "C:\\App\\G.exe"
                // case="%1".
                path = "\"" + path + "\"" + " case=\"%1\"";
                shell.SetValue("", path);
                shell.Close();
                icon.Close();
                typeKey.Close();
                key.Close();
                hkcr.Close();
            }
            catch (Exception ex)
            {
                Injection.WriteLine(ex);
            }
        }

        /// <summary>
        /// Lowercases the extension before the lookup, so Plant.AOT matches ".aot"; a path with no
        /// extension gives an empty string, which is not in the list. On a miss it shows an
        /// information message and returns false.
        /// </summary>
        private bool CheckFileTypeSuppported(string filePath)
        {
            string extension = Path.GetExtension(filePath);
            bool result = _SupportedFileTypes.Contains(extension.ToLower());

            if (result == false)
            {
                MessageBox.Show(Localization.AOTResource.MESSAGE_FILETYPENOTSUPPORTED,
                    Localization.AOTResource.PROGRAM_NAME,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }

            return result;
        }

        /// <summary>
        /// Initialises the licensing services, starts the heartbeat and fills
        /// ApplicationSessionInformation with paths, settings, history, the log and the licensed
        /// modules. When Initialise returns false it requests shutdown and sets nothing else. Any
        /// exception is shown in a message box, and the steps after the throwing line are skipped.
        /// </summary>
        private void InitializeOTS()
        {
            try
            {
                bool initResult = _aspenOneServices.Initialise();
                if (initResult == false)
                {
                    Shutdown();
                    return;
                }

                // 5 * 60 * 1000 = 300000 ms, so the license is rechecked every five minutes.
                heartbeatTimer.Interval = 5 * 60 * 1000;
                heartbeatTimer.Tick += heartbeatTimer_Tick;
                heartbeatTimer.Start();

                // Add updates to the main dispatcher.
                Base.Dispatcher = Dispatcher;

                //
                // Instance Level Info
                //
                ApplicationSessionInformation.AspenServices = _aspenOneServices;
                ApplicationSessionInformation.MainAppPath = AppDomain.CurrentDomain.BaseDirectory;
                ApplicationSessionInformation.DisplayVersion = "V12.0";
                // Settings and history are read from StorePath here and written back to the same
                // paths in OnExit.
                ApplicationSessionInformation.SettingsPath = System.IO.Path.Combine(ApplicationSessionInformation.StorePath, "settings.set");
                ApplicationSessionInformation.Settings = Settings.Deserialize(ApplicationSessionInformation.SettingsPath);

                string historyFile = System.IO.Path.Combine(ApplicationSessionInformation.StorePath, "HistoryFiles.set");
                ApplicationSessionInformation.History = new HistoryFiles();
                ApplicationSessionInformation.History.Deserialize(historyFile);

                ApplicationSessionInformation.LicensePath = System.IO.Path.Combine(ApplicationSessionInformation.MainAppPath, "license.dat");
                ApplicationSessionInformation.TemporalProjectsFolderPath = System.IO.Path.Combine("C:\\Temp", "Projects");
                try
                {
                    // Delete the project folder only if no other instance is running
                    if (Process.GetProcessesByName("GalvaLia").Count() == 1)
                    {
                        // The process count includes the current instance, and the recursive
                        // delete removes every project left in this shared folder.
                        Directory.Delete(ApplicationSessionInformation.TemporalProjectsFolderPath, true);
                    }
                }
                catch (Exception)
                {
                    // Ignore this exception. This folder was not created
                }

                // 
                // Session Information
                // 
                ApplicationSessionInformation.SessionInformationFolderPath = System.IO.Path.Combine(ApplicationSessionInformation.SessionPath, DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss"));

                // The session folder is named by start time down to the second in 24-hour form.
                // Its Logs, ActionLogs, HistoricalData and two snapshot subfolders are created
                // here, and OnExit may delete the whole tree.
                ApplicationSessionInformation.LogFileFolderPath = System.IO.Path.Combine(ApplicationSessionInformation.SessionInformationFolderPath, "Logs");
                Directory.CreateDirectory(ApplicationSessionInformation.LogFileFolderPath);
                // The log file name joins the program name with a two-digit year and a 12-hour
                // hour field plus minutes, inside the Logs folder.
                ApplicationSessionInformation.LogFilePath = System.IO.Path.Combine(ApplicationSessionInformation.LogFileFolderPath, Localization.AOTResource.PROGRAM_NAME + "_" + DateTime.Now.ToString("yy_MM_dd_hh_mm") + ".log");

                ApplicationSessionInformation.ActionLogsFolderPath = System.IO.Path.Combine(ApplicationSessionInformation.SessionInformationFolderPath, "ActionLogs");
                Directory.CreateDirectory(ApplicationSessionInformation.ActionLogsFolderPath);

                ApplicationSessionInformation.HistoricalDataFolderPath = System.IO.Path.Combine(ApplicationSessionInformation.SessionInformationFolderPath, "HistoricalData");
                Directory.CreateDirectory(ApplicationSessionInformation.HistoricalDataFolderPath);

                ApplicationSessionInformation.HysysDefaultSnapshotsFolderPath = System.IO.Path.Combine(ApplicationSessionInformation.SessionInformationFolderPath, "HysysSnapshots");
                Directory.CreateDirectory(ApplicationSessionInformation.HysysDefaultSnapshotsFolderPath);

                ApplicationSessionInformation.APDynamicsDefaultSnapshotsFolderPath = System.IO.Path.Combine(ApplicationSessionInformation.SessionInformationFolderPath, "AspenDynamicsSnapshots");
                Directory.CreateDirectory(ApplicationSessionInformation.APDynamicsDefaultSnapshotsFolderPath);

                // The active snapshot folders come from configuration, while the default folders
                // created above are what the Configuration control's default buttons restore.
                ApplicationSessionInformation.HysysSnapshotsFolderPath = ConfigurationData.CurrentConfiguration.HysysSnapshotsFolderPath;
                ApplicationSessionInformation.APDynamicsSnapshotsFolderPath = ConfigurationData.CurrentConfiguration.APDynamicsSnapshotsFolderPath;

                ApplicationSessionInformation.ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version;

                // OnStartup and OnExit use this instance; debug logging follows ActivateDebugLog.
                Logs.CurrentLog = new Logs();
                Logs.CurrentLog.Debug = ConfigurationData.CurrentConfiguration.ActivateDebugLog;

                //Licensed Modules
                ApplicationSessionInformation.CurrentInstallation_LicensedModules = new List<Guid>()
                {
                    new Guid("2AFA537D-A907-4290-A236-A4E5145B9F07"),
                    new Guid("5B71E470-3B78-4030-918A-2A4460A0F567"),
                    new Guid("7BF9A539-C35E-4B26-99E1-AAFB2FBBE391"),
                    new Guid("BAB6DA0D-61AD-4DDE-A424-D78E965ACABF"),
                    new Guid("BD3A1A38-894F-44E1-860F-A76C93AF1CC7"),
                    new Guid("7889726d-99a0-43b9-ba53-731e6563b899")
                };
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message,
                    Localization.AOTResource.PROGRAM_NAME,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Decides which unhandled UI exceptions to swallow, which to pass on and which to log. An
        /// IndexOutOfRangeException or NullReferenceException whose Source names the specific
        /// third-party data presenter or editors assembly is marked handled without logging.
        /// Exceptions whose Source starts with WpfPL, or whose stack trace contains
        /// .UpdateWizardData() or "at WpfPL", return with Handled still false, so WPF's default
        /// handling continues. Every other non-null exception is logged and marked handled, and a
        /// null exception does nothing.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (e.Exception != null
                    && e.Exception.GetType() == typeof(System.IndexOutOfRangeException)
                    && e.Exception.Source == "InfragisticsWPF4.DataPresenter.v10.3")
            {
                // An exception which has caused by a bug in the 3rd party control -> 'Row' control while expanding the control
                e.Handled = true;
                return;
            }
            else if (e.Exception != null
                        && e.Exception.GetType() == typeof(System.NullReferenceException)
                        && e.Exception.Source == "InfragisticsWPF4.Editors.v10.3")
            {
                e.Handled = true;
                return;
            }
            else if (e.Exception != null)
            {
                if (!string.IsNullOrEmpty(e.Exception.Source))
                {
                    if (e.Exception.Source.StartsWith("WpfPL", StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }

                    // The stack-trace checks run only when Source is non-empty; an exception with
                    // an empty Source goes straight to logging.
                    if (!string.IsNullOrEmpty(e.Exception.StackTrace))
                    {
                        if (e.Exception.StackTrace.IndexOf(".UpdateWizardData()") != -1)
                        {
                            return;
                        }

                        if (e.Exception.StackTrace.IndexOf("at WpfPL") != -1)
                        {
                            return;
                        }
                    }
                }

                // {1} is the newline, so message, source and stack trace each land on their own
                // line under the header.
                string strLogException = string.Format("Unhandled Exception{1}Exception Message: {0}{1}Exception Source: {2}{1}StackTrace: {3}",
                                            e.Exception.Message, Environment.NewLine, e.Exception.Source, e.Exception.StackTrace);
                SystemEnvironment.Logger.Log(strLogException, Category.Exception, Priority.High);

                if (showCrashMessage)
                {
                    // Inform the user of a potential problem, and give them the option
                    // to open the logs folder.
                    showCrashMessage = false;

                    // The prompt needs a DebugLogger with a file path and a main window; if any of
                    // these is missing, the flag stays cleared and no prompt appears for the rest
                    // of the run.
                    var logger = SystemEnvironment.Logger as SystemEnvironment.DebugLogger;

                    if (logger != null && logger.FilePath != null && MainWindow != null)
                    {
                        if (MessageBox.Show(
                              Window.GetWindow(MainWindow),
                              string.Format("Sorry, an error has occurred and {0} might be unstable. Please backup your work. A log file, {1}, has been produced. If you wish to submit this issue to Customer Support, please include this file. Do you want to open the containing folder now? ", "GalvaLia", logger.FilePath),
                              "GalvaLia",
                              MessageBoxButton.YesNo,
                              MessageBoxImage.Error) == MessageBoxResult.Yes)
                        {
                            // Explorer's /select, switch opens the containing folder with the log
                            // file highlighted.
                            Process.Start("Explorer", "/select," + logger.FilePath);
                        }
                    }
                }

                // Marking the exception handled keeps the application running after it has been
                // logged.
                e.Handled = true;
            }
        }

        /// <summary>
        /// On each tick a false Heartbeat result shows a license message and shuts the application
        /// down.
        /// </summary>
        private void heartbeatTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                var heartbeatResult = _aspenOneServices.Heartbeat();
                if (heartbeatResult == false)
                {
                    MessageBox.Show("License validation failure. Closing application.", 
                                     Localization.AOTResource.PROGRAM_NAME,
                                     MessageBoxButton.OK,
                                     MessageBoxImage.Exclamation);
                    Shutdown();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Resolves the help helper from the container, so this has to run after bootstrapper.Run;
        /// the helper is stored on AOTHelpProvider and initialised with the program name, the same
        /// version string as DisplayVersion given twice, and the help file path.
        /// </summary>
        private void InitializeHtml5Help(AOTShellBootstrapper bootstrapper)
        {
            var tmpFilePath = AOTHelpProvider.GetHtmlHelpFilePath();
            AOTHelpProvider.Html5Helper = bootstrapper.Container.Resolve<IHtmlHelpHelper>();
            AOTHelpProvider.Html5Helper.InitHtmlHelpSystem(Localization.AOTResource.PROGRAM_NAME, "V12.0", "V12.0", tmpFilePath);
        }
    }
}
