using System;
using System.Collections.Generic;

namespace IS.Helper.Models.Classes
{
    /// <summary>
    /// The recent files, newest first, one entry per path and type.
    /// </summary>
    public class HistoryFiles
    {
        private List<HistoryObj> _files = new List<HistoryObj>();

        /// <summary>
        /// Set when the application exits.
        /// </summary>
        public bool IsAppExit { get; set; }

        public List<HistoryObj> GetFiles()
        {
            return new List<HistoryObj>(_files);
        }

        /// <summary>
        /// Puts the file first, in place of an entry with the same path and type.
        /// </summary>
        public void AddFile(HistoryObj file)
        {
            _files.RemoveAll(f => f.Type == file.Type && string.Equals(f.FilePath, file.FilePath, StringComparison.OrdinalIgnoreCase));
            _files.Insert(0, file);
        }

        public void Serialize(string path)
        {
            XmlFile.Save(path, _files);
        }

        /// <summary>
        /// Reads the files saved at the path; none when nothing is saved there.
        /// </summary>
        public void Deserialize(string path)
        {
            _files = XmlFile.Load<List<HistoryObj>>(path) ?? new List<HistoryObj>();
        }
    }
}
