// Stand-in for the Composite Application Library (Prism 2) modularity: modules and the catalog that lists them.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Modularity
{
    /// <summary>
    /// A module of the application, initialised once at start.
    /// </summary>
    public interface IModule
    {
        void Initialize();
    }

    /// <summary>
    /// Marks a class as a module and names it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }

    /// <summary>
    /// What a catalog holds of a module.
    /// </summary>
    public class ModuleInfo
    {
        public string ModuleName { get; set; }

        public Type ModuleType { get; set; }
    }

    /// <summary>
    /// The list of the application's modules.
    /// </summary>
    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        void AddModule(ModuleInfo moduleInfo);

        void Load();
    }

    /// <summary>
    /// A catalog kept in memory.
    /// </summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules => _modules;

        public void AddModule(ModuleInfo moduleInfo)
        {
            _modules.Add(moduleInfo);
        }

        /// <summary>
        /// Fills the catalog.
        /// </summary>
        public void Load()
        {
            InnerLoad();
        }

        protected virtual void InnerLoad()
        {
        }
    }

    /// <summary>
    /// A catalog filled from the application's configuration file: this configuration names no modules.
    /// </summary>
    public class ConfigurationModuleCatalog : ModuleCatalog
    {
    }
}
