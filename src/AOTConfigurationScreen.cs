/*
 * Builds a configuration screen from the page list in its subject's parameter, with one tab per
 * page under the page's header. Save walks the same list, saving each page in tab order, then
 * publishes the configuration-update event. Close asks, through the event aggregator, for the pane
 * named "Configuration" to close. InitializeScreen fills the list that Save depends on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using BelneLia.GalvaLia.Infrastructure;
using BelneLia.GalvaLia.Infrastructure.Event;
using BelneLia.Visualisation.CommonShell;
using IS.Core;
using Microsoft.Practices.Unity;

namespace BelneLia.GalvaLia.Shell
{
    /// <summary>
    /// Shows each configuration page of its subject under the page's header, with a Save for all of them.
    /// </summary>
    public class AOTConfigurationScreen : ScreenDocumentControl
    {
        public static string FactoryKey => "AOTConfigurationScreenFactory";

        /// <summary>
        /// Stays empty until InitializeScreen fills it; with no pages, Save only publishes the
        /// event.
        /// </summary>
        private List<IConfiguration> _pages = new List<IConfiguration>();

        public AOTConfigurationScreen()
        {
            ZoomEnabled = false;
        }

        public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            base.InitializeScreen(container, screenSubject, screenState);

            // Any other subject or parameter type leaves no pages and an empty tab control.
            if ((screenSubject as AOTPlugInScreenSubject)?.Parameter is List<IConfiguration> pages)
            {
                // Null entries are dropped so that both the tab headers and Save can reach each
                // page's members.
                _pages = pages.Where(page => page != null).ToList();
            }

            var tabs = new TabControl();
            foreach (var page in _pages)
            {
                tabs.Items.Add(new TabItem { Header = page.Header, Content = page });
            }

            var save = new Button { Content = "Save" };
            save.Click += (sender, e) => Save();
            var close = new Button { Content = "Close" };
            close.Click += (sender, e) => EventAggregator.GetEvent<AOTCloseScreensEvent>().Publish(
                new AOTCloseScreensEventArgs { PaneNames = { "Configuration" } });
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(save);
            buttons.Children.Add(close);
            // Added before the tabs, so the tab control, as the last child, fills the rest of the
            // panel.
            DockPanel.SetDock(buttons, Dock.Bottom);

            var panel = new DockPanel();
            panel.Children.Add(buttons);
            panel.Children.Add(tabs);
            Header = "Configuration";
            Content = panel;
        }

        /// <summary>
        /// Saves each page, then tells the screens that the configuration changed.
        /// </summary>
        private void Save()
        {
            foreach (var page in _pages)
            {
                page.Save();
            }
            // Published only after every page has saved, so listeners that reread the
            // configuration see the new values.
            EventAggregator.GetEvent<AOTUpdateConfigurationEvent>().Publish(new AOTUpdateConfigurationEventArgs());
        }
    }
}
