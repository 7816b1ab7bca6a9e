using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IS.Core;
using IS.Helper;
using Microsoft.Practices.Unity;
using DependencyAttribute = Unity.DependencyAttribute;

namespace BelneLia.GalvaLia.Infrastructure
{
    /// <summary>
    /// A plug-in: a module of the simulator with its menu entries and its configuration page.
    /// </summary>
    public interface IPlugin
    {
        Guid ID { get; }

        MenusContainer MenuItems { get; }

        IConfiguration Configuration { get; }
    }

    public class AvailablePlugin
    {
        public string AssemblyPath { get; set; }

        public IPlugin Instance { get; set; }
    }

    /// <summary>
    /// Finds the plug-ins installed in the Plugins folder beside the program.
    /// </summary>
    public class PluginServices
    {
        [Dependency]
        public IUnityContainer Container { get; set; }

        public List<AvailablePlugin> AvailablePlugins { get; } = new List<AvailablePlugin>();

        /// <summary>
        /// Makes, through the container, each plug-in class of each assembly of the Plugins folder.
        /// </summary>
        public void FindPlugins()
        {
            AvailablePlugins.Clear();
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins");
            if (!Directory.Exists(folder))
            {
                return;
            }
            foreach (var file in Directory.GetFiles(folder, "*.dll"))
            {
                try
                {
                    foreach (var type in Assembly.LoadFrom(file).GetTypes().Where(t => typeof(IPlugin).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract))
                    {
                        AvailablePlugins.Add(new AvailablePlugin { AssemblyPath = file, Instance = (IPlugin)Container.Resolve(type) });
                    }
                }
                catch (Exception ex)
                {
                    Injection.WriteLine(ex);
                }
            }
        }
    }
}
