/*
 * Extension methods for a XamRibbon that find tabs by their Name and add a ribbon group to them.
 */
using Infragistics.Windows.Ribbon;

namespace BelneLia.GalvaLia.Shell
{
    public static class RibbonExtension
    {
        public static void ResetRibbon(this XamRibbon ribbon, string tabitemname)
        {
        }

        public static void AddGroup(this XamRibbon ribbon, string tabitemname, RibbonGroup group)
        {
            foreach (RibbonTabItem tab in ribbon.Tabs)
            {
                // The match is case-sensitive and the loop does not stop at the first hit, so no
                // match adds nothing.
                if (string.Equals(tab.Name, tabitemname))
                {
                    tab.RibbonGroups.Add(group);
                }
            }
        }


    }
}
