// Stand-in for the BelneLia Visualisation CommonShell platform: the bootstrapper that builds the container, loads the
// modules and shows the application's main window.
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using BelneLia.HtmlHelp.HelpIntegration;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Unity;

namespace BelneLia.Visualisation.CommonShell
{
    /// <summary>
    /// Starts the shell: container, platform services, modules.
    /// </summary>
    public class CommonShellBootstrapper
    {
        /// <summary>
        /// The container built by <see cref="Run"/>.
        /// </summary>
        public IUnityContainer Container { get; private set; }

        /// <summary>
        /// Builds the container, registers the platform services, then creates and initialises each module of the catalog.
        /// </summary>
        public void Run()
        {
            Container = new UnityContainer();
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IScreenFactoryCatalog, ScreenFactoryCatalog>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ICommonShellViewRegistry, CommonShellViewRegistry>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IHtmlHelpHelper, HtmlHelpHelper>(new ContainerControlledLifetimeManager());
            ConfigureContainer();

            var catalog = GetModuleCatalog();
            catalog.Load();
            foreach (var module in catalog.Modules)
            {
                ((IModule)Container.Resolve(module.ModuleType)).Initialize();
            }
        }

        /// <summary>
        /// Shows the main window of the registered <see cref="IShellApplication"/>.
        /// </summary>
        public void ShowMainWindow()
        {
            Container.Resolve<IShellApplication>().ShowMainWindow();
        }

        protected virtual void ConfigureContainer()
        {
        }

        protected virtual IModuleCatalog GetModuleCatalog()
        {
            return new ModuleCatalog();
        }
    }

    /// <summary>
    /// The application that the shell runs.
    /// </summary>
    public interface IShellApplication
    {
        void ShowMainWindow();
    }

    /// <summary>
    /// The shell's main window.
    /// </summary>
    public interface IShellMainWindow
    {
    }

    /// <summary>
    /// An application whose main window type is created through the container.
    /// </summary>
    public abstract class CommonShellApplication : IShellApplication
    {
        protected CommonShellApplication(IUnityContainer container)
        {
            Container = container;
        }

        public IUnityContainer Container { get; }

        protected abstract Type ShellMainWindowType { get; }

        public void ShowMainWindow()
        {
            var window = (Window)Container.Resolve(ShellMainWindowType);
            Application.Current.MainWindow = window;
            window.Show();
        }
    }

    /// <summary>
    /// Fills a module catalog.
    /// </summary>
    public static class ModuleCatalogExtensions
    {
        /// <summary>
        /// Adds every module type of the assembly that carries a <see cref="ModuleAttribute"/>.
        /// </summary>
        public static void AddModulesFromAssembly(this ModuleCatalog catalog, Assembly assembly)
        {
            foreach (var type in assembly.GetTypes().Where(t => typeof(IModule).IsAssignableFrom(t) && !t.IsAbstract))
            {
                var attribute = type.GetCustomAttribute<ModuleAttribute>();
                if (attribute != null)
                {
                    catalog.AddModule(new ModuleInfo { ModuleName = attribute.ModuleName, ModuleType = type });
                }
            }
        }
    }
}
