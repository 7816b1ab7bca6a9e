// Stand-in for the licence server: it always refuses. No setting, key or date changes that.
using System.Windows;
using BelneLia.Visualisation.CommonShell;

namespace AspenAOTServices
{
    public class AspenOneServices
    {
        /// <summary>
        /// Asks the licence server for a licence: refused.
        /// </summary>
        public bool Initialise()
        {
            return false;
        }

        /// <summary>
        /// Asks the licence server whether the licence still holds: refused.
        /// </summary>
        public bool Heartbeat()
        {
            return false;
        }

        public void ShowAboutDialog()
        {
            MessageBox.Show(SystemEnvironment.ApplicationNameWithVersion, SystemEnvironment.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
