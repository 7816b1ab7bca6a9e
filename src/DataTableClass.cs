/*
 * Plain row shown in the activate list, holding a view model's id, display name, localized mode
 * label and file location, all freely settable.
 */
using System;

namespace BelneLia.GalvaLia.Shell
{
    public class DataTableClass
    {
        public DataTableClass() { }

        public DataTableClass(Guid id, string name, string mode, string location)
        {
            ID = id;
            Name = name;
            Mode = mode;
            Location = location;
        }
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Mode { get; set; }
        public string Location { get; set; }
    }
}
