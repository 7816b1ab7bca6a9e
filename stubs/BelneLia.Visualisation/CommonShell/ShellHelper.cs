// Stand-in for the BelneLia Visualisation CommonShell platform: the start page and the recent-files list.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BelneLia.Exchange.Launcher;
using Microsoft.Practices.Unity;

namespace BelneLia.Visualisation.CommonShell
{
    public static class ShellHelper
    {
        private const string StartUsingPaneName = "StartUsingDialog";

        /// <summary>
        /// Shows the start page as a screen and returns it.
        /// </summary>
        public static StartUsingDialog ShowStartUsingDialog(IUnityContainer container, ScreenManager screenManager, FrameworkElement navigatorBar, IProductCommunication productCommunication)
        {
            var dialog = new StartUsingDialog { Header = "Start" };
            screenManager.Show(dialog, StartUsingPaneName);
            return dialog;
        }

        public static void CloseStartUsingDialog(ScreenManager screenManager)
        {
            screenManager.Close(StartUsingPaneName);
        }

        public static RecentList GetRecentListUI(IUnityContainer container, IScreenFactoryCatalog catalog, ILauncher launcher, IProductCommunication productCommunication)
        {
            return new RecentList();
        }
    }

    /// <summary>
    /// The start page: "New", "Open other file..." and the recent files.
    /// </summary>
    public class StartUsingDialog : ScreenContentControl, IRecentList
    {
        private readonly RecentList _recentList = new RecentList();

        public StartUsingDialog()
        {
            var newFile = new Button { Content = "New" };
            newFile.Click += (sender, e) => NewFileAction?.Invoke();
            var openOtherFile = new Button { Content = "Open other file..." };
            openOtherFile.Click += (sender, e) => OpenOtherFileAction?.Invoke();
            _recentList.DefaultOpenAction = item => DefaultOpenAction?.Invoke(item);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(newFile);
            buttons.Children.Add(openOtherFile);
            DockPanel.SetDock(buttons, Dock.Top);
            var panel = new DockPanel();
            panel.Children.Add(buttons);
            panel.Children.Add(_recentList);
            Content = panel;
        }

        public Action OpenOtherFileAction { get; set; }

        public Action<RecentItem> DefaultOpenAction { get; set; }

        public Action NewFileAction { get; set; }

        public void SetRecentList(List<RecentItem> recentItems)
        {
            _recentList.SetRecentList(recentItems);
        }
    }

    /// <summary>
    /// The recent files; a double-click opens one.
    /// </summary>
    public class RecentList : ListBox, IRecentList
    {
        public RecentList()
        {
            DisplayMemberPath = "FileName";
            MouseDoubleClick += (sender, e) =>
            {
                if (SelectedItem is RecentItem item)
                {
                    DefaultOpenAction?.Invoke(item);
                }
            };
        }

        public Action<RecentItem> DefaultOpenAction { get; set; }

        public void SetRecentList(List<RecentItem> recentItems)
        {
            ItemsSource = recentItems;
        }
    }
}
