// Stand-in for the BelneLia Exchange launcher: the contracts between a product and the marketplace, and the recent files.
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace BelneLia.Exchange.Launcher
{
    public interface IMarketplaceManifest
    {
    }

    public class LauncherAction
    {
    }

    /// <summary>
    /// Where a marketplace search starts.
    /// </summary>
    public class StartContext
    {
    }

    /// <summary>
    /// Launches what the marketplace downloaded.
    /// </summary>
    public interface ILauncher
    {
        void DownloadCompleted(IMarketplaceManifest manifest);

        List<LauncherAction> GetActions(IMarketplaceManifest manifest, List<LauncherAction> launchActionsList);
    }

    public delegate void MarketplaceUIRefreshHander(object sender, UIRefreshEventArg e);

    public class UIRefreshEventArg : EventArgs
    {
        public IProductCommunication ProductCommunicator { get; set; }

        public bool IsJustRefreshSearch { get; set; }
    }

    /// <summary>
    /// What the marketplace knows of the product.
    /// </summary>
    public interface IProductCommunication
    {
        string ProductDisplayVersion { get; set; }

        string ProductInternalVersion { get; set; }

        string ProductName { get; set; }

        StartContext SearchStartingContext { get; set; }

        string UICulture { get; set; }

        string HelpFilePath { get; set; }

        void NotifySearchContextChanged(StartContext newContext, StartContext oldContext);

        /// <summary>
        /// Raised when the marketplace view must reload.
        /// </summary>
        event MarketplaceUIRefreshHander ReloadData;
    }

    public class RecentItem
    {
        public string FileName { get; set; }

        public BitmapImage FileImage { get; set; }

        public string FilePath { get; set; }

        public DateTime FileModifiedTime { get; set; }
    }

    public interface IRecentList
    {
        void SetRecentList(List<RecentItem> recentItems);
    }
}
