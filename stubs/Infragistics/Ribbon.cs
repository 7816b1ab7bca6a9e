// Stand-in for the Infragistics WPF ribbon: plain WPF controls that show the tabs, groups, tools, the quick
// access toolbar and the application menu, and raise their clicks.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://infragistics.com/Ribbon", "Infragistics.Windows.Ribbon")]
[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]

namespace Infragistics.Windows.Ribbon
{
    /// <summary>
    /// The ribbon: the quick access toolbar above a row of tabs whose first tab opens the application menu.
    /// </summary>
    [ContentProperty("Tabs")]
    public class XamRibbon : DockPanel
    {
        private readonly TabControl _tabControl = new TabControl();
        private readonly TabItem _applicationMenuTab = new TabItem { Header = "File" };
        private QuickAccessToolbar _quickAccessToolbar;
        private ApplicationMenu2010 _applicationMenu2010;

        public XamRibbon()
        {
            _tabControl.Items.Add(_applicationMenuTab);
            Children.Add(_tabControl);
            Tabs.CollectionChanged += Tabs_CollectionChanged;
            Loaded += (sender, e) => IsApplicationMenuOpen = false;
        }

        /// <summary>
        /// The ribbon's tabs.
        /// </summary>
        public ObservableCollection<RibbonTabItem> Tabs { get; } = new ObservableCollection<RibbonTabItem>();

        /// <summary>
        /// The toolbar shown above the tabs.
        /// </summary>
        public QuickAccessToolbar QuickAccessToolbar
        {
            get { return _quickAccessToolbar; }
            set
            {
                Children.Remove(_quickAccessToolbar);
                _quickAccessToolbar = value;
                if (value != null)
                {
                    SetDock(value, Dock.Top);
                    Children.Insert(0, value);
                }
            }
        }

        /// <summary>
        /// The application menu, shown while the "File" tab is selected.
        /// </summary>
        public ApplicationMenu2010 ApplicationMenu2010
        {
            get { return _applicationMenu2010; }
            set
            {
                if (_applicationMenu2010 != null)
                {
                    _applicationMenu2010.Ribbon = null;
                }
                _applicationMenu2010 = value;
                _applicationMenuTab.Content = value;
                if (value != null)
                {
                    value.Ribbon = this;
                }
            }
        }

        /// <summary>
        /// The older application menu with its recent items.
        /// </summary>
        public ApplicationMenu ApplicationMenu { get; } = new ApplicationMenu();

        internal bool IsApplicationMenuOpen
        {
            get { return _applicationMenuTab.IsSelected; }
            set
            {
                if (value)
                {
                    _tabControl.SelectedItem = _applicationMenuTab;
                }
                else if (_applicationMenuTab.IsSelected)
                {
                    _tabControl.SelectedIndex = _tabControl.Items.Count > 1 ? 1 : -1;
                }
            }
        }

        private void Tabs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    _tabControl.Items.Remove(item);
                }
            }
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    _tabControl.Items.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// A ribbon tab: its groups side by side.
    /// </summary>
    [ContentProperty("RibbonGroups")]
    public class RibbonTabItem : TabItem
    {
        private readonly StackPanel _panel = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonTabItem()
        {
            Content = _panel;
        }

        public UIElementCollection RibbonGroups => _panel.Children;
    }

    /// <summary>
    /// A captioned group of tools.
    /// </summary>
    [ContentProperty("Items")]
    public class RibbonGroup : GroupBox
    {
        private readonly StackPanel _panel = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonGroup()
        {
            Content = _panel;
        }

        public string Caption
        {
            get { return Header as string; }
            set { Header = value; }
        }

        public UIElementCollection Items => _panel.Children;
    }

    /// <summary>
    /// A captioned button.
    /// </summary>
    public class ButtonTool : Button
    {
        public string Caption
        {
            get { return Content as string; }
            set { Content = value; }
        }
    }

    /// <summary>
    /// The toolbar above the ribbon's tabs.
    /// </summary>
    public class QuickAccessToolbar : ToolBar
    {
    }

    /// <summary>
    /// The application menu: its items on the left, the selected item's content on the right.
    /// </summary>
    public class ApplicationMenu2010 : TabControl
    {
        public ApplicationMenu2010()
        {
            TabStripPlacement = Dock.Left;
        }

        internal XamRibbon Ribbon { get; set; }

        /// <summary>
        /// Whether the menu is shown.
        /// </summary>
        public bool IsOpen
        {
            get { return Ribbon != null && Ribbon.IsApplicationMenuOpen; }
            set
            {
                if (Ribbon != null)
                {
                    Ribbon.IsApplicationMenuOpen = value;
                }
            }
        }
    }

    /// <summary>
    /// An application menu entry: a button when it has no content, a page when it has.
    /// </summary>
    public class ApplicationMenu2010Item : TabItem
    {
        /// <summary>
        /// Raised when the entry is clicked.
        /// </summary>
        public event RoutedEventHandler Click;

        public ICommand Command { get; set; }

        public ImageSource Image { get; set; }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            Click?.Invoke(this, new RoutedEventArgs());
            if (Command != null && Command.CanExecute(null))
            {
                Command.Execute(null);
            }
        }
    }

    /// <summary>
    /// A line between application menu entries.
    /// </summary>
    public class ApplicationMenu2010Separator : TabItem
    {
        public ApplicationMenu2010Separator()
        {
            Header = new Separator { Width = 80 };
            IsEnabled = false;
        }
    }

    /// <summary>
    /// The older application menu.
    /// </summary>
    public class ApplicationMenu : ItemsControl
    {
        public ItemCollection RecentItems => Items;
    }
}
