/*
 * Bootstrapper that hands the base shell its own AOTShellModuleCatalog; ConfigureContainer only
 * defers to the base. Because the catalog is public, callers can add assemblies to it before it
 * loads.
 */
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Modularity;

namespace BelneLia.GalvaLia.Shell
{
    internal class AOTShellBootstrapper : CommonShellBootstrapper
    {
        public AOTShellModuleCatalog ModuleCatalog { get; } = new AOTShellModuleCatalog();

        public AOTShellBootstrapper()
        {
        }

        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();
        }

        protected override IModuleCatalog GetModuleCatalog()
        {
            return ModuleCatalog;
        }
    }
}
