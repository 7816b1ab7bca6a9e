// Stand-in for the BelneLia HTML help integration: opens a topic's page from the help folder when it is there.
using System.Diagnostics;
using System.IO;

namespace BelneLia.HtmlHelp.HelpIntegration
{
    public interface IHtmlHelpHelper
    {
        void InitHtmlHelpSystem(string product, string displayVersion, string internalVersion, string helpFilePath);

        /// <summary>
        /// Opens the page of a topic; the index page for no topic.
        /// </summary>
        void ShowHelpTopic(string topicId);

        void HtmlHelpDispose();
    }

    public class HtmlHelpHelper : IHtmlHelpHelper
    {
        private string _helpFolder;

        public void InitHtmlHelpSystem(string product, string displayVersion, string internalVersion, string helpFilePath)
        {
            _helpFolder = helpFilePath;
        }

        public void ShowHelpTopic(string topicId)
        {
            if (_helpFolder == null)
            {
                return;
            }
            var page = Path.Combine(_helpFolder, (string.IsNullOrEmpty(topicId) ? "index" : topicId) + ".htm");
            if (File.Exists(page))
            {
                Process.Start(page);
            }
        }

        public void HtmlHelpDispose()
        {
            _helpFolder = null;
        }
    }
}
