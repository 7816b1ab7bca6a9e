/*
 * Document screen hosting the shared log control. On initialization it reuses the LogControl
 * already registered as the current log's application status, or else creates one configured from
 * the screen subject's parameter. A login event registers the control as that application status
 * and reloads configuration from storage, and a configuration update event reloads it too. Closing
 * announces the LogWnd pane as closing and detaches the control.
 */
using System.ComponentModel;
using System.Windows;
using BelneLia.GalvaLia.Infrastructure;
using BelneLia.GalvaLia.Infrastructure.Event;
using BelneLia.Visualisation.CommonShell;
using IS.Core;
using IS.Helper;
using Microsoft.Practices.Unity;

namespace BelneLia.GalvaLia.Shell
{
    internal class AOTLogScreen : ScreenDocumentControl
    {
        #region Dependency property
        public static readonly DependencyProperty PART_LogProperty = DependencyProperty.Register(
            "PART_Log", typeof(LogControl), typeof(AOTLogScreen), new PropertyMetadata(null));
        #endregion Dependency property

        public static string FactoryKey => "AOTLogScreenFactory";

        public AOTLogScreen()
        {
            ZoomEnabled = false;
        }
        public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            base.InitializeScreen(container, screenSubject, screenState);

            EventAggregator.GetEvent<AOTUpdateConfigurationEvent>().Subscribe(UpdateConfiguration);
            EventAggregator.GetEvent<AOTLoginEvent>().Subscribe(OnLoginChanged);

            //Set log control for log module
            //If we already have app status -> we only get the instance
            if (Logs.CurrentLog.ApplicationStatus is LogControl logControl)
            {
                PART_Log = logControl;
            }
            else
            {
                // A newly created control is not yet registered as ApplicationStatus; that happens
                // only in Init, after a login event.
                PART_Log = new LogControl();

                if (screenSubject is AOTPlugInScreenSubject subject)
                {
                    // The as cast leaves Configuration null when the parameter is not a
                    // ConfigurationData.
                    PART_Log.Configuration = subject.Parameter as ConfigurationData;
                }

                //First log in AOT will appear here.
                Logs.CurrentLog.AddNew("Loading configuration...", LogType.Information);
            }
            //We update header again
            Header = "Log";
            Content = PART_Log;
            Closing += AOTLogScreen_Closing;
            SetValue(AOTHelpProvider.HelpIdProperty, "39");

        }

        private void AOTLogScreen_Closing(object sender, CancelEventArgs e)
        {
            EventAggregator.GetEvent<AOTScreenClosingEvent>().Publish(
                                new AOTScreenClosingEventArgs
                                {
                                    PaneName = "LogWnd"
                                });
            // Clearing Content detaches the control from this screen, so a later log screen that
            // picks it up through ApplicationStatus can host it.
            Content = null;
        }

        private void OnLoginChanged(AOTLoginEventArgs obj)
        {
            Init();
        }
        private void UpdateConfiguration(AOTUpdateConfigurationEventArgs obj)
        {
            PART_Log.Configuration = ConfigurationData.Deserialize();
        }

        /// <summary>
        /// Registers this control as the current log's ApplicationStatus, so later log screens
        /// reuse it instead of creating another. It then logs the loading message and reloads
        /// configuration from storage.
        /// </summary>
        private void Init()
        {
            Logs.CurrentLog.ApplicationStatus = PART_Log;
            //First log in AOT will appear here.
            Logs.CurrentLog.AddNew("Loading configuration...", LogType.Information);
            PART_Log.Configuration = ConfigurationData.Deserialize();
        }

        #region Properties
        /// <summary>
        /// Dependency property: control log
        /// </summary>
        public LogControl PART_Log
        {
            get => (LogControl)GetValue(PART_LogProperty);
            set => SetValue(PART_LogProperty, value);
        }
        #endregion properties
    }
}
