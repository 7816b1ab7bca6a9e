/*
 * Empty event data raised by Configuration.Save after the configuration is written and reloaded.
 */
using System;

namespace BelneLia.GalvaLia.Shell
{
    public class ConfigurationSavedEventArgs : EventArgs
    {
        #region Constructors

        public ConfigurationSavedEventArgs()
            : base()
        {
        }
        #endregion
    }
}
