using System;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Generic;
using System.Threading;
using IS.Controls;
using IS.Helper;
using IS.Helper.Localisation;

using Microsoft.Win32;

namespace BelneLia.GalvaLia.Shell
{
    public partial class LogControl : UserControl, IApplicationStatus
    {
        /// <summary>
        /// The instance of the timer
        /// </summary>
        private System.Timers.Timer _Timer;

        #region Dependency Properties

        /// <summary>
        /// Identifies the <see cref="ShowLogsPanel" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowLogsPanelProperty =
            DependencyProperty.Register(
                                        "ShowLogsPanel",
                                        typeof(bool),
                                        typeof(LogControl),
                                        new FrameworkPropertyMetadata(true, OnShowLogsPanelChanged)
                                       );

        /// <summary>
        /// Identifies the <see cref="ShowLoadingAnimation" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowLoadingAnimationProperty =
            DependencyProperty.Register(
                                        "ShowLoadingAnimation",
                                        typeof(bool),
                                        typeof(LogControl),
                                        new FrameworkPropertyMetadata(false, OnShowLoadingAnimationChanged)
                                       );

        /// <summary>
        /// Identifies the <see cref="Status" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register(
                                        "Status",
                                        typeof(string),
                                        typeof(LogControl)
                                       );

        /// <summary>
        /// Identifies the <see cref="Logs" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty LogsProperty =
            DependencyProperty.Register(
                                        "Logs",
                                        typeof(Logs),
                                        typeof(LogControl),
                                        new FrameworkPropertyMetadata(null, OnLogsChanged)
                                       );

        /// <summary>
        /// Identifies the <see cref="FilteredView" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty FilteredViewProperty =
            DependencyProperty.Register(
                                        "FilteredView",
                                        typeof(List<Log>),
                                        typeof(LogControl)
                                       );

        /// <summary>
        /// Identifies the <see cref="PanelMinHeight" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PanelMinHeightProperty =
            DependencyProperty.Register(
                                        "PanelMinHeight",
                                        typeof(double),
                                        typeof(LogControl),
                                        new UIPropertyMetadata(Double.NaN)
                                       );

        /// <summary>
        /// Identifies the <see cref="PanelMaxHeight" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PanelMaxHeightProperty =
            DependencyProperty.Register(
                                        "PanelMaxHeight",
                                        typeof(double),
                                        typeof(LogControl),
                                        new UIPropertyMetadata(30.0)
                                       );

        #endregion

        #region Configuration

        /// <summary>
        /// Identifies the <see cref="Configuration" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ConfigurationProperty =
            DependencyProperty.Register(
                                        "Configuration",
                                        typeof(ConfigurationData),
                                        typeof(LogControl),
                                        new FrameworkPropertyMetadata(null, OnConfigurationChanged)
                                       );

        #endregion

        /// <summary>
        /// Hides the integrator indicator and prepares the 100 ms animation timer without starting
        /// it. It then binds to the shared current log and filters it once.
        /// </summary>
        public LogControl()
        {
            InitializeComponent();
            // Hidden, unlike Collapsed, keeps the indicator's layout space, so showing it later
            // does not shift neighbouring elements.
            integrator_running.Visibility = Visibility.Hidden;



            Unloaded += LogControl_Unloaded;

            // create the timer
            this._Timer = new System.Timers.Timer(100);
            // System.Timers.Timer raises Elapsed on a thread-pool thread. The handler therefore
            // reaches the progress bar only through ExecuteAction.
            this._Timer.Elapsed += this._Timer_Elapsed;

            // filter the initial list after the UI is instantiated
            ThreadPool.QueueUserWorkItem(this.FilterLogs);
            // Assigning Logs runs OnLogsChange, which hooks CollectionChanged so that later
            // additions refilter the view.
            Logs = IS.Helper.Logs.CurrentLog;
            FilterLogs();
        }

        #region ShowLogsPanel Property

        /// <summary>
        /// Gets or sets a value indicating whether the Logs panel is displayed.
        /// </summary>
        public bool ShowLogsPanel
        {
            get
            {
                return (bool)this.GetValue(ShowLogsPanelProperty);
            }
            set
            {
                this.SetValue(ShowLogsPanelProperty, value);
            }
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowLogsPanel" /> property is changed.
        /// </summary>
        /// <remarks>
        /// This is a static method.
        /// </remarks>
        private static void OnShowLogsPanelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LogControl)d).OnShowLogsPanelChange(e);
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowLogsPanel" /> property is changed.
        /// </summary>
        public void OnShowLogsPanelChange(DependencyPropertyChangedEventArgs e)
        {
            // Any change, to true or to false, sets the same 250 and 500 bounds; the new value is
            // not read. Until the first change, the registered defaults apply: a NaN minimum and a
            // maximum of 30.
            PanelMinHeight = 250;
            PanelMaxHeight = 500;
        }

        #endregion

        #region ShowLoadingAnimation Property

        /// <summary>
        /// Gets or sets a value indicating whether to show the loading animation.
        /// </summary>
        public bool ShowLoadingAnimation
        {
            get
            {
                return (bool)this.GetValue(ShowLoadingAnimationProperty);
            }
            set
            {
                this.SetValue(ShowLoadingAnimationProperty, value);
            }
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowLoadingAnimation" /> property is changed.
        /// </summary>
        /// <remarks>
        /// This is a static method.
        /// </remarks>
        private static void OnShowLoadingAnimationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LogControl)d).OnShowLoadingAnimationChange(e);
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowLoadingAnimation" /> property is changed.
        /// </summary>
        public void OnShowLoadingAnimationChange(DependencyPropertyChangedEventArgs e)
        {
            // Starting resets the bar to zero first, so every run sweeps from the left. Stopping
            // leaves the bar at its last value. A dependency property calls back only on a real
            // change, so setting true while already true neither resets nor restarts the
            // animation.
            if (ShowLoadingAnimation)
            {
                PART_ProgressBar.Value = 0;
                this._Timer.Start();
            }
            else
            {
                this._Timer.Stop();
            }
        }

        #endregion

        #region Status Property

        /// <summary>
        /// Gets or sets the Status.
        /// </summary>
        public string Status
        {
            get
            {
                return (string)this.GetValue(StatusProperty);
            }
            set
            {
                this.SetValue(StatusProperty, value);
            }
        }

        #endregion

        #region Logs Property

        /// <summary>
        /// Gets or sets the Logs.
        /// </summary>
        public Logs Logs
        {
            get
            {
                return (Logs)this.GetValue(LogsProperty);
            }
            set
            {
                this.SetValue(LogsProperty, value);
            }
        }

        /// <summary>
        /// Called when the value of the <see cref="Logs" /> property is changed.
        /// </summary>
        /// <remarks>
        /// This is a static method.
        /// </remarks>
        private static void OnLogsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LogControl)d).OnLogsChange(e);
        }

        /// <summary>
        /// Called when the value of the <see cref="Logs" /> property is changed.
        /// </summary>
        public void OnLogsChange(DependencyPropertyChangedEventArgs e)
        {
            // Unhooking the previous collection stops it from refiltering this control after a new
            // one is assigned. It also stops the old collection from holding the control through
            // its event. The pattern match skips a null old value.
            if (e.OldValue is Logs oldLogs)
                oldLogs.CollectionChanged -= Logs_CollectionChanged;
            if (Logs != null)
                Logs.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Logs_CollectionChanged);
        }

        void Logs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Every collection change rebuilds the whole filtered list, so the cost grows with the
            // number of entries.
            FilterLogs();
        }

        #endregion

        #region FilteredView Property

        /// <summary>
        /// Gets or sets the FilteredView.
        /// </summary>
        public List<Log> FilteredView
        {
            get
            {
                return (List<Log>)this.GetValue(FilteredViewProperty);
            }
            set
            {
                this.SetValue(FilteredViewProperty, value);
            }
        }

        #endregion

        #region PanelMinHeight Property

        /// <summary>
        /// Gets or sets the PanelMinHeight.
        /// </summary>
        public double PanelMinHeight
        {
            get
            {
                return (double)this.GetValue(PanelMinHeightProperty);
            }
            set
            {
                this.SetValue(PanelMinHeightProperty, value);
            }
        }

        #endregion

        #region PanelMaxHeight Property

        /// <summary>
        /// Gets or sets the PanelMaxHeight.
        /// </summary>
        public double PanelMaxHeight
        {
            get
            {
                return (double)this.GetValue(PanelMaxHeightProperty);
            }
            set
            {
                this.SetValue(PanelMaxHeightProperty, value);
            }
        }

        #endregion

        #region Configuration Property

        /// <summary>
        /// Gets or sets the Configuration.
        /// </summary>
        public ConfigurationData Configuration
        {
            get
            {
                return (ConfigurationData)this.GetValue(ConfigurationProperty);
            }
            set
            {
                this.SetValue(ConfigurationProperty, value);
            }
        }

        /// <summary>
        /// Called when the value of the <see cref="Configuration" /> property is changed.
        /// </summary>
        /// <remarks>
        /// This is a static method.
        /// </remarks>
        private static void OnConfigurationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LogControl)d).OnConfigurationChange(e);
        }

        /// <summary>
        /// Called when the value of the <see cref="Configuration" /> property is changed.
        /// </summary>
        public void OnConfigurationChange(DependencyPropertyChangedEventArgs e)
        {
            // Rebinding on each change points the button visibility at the new Configuration
            // object. OneWay means the buttons follow ActivateDebugLog and ActivateVerboseLog but
            // never write them.
            this.PART_ShowDebugLogsButton.SetBinding(UIElement.VisibilityProperty, new Binding { Path = new PropertyPath("ActivateDebugLog"),
                                                                                                 Source = this.Configuration,
                                                                                                 Mode = BindingMode.OneWay,
                                                                                                 Converter = new BoolToVisibilityCollapsedConverter() });
            this.PART_ShowVerboseLogsButton.SetBinding(UIElement.VisibilityProperty, new Binding { Path = new PropertyPath("ActivateVerboseLog"),
                                                                                                 Source = this.Configuration,
                                                                                                 Mode = BindingMode.OneWay,
                                                                                                 Converter = new BoolToVisibilityCollapsedConverter() });
            // The new Configuration is read directly here and in UpdateFilterView, so it must not
            // be null. Copying the switches into the toggles fires their change handlers only when
            // a value differs. Each handler then adds an Enable or Disable entry and refilters.
            ShowDebugLogs = this.Configuration.ActivateDebugLog;
            ShowVerboseLogs = this.Configuration.ActivateVerboseLog;
        }

        #endregion

        #region Filter Log Properties

        #region ShowErrorLog Property

        /// <summary>
        /// Gets or sets the ShowErrorLog.
        /// </summary>
        public bool ShowErrorLogs
        {
            get
            {
                return (bool)this.GetValue(ShowErrorLogsProperty);
            }
            set
            {
                this.SetValue(ShowErrorLogsProperty, value);
            }
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowErrorLogs" /> property is changed.
        /// </summary>
        /// <remarks>
        /// This is a static method.
        /// </remarks>
        private static void OnShowErrorLogsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LogControl)d).OnShowErrorLogsChange(e);
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowErrorLogs" /> property is changed.
        /// </summary>
        public void OnShowErrorLogsChange(DependencyPropertyChangedEventArgs e)
        {
            UpdateFilterView();
        }

        /// <summary>
        /// Identifies the <see cref="ShowErrorLogs" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowErrorLogsProperty =
            DependencyProperty.Register(
                                        "ShowErrorLogs",
                                        typeof(bool),
                                        typeof(LogControl),
                                        new FrameworkPropertyMetadata(true, OnShowErrorLogsChanged)
                                       );

        #endregion

        #region ShowWarningLog Property

        /// <summary>
        /// Gets or sets the ShowWarningLog.
        /// </summary>
        public bool ShowWarningLogs
        {
            get
            {
                return (bool)this.GetValue(ShowWarningLogsProperty);
            }
            set
            {
                this.SetValue(ShowWarningLogsProperty, value);
            }
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowWarningLogs" /> property is changed.
        /// </summary>
        /// <remarks>
        /// This is a static method.
        /// </remarks>
        private static void OnShowWarningLogsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LogControl)d).OnShowWarningLogsChange(e);
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowWarningLogs" /> property is changed.
        /// </summary>
        public void OnShowWarningLogsChange(DependencyPropertyChangedEventArgs e)
        {
            UpdateFilterView();
        }

        /// <summary>
        /// Identifies the <see cref="ShowWarningLogs" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowWarningLogsProperty =
            DependencyProperty.Register(
                                        "ShowWarningLogs",
                                        typeof(bool),
                                        typeof(LogControl),
                                        new FrameworkPropertyMetadata(true, OnShowWarningLogsChanged)
                                       );

        #endregion

        #region ShowRuntimeAlarmLogs Property

        /// <summary>
        /// Gets or sets the ShowRuntimeAlarmLogs.
        /// </summary>
        public bool ShowRuntimeAlarmLogs
        {
            get
            {
                return (bool)this.GetValue(ShowRuntimeAlarmLogsProperty);
            }
            set
            {
                this.SetValue(ShowRuntimeAlarmLogsProperty, value);
            }
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowRuntimeAlarmLogs" /> property is changed.
        /// </summary>
        /// <remarks>
        /// This is a static method.
        /// </remarks>
        private static void OnShowRuntimeAlarmLogsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LogControl)d).OnShowRuntimeAlarmLogsChange(e);
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowRuntimeAlarmLogs" /> property is changed.
        /// </summary>
        public void OnShowRuntimeAlarmLogsChange(DependencyPropertyChangedEventArgs e)
        {
            UpdateFilterView();
        }

        /// <summary>
        /// Identifies the <see cref="ShowRuntimeAlarmLogs" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowRuntimeAlarmLogsProperty =
            DependencyProperty.Register(
                                        "ShowRuntimeAlarmLogs",
                                        typeof(bool),
                                        typeof(LogControl),
                                        new FrameworkPropertyMetadata(true, OnShowRuntimeAlarmLogsChanged)
                                       );

        #endregion

        #region ShowInformationLog Property

        /// <summary>
        /// Gets or sets the ShowInformationLog.
        /// </summary>
        public bool ShowInformationLogs
        {
            get
            {
                return (bool)this.GetValue(ShowInformationLogsProperty);
            }
            set
            {
                this.SetValue(ShowInformationLogsProperty, value);
            }
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowInformationLogs" /> property is changed.
        /// </summary>
        /// <remarks>
        /// This is a static method.
        /// </remarks>
        private static void OnShowInformationLogsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LogControl)d).OnShowInformationLogsChange(e);
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowInformationLogs" /> property is changed.
        /// </summary>
        public void OnShowInformationLogsChange(DependencyPropertyChangedEventArgs e)
        {
            // The note is added before UpdateFilterView, so the rebuilt list contains it whenever
            // Information entries are shown. When they are being hidden, the "Disable" note is
            // filtered out at once.
            if (ShowInformationLogs)
                IS.Helper.Logs.CurrentLog.AddNew("Enable Information Log.", LogType.Information);
            else
                IS.Helper.Logs.CurrentLog.AddNew("Disable Information Log.", LogType.Information);
            UpdateFilterView();
        }

        /// <summary>
        /// Identifies the <see cref="ShowInformationLogs" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowInformationLogsProperty =
            DependencyProperty.Register(
                                        "ShowInformationLogs",
                                        typeof(bool),
                                        typeof(LogControl),
                                        new FrameworkPropertyMetadata(true, OnShowInformationLogsChanged)
                                       );

        #endregion

        #region ShowDebugLogs Property

        /// <summary>
        /// Gets or sets the ShowDebugLogs.
        /// </summary>
        public bool ShowDebugLogs
        {
            get
            {
                return (bool)this.GetValue(ShowDebugLogsProperty);
            }
            set
            {
                this.SetValue(ShowDebugLogsProperty, value);
            }
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowDebugLogs" /> property is changed.
        /// </summary>
        /// <remarks>
        /// This is a static method.
        /// </remarks>
        private static void OnShowDebugLogsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LogControl)d).OnShowDebugLogsChange(e);
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowDebugLogs" /> property is changed.
        /// </summary>
        public void OnShowDebugLogsChange(DependencyPropertyChangedEventArgs e)
        {
            // The toggle note is logged as Information, not Debug, so it remains visible while
            // debug entries are hidden.
            if (ShowDebugLogs)
                IS.Helper.Logs.CurrentLog.AddNew("Enable Debug Log.", LogType.Information);
            else
                IS.Helper.Logs.CurrentLog.AddNew("Disable Debug Log.", LogType.Information);
            UpdateFilterView();
        }

        /// <summary>
        /// Identifies the <see cref="ShowDebugLogs" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowDebugLogsProperty =
            DependencyProperty.Register(
                                        "ShowDebugLogs",
                                        typeof(bool),
                                        typeof(LogControl),
                                        new FrameworkPropertyMetadata(false, OnShowDebugLogsChanged)
                                       );

        #endregion

        #region ShowVerboseLogs Property

        /// <summary>
        /// Gets or sets the ShowVerboseLogs.
        /// </summary>
        public bool ShowVerboseLogs
        {
            get
            {
                return (bool)this.GetValue(ShowVerboseLogsProperty);
            }
            set
            {
                this.SetValue(ShowVerboseLogsProperty, value);
            }
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowVerboseLogs" /> property is changed.
        /// </summary>
        /// <remarks>
        /// This is a static method.
        /// </remarks>
        private static void OnShowVerboseLogsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LogControl)d).OnShowVerboseLogsChange(e);
        }

        /// <summary>
        /// Called when the value of the <see cref="ShowVerboseLogs" /> property is changed.
        /// </summary>
        public void OnShowVerboseLogsChange(DependencyPropertyChangedEventArgs e)
        {
            // The toggle note is logged as Information, not Verbose, so it remains visible while
            // verbose entries are hidden.
            if (ShowVerboseLogs)
                IS.Helper.Logs.CurrentLog.AddNew("Enable Verbose Log.", LogType.Information);
            else
                IS.Helper.Logs.CurrentLog.AddNew("Disable Verbose Log.", LogType.Information);
            UpdateFilterView();
        }

        /// <summary>
        /// Identifies the <see cref="ShowVerboseLogs" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowVerboseLogsProperty =
            DependencyProperty.Register(
                                        "ShowVerboseLogs",
                                        typeof(bool),
                                        typeof(LogControl),
                                        new FrameworkPropertyMetadata(false, OnShowVerboseLogsChanged)
                                       );

        #endregion

        #endregion

        /// <summary>
        /// Filters the logs.
        /// </summary>
        private void FilterLogs()
        {
            // Both overloads do the same work; this one serves direct calls.
            IS.Helper.Base.ExecuteAction(() => UpdateFilterView());
        }

        /// <summary>
        /// The unused state parameter gives this overload the WaitCallback shape that
        /// ThreadPool.QueueUserWorkItem requires.
        /// </summary>
        private void FilterLogs(object state)
        {
            IS.Helper.Base.ExecuteAction(() => UpdateFilterView());
        }

        /// <summary>
        /// Updates the filter view.
        /// </summary>
        private void UpdateFilterView()
        {
            // Debug output is on only when both the user toggle and the configuration switch are
            // on. The same pair decides below whether Debug entries are shown.
            Logs.Debug = ShowDebugLogs && Configuration.ActivateDebugLog;

            // Undetermined serves as the empty mask, and each enabled toggle ORs in one flag.
            LogType visibleTypes = LogType.Undetermined;

            if (ShowErrorLogs)
                visibleTypes = visibleTypes | LogType.Error;

            if (ShowWarningLogs)
                visibleTypes = visibleTypes | LogType.Warning;

            if (ShowRuntimeAlarmLogs)
                visibleTypes = visibleTypes | LogType.RuntimeAlarm;

            if (ShowInformationLogs)
                visibleTypes = visibleTypes | LogType.Information;

            // Debug and Verbose also need the configuration switch. Clearing it in the
            // configuration hides those entries even while the toggle stays on.
            if (ShowDebugLogs && Configuration.ActivateDebugLog)
                visibleTypes = visibleTypes | LogType.Debug;

            if (ShowVerboseLogs && Configuration.ActivateVerboseLog)
                visibleTypes = visibleTypes | LogType.Verbose;

            // An entry passes when its type shares at least one flag with the mask. For example,
            // with only Error and Warning enabled, the mask is Error | Warning. A Warning entry
            // passes, while an Information entry shares no flag and is dropped. A new list is
            // assigned each time so the property change reaches the bindings; filling the old list
            // in place would not.
            FilteredView = Logs.Where(l => (l.Type & visibleTypes) != LogType.Undetermined).ToList();
        }

        /// <summary>
        /// Called when the <see cref="T:System.Windows.Controls.Control"/> control's template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // This runs on every template application, after the base call, so the template's
            // elements are present when Translate receives this control.
            LanguageDescriptor.Translate(this);
        }

        private void LogControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        #region Events

        private void btnLogsClear_Click(object sender, RoutedEventArgs e)
        {
            IS.Helper.Logs.CurrentLog.Clear();
            // Refilters immediately, so the view shows the cleared log without relying on a
            // collection notification.
            UpdateFilterView();
        }

        private void btnLogsExport_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = "Log.zip"; // Default file name
            dlg.Filter = "ZIP files (*.zip)|*.zip"; // Filter files by extension
            dlg.FilterIndex = 0;
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            // Browsing here therefore does not change how relative paths resolve elsewhere.
            dlg.RestoreDirectory = true;

            // Show save file dialog box
            Nullable<bool> result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                IS.Helper.Logs.CurrentLog.ExportAllLogs(dlg.FileName);
                MessageBox.Show("Log saved.", BelneLia.GalvaLia.Localization.AOTResource.PROGRAM_NAME, MessageBoxButton.OK, MessageBoxImage.Information);

                // The exported archive is placed on the clipboard as a file-drop list, so it can
                // be pasted as a file in Explorer. Clearing first discards whatever the clipboard
                // held.
                Clipboard.Clear();
                Clipboard.SetData(DataFormats.FileDrop, new string[] { dlg.FileName });
            }
        }

        #endregion

        #region Methods - Loading Animation

        /// <summary>
        /// Each 100 ms tick adds 10, and a value of 100 or more wraps to 0 on the next tick.
        /// Starting from 0 the sequence is 0, 10, …, 100, then 0: eleven ticks, about 1.1 s per
        /// sweep.
        /// </summary>
        private void _Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            IS.Helper.Base.ExecuteAction(() =>
            {
                ProgressBar control = PART_ProgressBar;
                if (control.Value >= 100)
                {
                    control.Value = 0;
                }
                else
                {
                    control.Value = control.Value + 10;
                }
            }
            );
        }

        #endregion
        public void StartIntegrator()
        {
            // BeginInvoke queues the change on the control's dispatcher and returns at once, so
            // StartIntegrator and StopIntegrator can be called from any thread.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                integrator_running.Visibility = Visibility.Visible;
            }));
        }

        public void StopIntegrator()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                integrator_running.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// Content is set directly, so this must be called on the UI thread. Convert.ToString
        /// formats the value with the current culture, so the decimal separator follows the user's
        /// locale.
        /// </summary>
        public void ShowSpeed(double speed)
        {
            Speed.Content = Convert.ToString(speed);
        }
        #region IProcess Members

        /// <summary>
        /// Setting ShowLoadingAnimation resets the bar and starts the timer through its change
        /// handler.
        /// </summary>
        public void Start()
        {
            IS.Helper.Base.ExecuteAction(() =>
            {
                this.ShowLoadingAnimation = true;
            }
            );
        }

        /// <summary>
        /// Stops the animation and then sets the status to "Ready." as two separate ExecuteAction
        /// calls.
        /// </summary>
        public void Finish()
        {
            IS.Helper.Base.ExecuteAction(() =>
            {
                this.ShowLoadingAnimation = false;
            }
            );

            IS.Helper.Base.ExecuteAction(() =>
            {
                this.Status = "Ready.";
            }
            );
        }

        #endregion

        #region IStatus Members

        public void UpdateStatus(string message)
        {
            // The status is written through ExecuteAction, like the other entry points on this
            // control.
            IS.Helper.Base.ExecuteAction(() =>
            {
                this.Status = message;
            }
            );
        }

        #endregion
    }
}
