// Stand-in for the BelneLia Visualisation CommonShell platform: screens, the catalog of screen factories and the
// event that shows a screen.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;

namespace BelneLia.Visualisation.CommonShell
{
    /// <summary>
    /// A screen shown in the shell's content host.
    /// </summary>
    public class ScreenContentControl : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(ScreenContentControl));

        /// <summary>
        /// Raised before the screen closes; cancelable.
        /// </summary>
        public event CancelEventHandler Closing;

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public bool IsClosed { get; internal set; }

        public bool ZoomEnabled { get; set; }

        public List<string> RequiredContextualTabs { get; } = new List<string>();

        public IEventAggregator EventAggregator { get; private set; }

        internal string PaneName { get; set; }

        internal ScreenLocation Location { get; set; }

        internal CommonShellContentHost Host { get; set; }

        /// <summary>
        /// Makes this screen the active one.
        /// </summary>
        public void Activate()
        {
            Host?.Activate(this);
        }

        public virtual void InitializeScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            EventAggregator = container.Resolve<IEventAggregator>();
        }

        internal bool RaiseClosing()
        {
            var args = new CancelEventArgs();
            Closing?.Invoke(this, args);
            return !args.Cancel;
        }
    }

    /// <summary>
    /// A document screen.
    /// </summary>
    public class ScreenDocumentControl : ScreenContentControl
    {
    }

    /// <summary>
    /// What a screen shows.
    /// </summary>
    public class ScreenSubject
    {
    }

    /// <summary>
    /// The saved state a screen starts from.
    /// </summary>
    public class ScreenState
    {
    }

    /// <summary>
    /// Screen types by factory key.
    /// </summary>
    public interface IScreenFactoryCatalog
    {
        void RegisterScreenFactory(string key, Type screenType);

        Type GetScreenType(string key);
    }

    public class ScreenFactoryCatalog : IScreenFactoryCatalog
    {
        private readonly Dictionary<string, Type> _screenTypes = new Dictionary<string, Type>();

        public void RegisterScreenFactory(string key, Type screenType)
        {
            _screenTypes[key] = screenType;
        }

        public Type GetScreenType(string key)
        {
            return key != null && _screenTypes.TryGetValue(key, out Type type) ? type : null;
        }
    }

    /// <summary>
    /// The platform's registry of views.
    /// </summary>
    public interface ICommonShellViewRegistry
    {
    }

    public class CommonShellViewRegistry : ICommonShellViewRegistry
    {
    }

    /// <summary>
    /// Asks the shell window to show a screen.
    /// </summary>
    public class ShowScreenEvent : CompositePresentationEvent<ShowScreenEventArgs>
    {
    }

    public enum ScreenLocation
    {
        Document,
        AutoHideBottom
    }

    public enum ShowScreenReuseOptions
    {
        None,
        Any
    }

    public class ShowScreenOptions
    {
        public bool CreateNewTab { get; set; }

        public ShowScreenReuseOptions ReuseExisting { get; set; }

        public string PaneName { get; set; }

        public ScreenLocation InitialLocation { get; set; }
    }

    public class ShowScreenEventArgs
    {
        public string ScreenFactoryKey { get; set; }

        public ScreenSubject ScreenSubject { get; set; }

        /// <summary>
        /// The pane name: an open screen with this name is shown again rather than a new one.
        /// </summary>
        public string PaneName { get; set; }

        public bool CreateNewTab { get; set; }

        public ScreenLocation InitialLocation { get; set; }

        public Size InitialSize { get; set; }

        public void ApplyShowScreenOptions(ShowScreenOptions options)
        {
            CreateNewTab = options.CreateNewTab;
            PaneName = options.PaneName;
            InitialLocation = options.InitialLocation;
        }
    }
}
