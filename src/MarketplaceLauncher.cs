using BelneLia.Exchange.Launcher;
using Microsoft.Practices.Unity;
using System.Collections.Generic;

namespace BelneLia.GalvaLia.Shell
{
    public class MarketplaceLauncher : ILauncher
    {
        public IUnityContainer UnityContainer { get; private set; }

        public MarketplaceLauncher(IUnityContainer container)
        {
            UnityContainer = container;
        }

        /// <summary>
        /// Downloads the completed.
        /// </summary>
        /// <param name="manifest">The manifest.</param>
        public void DownloadCompleted(IMarketplaceManifest manifest)
        {
            //do nothing here
        }

        /// <summary>
        /// Gets the actions.
        /// </summary>
        /// <param name="manifest">The manifest.</param>
        /// <param name="launchActionsList">List of launch actions.</param>
        public List<LauncherAction> GetActions(IMarketplaceManifest manifest, List<LauncherAction> launchActionsList)
        {
            // A null list is replaced by a new empty one, so the caller always gets a non-null
            // list. A list that is passed in is returned unchanged, with no actions added.
            if (launchActionsList == null)
            {
                launchActionsList = new List<LauncherAction>();
            }

            return launchActionsList;
        }
    }
}
