/*
 * Shell application whose main window type is MainWindow. When built without a container, it reads
 * the process command line into two properties: a /new flag and a file path. The container
 * constructor leaves both unset.
 */
using System.Globalization;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Unity;

namespace BelneLia.GalvaLia.Shell
{
    internal class AOTApplication : CommonShellApplication
    {
        public AOTApplication() : base(null)
        {
            ProcessCommandLine();
        }

        public AOTApplication(IUnityContainer container) : base(container)
        {
        }

        protected override System.Type ShellMainWindowType => typeof(MainWindow);

        private void ProcessCommandLine()
        {
            string[] args = System.Environment.GetCommandLineArgs();
            foreach (string x in args)
            {
                // args[0] is the program path, and any argument equal to it is skipped as well.
                if (x == args[0]) continue;

                if (string.Compare(x, "/new", true, CultureInfo.InvariantCulture) == 0)
                    OpenNewArgument = true;

                else if (x.Length > 0 && x[0] != '/' && x[0] != '-')
                    FileArgument = x;
            }
        }

        /// <summary>
        /// Stays null unless /new is given, and nothing here sets it to false. For FileArgument the
        /// last qualifying argument wins.
        /// </summary>
        public bool? OpenNewArgument { get; set; }

        public string FileArgument { get; set; }
    }
}
