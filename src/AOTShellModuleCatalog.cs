/*
 * Module catalog that registers modules from its own assembly, then from each extra assembly path,
 * and only then runs the base configuration load.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using BelneLia.GalvaLia.Localization;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Modularity;

namespace BelneLia.GalvaLia.Shell
{
    internal class AOTShellModuleCatalog : ConfigurationModuleCatalog
    {
        public List<string> AdditionalAssemblies { get; } = new List<string>();
        public AOTShellModuleCatalog()
        {
        }

        protected override void InnerLoad()
        {
            this.AddModulesFromAssembly(GetType().Assembly);

            foreach (var assemblyPath in AdditionalAssemblies)
            {
                try
                {
                    // Assembly.LoadFile needs an absolute path. If one path fails, an error box is
                    // shown and the loop moves on to the next path.
                    var assembly = Assembly.LoadFile(assemblyPath);
                    this.AddModulesFromAssembly(assembly);
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message, AOTResource.PROGRAM_NAME, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            base.InnerLoad();
        }
    }
}
