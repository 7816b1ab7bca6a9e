/*
 * Registers this module's shell types when the module system calls Initialize. The constructor
 * only stores the injected container and screen catalog, so nothing is resolvable until Initialize
 * has run. After that, the shell can resolve its application and main window through the
 * container, and open the four AOT screens by their factory keys.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Unity;
using BelneLia.Visualisation.CommonShell;
using BelneLia.GalvaLia.Infrastructure;


namespace BelneLia.GalvaLia.Shell
{
    [Module(ModuleName = "AspenAOT")]
    public class Module : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IScreenFactoryCatalog _screenFactoryCatalog;
        private readonly ICommonShellViewRegistry _viewRegistry;

        public Module(IUnityContainer container, IScreenFactoryCatalog screenFactoryCatalog, ICommonShellViewRegistry viewRegistry)
        {
            _container = container;
            _screenFactoryCatalog = screenFactoryCatalog;
            _viewRegistry = viewRegistry;
        }

        public void Initialize()
        {
            // ContainerControlledLifetimeManager makes every resolve of IShellApplication return
            // one shared AOTApplication, while MainWindow, registered without a lifetime manager,
            // gets a fresh instance per resolve.
            _container.RegisterType<IShellApplication, AOTApplication>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IShellMainWindow, MainWindow>();
            _screenFactoryCatalog.RegisterScreenFactory(AOTHomeScreen.FactoryKey, typeof(AOTHomeScreen));
            _screenFactoryCatalog.RegisterScreenFactory(AOTLogScreen.FactoryKey, typeof(AOTLogScreen));
            _screenFactoryCatalog.RegisterScreenFactory(AOTUserRolesScreen.FactoryKey, typeof(AOTUserRolesScreen));
            _screenFactoryCatalog.RegisterScreenFactory(AOTConfigurationScreen.FactoryKey, typeof(AOTConfigurationScreen));
            // Both view models are named registrations of IAOTViewModel so they can coexist;
            // resolving "AOTSessionManager" yields one shared instance, and "AOTSession" a new one
            // each time.
            _container.RegisterType<IAOTViewModel, AOTSessionManager>("AOTSessionManager", new ContainerControlledLifetimeManager());
            _container.RegisterType<IAOTViewModel, AOTSession>("AOTSession");
        }
    }
}
