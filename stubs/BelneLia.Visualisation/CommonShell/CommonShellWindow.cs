// Stand-in for the BelneLia Visualisation CommonShell platform: the shell window, its content host and the screen
// manager. Screens are shown as tabs of the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;

namespace BelneLia.Visualisation.CommonShell
{
    /// <summary>
    /// The shell window: shows the screens asked for by <see cref="ShowScreenEvent"/> in its <see cref="CommonShellContentHost"/>.
    /// </summary>
    public class CommonShellWindow : Window, IShellMainWindow
    {
        private IEventAggregator _eventAggregator;
        private CommonShellContentHost _host;
        private ScreenContentControl _activeDocumentScreen;

        public CommonShellWindow()
        {
            ScreenManager = new ScreenManager(this);
        }

        public IUnityContainer Container { get; set; }

        public IEventAggregator EventAggregator
        {
            get { return _eventAggregator; }
            set
            {
                _eventAggregator = value;
                value?.GetEvent<ShowScreenEvent>().Subscribe(OnShowScreen);
            }
        }

        public FrameworkElement NavigatorBar { get; } = new StackPanel();

        public ScreenManager ScreenManager { get; }

        public ScreenContentControl ActiveScreen { get; private set; }

        internal CommonShellContentHost Host
        {
            get
            {
                if (_host == null)
                {
                    _host = FindHost(this) ?? throw new InvalidOperationException("The window holds no CommonShellContentHost.");
                    _host.ActiveScreenChanged += Host_ActiveScreenChanged;
                }
                return _host;
            }
        }

        /// <summary>
        /// Closes a screen unless its <see cref="ScreenContentControl.Closing"/> handlers cancel.
        /// </summary>
        public void CloseScreen(ScreenContentControl screen)
        {
            if (screen == null || screen.IsClosed || !screen.RaiseClosing())
            {
                return;
            }
            screen.IsClosed = true;
            Host.Remove(screen);
        }

        public void CloseNamedPane(string paneName)
        {
            CloseScreen(ScreenManager.FindScreenByPaneName(paneName, false));
        }

        public void RefreshStatusText(string text)
        {
            Host.StatusText = text;
        }

        /// <summary>
        /// What a new, empty tab shows: nothing by default.
        /// </summary>
        public virtual ShowScreenEventArgs SelectContentForNewScreenTab(ScreenContentControl activeScreen)
        {
            return null;
        }

        protected virtual void OnActiveScreenChanged(ScreenContentControl oldScreen, ScreenContentControl newScreen)
        {
        }

        protected virtual void OnActiveDocumentScreenChanged(ScreenContentControl oldScreen, ScreenContentControl newScreen)
        {
        }

        internal void ShowScreen(ScreenContentControl screen, string paneName, ScreenLocation location)
        {
            screen.PaneName = paneName;
            screen.Location = location;
            Host.Add(screen);
            screen.Activate();
        }

        private void OnShowScreen(ShowScreenEventArgs args)
        {
            if (args.PaneName != null && ScreenManager.FindScreenByPaneName(args.PaneName, true) != null)
            {
                return;
            }
            var screenType = ScreenManager.ScreenFactoryCatalog.GetScreenType(args.ScreenFactoryKey);
            if (screenType == null)
            {
                return;
            }
            var screen = (ScreenContentControl)Container.Resolve(screenType);
            screen.InitializeScreen(Container, args.ScreenSubject, new ScreenState());
            ShowScreen(screen, args.PaneName, args.InitialLocation);
        }

        private void Host_ActiveScreenChanged(ScreenContentControl oldScreen, ScreenContentControl newScreen)
        {
            ActiveScreen = newScreen;
            OnActiveScreenChanged(oldScreen, newScreen);
            if (newScreen != null && newScreen.Location == ScreenLocation.Document && newScreen != _activeDocumentScreen)
            {
                var oldDocumentScreen = _activeDocumentScreen;
                _activeDocumentScreen = newScreen;
                OnActiveDocumentScreenChanged(oldDocumentScreen, newScreen);
            }
        }

        private static CommonShellContentHost FindHost(DependencyObject parent)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
            {
                var host = child as CommonShellContentHost ?? FindHost(child);
                if (host != null)
                {
                    return host;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Shows the screens as tabs, with a status line below.
    /// </summary>
    public class CommonShellContentHost : DockPanel
    {
        private readonly TabControl _tabs = new TabControl();
        private readonly TextBlock _status = new TextBlock();

        public CommonShellContentHost()
        {
            SetDock(_status, Dock.Bottom);
            Children.Add(_status);
            Children.Add(_tabs);
            _tabs.SelectionChanged += Tabs_SelectionChanged;
        }

        internal event Action<ScreenContentControl, ScreenContentControl> ActiveScreenChanged;

        internal string StatusText
        {
            set { _status.Text = value; }
        }

        internal IEnumerable<ScreenContentControl> Screens => _tabs.Items.Cast<TabItem>().Select(tab => (ScreenContentControl)tab.Content);

        internal void Add(ScreenContentControl screen)
        {
            var tab = new TabItem { Content = screen };
            tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Header") { Source = screen });
            screen.Host = this;
            _tabs.Items.Add(tab);
        }

        internal void Activate(ScreenContentControl screen)
        {
            _tabs.SelectedItem = TabOf(screen);
        }

        internal void Remove(ScreenContentControl screen)
        {
            _tabs.Items.Remove(TabOf(screen));
            screen.Host = null;
        }

        private TabItem TabOf(ScreenContentControl screen)
        {
            return _tabs.Items.Cast<TabItem>().FirstOrDefault(tab => tab.Content == screen);
        }

        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != _tabs)
            {
                return;
            }
            var oldScreen = e.RemovedItems.OfType<TabItem>().Select(tab => tab.Content).OfType<ScreenContentControl>().FirstOrDefault();
            var newScreen = (_tabs.SelectedItem as TabItem)?.Content as ScreenContentControl;
            ActiveScreenChanged?.Invoke(oldScreen, newScreen);
        }
    }

    /// <summary>
    /// Finds the screens of a shell window.
    /// </summary>
    public class ScreenManager
    {
        private readonly CommonShellWindow _window;

        internal ScreenManager(CommonShellWindow window)
        {
            _window = window;
        }

        public IUnityContainer Container => _window.Container;

        public IScreenFactoryCatalog ScreenFactoryCatalog => Container.Resolve<IScreenFactoryCatalog>();

        /// <summary>
        /// The open screens that pass the filter (all of them for null), as a list that closing a screen leaves alone.
        /// </summary>
        public IEnumerable<ScreenContentControl> SelectScreens(Func<ScreenContentControl, bool> filter)
        {
            return _window.Host.Screens.Where(screen => filter == null || filter(screen)).ToList();
        }

        public ScreenContentControl FindScreenByPaneName(string paneName, bool activate)
        {
            var screen = SelectScreens(s => s.PaneName == paneName).FirstOrDefault();
            if (screen != null && activate)
            {
                screen.Activate();
            }
            return screen;
        }

        internal void Show(ScreenContentControl screen, string paneName)
        {
            _window.ShowScreen(screen, paneName, ScreenLocation.Document);
        }

        internal void Close(string paneName)
        {
            _window.CloseNamedPane(paneName);
        }
    }
}
