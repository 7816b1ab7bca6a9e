// Stand-in for the simulator plug-ins (editor, runtime, sequencer, communication and OPC server), which are products
// of their own: it answers the shell's requests to open or create a case by showing the case file's text in a
// document screen, so that the shell's menus, save, close, activate and recent files run through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using BelneLia.GalvaLia.Infrastructure;
using BelneLia.GalvaLia.Infrastructure.Event;
using BelneLia.Visualisation.CommonShell;
using IS.Core;
using IS.Helper;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Microsoft.Win32;

namespace GalvaLia.Plugins
{
    /// <summary>
    /// The plug-in: its New and Open menu entries, and the screens it opens on request.
    /// </summary>
    public class SimulatorPlugin : IPlugin
    {
        const string CaseFilter = "GalvaLia files (*.aot)|*.aot|Inprocess files (*.iis)|*.iis|All files (*.*)|*.*";
        const string SequenceFilter = "Sequences (*.xml)|*.xml|All files (*.*)|*.*";

        /// <summary>
        /// The view model's type and the recent-file type of each screen type this plug-in opens.
        /// </summary>
        static readonly Dictionary<string, (string ViewModelType, HistoryObj.HistoryType HistoryType)> Modes =
            new Dictionary<string, (string, HistoryObj.HistoryType)>
            {
                ["AOTEditScreen"] = ("AOTEditorViewModel", HistoryObj.HistoryType.Edit),
                ["AOTRuntimeScreen"] = ("AOTRuntimeViewModel", HistoryObj.HistoryType.Runtime),
                ["AOTSequencerScreen"] = ("AOTSequencerViewModel", HistoryObj.HistoryType.Seq),
                ["AOTCommunicationScreen"] = ("AOTCommunicationViewModel", HistoryObj.HistoryType.Communication),
                ["AOTOpcServerScreen"] = ("AOTOpcServerViewModel", HistoryObj.HistoryType.OPCServer)
            };

        private readonly IUnityContainer _container;
        private readonly IEventAggregator _eventAggregator;

        public SimulatorPlugin(IUnityContainer container, IEventAggregator eventAggregator)
        {
            _container = container;
            _eventAggregator = eventAggregator;
            container.Resolve<IScreenFactoryCatalog>().RegisterScreenFactory(CaseScreen.FactoryKey, typeof(CaseScreen));
            eventAggregator.GetEvent<AOTOpenPlugInScreenEvent>().Subscribe(OpenScreen);

            MenuItems.Add(new MenuContainer
            {
                GroupID = "MENU_NEW",
                SubGroupID = "MENU_NEW_CASE",
                HeaderID = "PLUGIN_EDITOR_NAME",
                Plugin = this,
                Click = (sender, e) => Publish("AOTEditScreen", "", "NewProject")
            });
            AddOpenMenu("PLUGIN_EDITOR_NAME", 0, "AOTEditScreen", "NewProject", CaseFilter);
            AddOpenMenu("PLUGIN_RUNTIME_NAME", 1, "AOTRuntimeScreen", "OPEN", CaseFilter);
            AddOpenMenu("PLUGIN_SEQUENCER_NAME", 2, "AOTSequencerScreen", "OPENRECENT", SequenceFilter);
        }

        public Guid ID => new Guid("2AFA537D-A907-4290-A236-A4E5145B9F07");

        public MenusContainer MenuItems { get; } = new MenusContainer();

        public IConfiguration Configuration => null;

        private void AddOpenMenu(string headerId, int order, string screenType, string commandParameter, string filter)
        {
            MenuItems.Add(new MenuContainer
            {
                GroupID = "MENU_OPEN",
                SubGroupID = "MENU_OPEN_CASE",
                HeaderID = headerId,
                Order = order,
                Plugin = this,
                Click = (sender, e) =>
                {
                    var fileDialog = new OpenFileDialog { Filter = filter, InitialDirectory = ApplicationSessionInformation.ProjectsPath };
                    if (fileDialog.ShowDialog() == true)
                    {
                        Publish(screenType, fileDialog.FileName, commandParameter);
                    }
                }
            });
        }

        private void Publish(string screenType, string parameter, string commandParameter)
        {
            _eventAggregator.GetEvent<AOTOpenPlugInScreenEvent>().Publish(new AOTOpenPlugInScreenEventArgs
            {
                ScreenType = screenType,
                Parameter = parameter,
                CommandParameter = commandParameter
            });
        }

        /// <summary>
        /// Opens the request's file, or a new case when it names none, in a document screen of the default session.
        /// </summary>
        private void OpenScreen(AOTOpenPlugInScreenEventArgs args)
        {
            if (args.ScreenType == null || !Modes.TryGetValue(args.ScreenType, out var mode))
            {
                return;
            }
            try
            {
                var filePath = string.IsNullOrEmpty(args.Parameter) ? null : Path.GetFullPath(args.Parameter);
                var session = _container.Resolve<IAOTViewModel>("AOTSessionManager").GetDataObject("DefaultSession") as IAOTViewModel;
                var document = new CaseViewModel(mode.ViewModelType, mode.HistoryType, filePath, session, _eventAggregator);
                session?.RunCommand("AddDocument", document);

                if (filePath != null)
                {
                    ApplicationSessionInformation.History.AddFile(new HistoryObj { FilePath = filePath, Type = mode.HistoryType });
                    ApplicationSessionInformation.History.Serialize(Path.Combine(ApplicationSessionInformation.StorePath, "HistoryFiles.set"));
                }
                if (args.ScreenType == "AOTRuntimeScreen")
                {
                    ApplicationSessionInformation.AnyJobMade = true;
                }

                _eventAggregator.GetEvent<ShowScreenEvent>().Publish(new ShowScreenEventArgs
                {
                    ScreenFactoryKey = CaseScreen.FactoryKey,
                    ScreenSubject = new AOTPlugInScreenSubject { Parameter = document },
                    CreateNewTab = true,
                    InitialLocation = ScreenLocation.Document
                });
            }
            catch (Exception ex)
            {
                Injection.WriteLine(ex);
                MessageBox.Show(ex.Message, BelneLia.GalvaLia.Localization.AOTResource.PROGRAM_NAME, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
