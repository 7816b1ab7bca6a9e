/*
 * Drop-down content that lists the open view models as rows and reports the one the user
 * double-clicks. On each Loaded event it builds a DataTableClass for each view model of a known
 * type, holding its id, name, a localized mode label and a file location. The location is fetched
 * by running a command on the view model. The rows go into DataTables. A double-click writes the
 * first selected row into ActivateItem, which a one-way-to-source binding pushes into the
 * enclosing MainWindow's ActivateItem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using IS.Helper;
using BelneLia.GalvaLia.Infrastructure;
using BelneLia.GalvaLia.Localization;

namespace BelneLia.GalvaLia.Shell
{
    /// <summary>
    /// Interaction logic for ActivateMenuContent.xaml
    /// </summary>
    public partial class ActivateMenuContent : UserControl ,INotifyPropertyChanged
    {
        #region Private members
        /// <summary>
        /// Set once from the constructor argument and read each time the control loads.
        /// </summary>
        private ThreadSafeList<IAOTViewModel> _viewmodels = null;
        #endregion Private members

        #region Constructors

        public ActivateMenuContent(ThreadSafeList<IAOTViewModel> viewmodels)
        {
            InitializeComponent();

            Initialize(viewmodels);
        }

        private void Initialize(ThreadSafeList<IAOTViewModel> viewmodels)
        {
            //This purpose is to not show the context menu when we right click item in the listbox
            xdg.ContextMenuVisibility = System.Windows.Visibility.Collapsed;

            _viewmodels = viewmodels;

            Loaded += new RoutedEventHandler(ActivateMenuContent_Loaded);

            // OneWayToSource means setting ActivateItem here updates the ancestor MainWindow's
            // ActivateItem, and nothing flows back the other way. Without a MainWindow ancestor
            // the binding has no source to write to.
            SetBinding(ActivateItemProperty, new Binding(
                "ActivateItem")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(MainWindow)
                },
                Mode = BindingMode.OneWayToSource
            });
        }
        #endregion Constructors

        #region Public members
        public static readonly DependencyProperty DataTablesProperty = DependencyProperty.Register(
        "DataTables",
        typeof(List<DataTableClass>),
        typeof(ActivateMenuContent),
        new UIPropertyMetadata(null));
        public List<DataTableClass> DataTables              //Using a DependencyProperty as the backing store for Itemsource.  This enables animation, styling, binding, etc...
        {
            get => (List<DataTableClass>) GetValue(DataTablesProperty);
            set => SetValue(DataTablesProperty, value);
        }

        public static readonly DependencyProperty ActivateItemProperty =
        DependencyProperty.Register(
        "ActivateItem",
        typeof(DataTableClass),
        typeof(ActivateMenuContent));

        public DataTableClass ActivateItem
        {
            get => (DataTableClass) GetValue(ActivateItemProperty);
            set => SetValue(ActivateItemProperty, value);
        }
        #endregion Public members

        #region Event methods

        private void ActivateMenuContent_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded event, so the rows are rebuilt from the current view models
            // each time the control is loaded.
            DataTables = GetActivateProjects();

            // Also raises INotifyPropertyChanged for listeners of that interface; the dependency
            // property already notifies WPF bindings.
            NotifyPropertyChanged("DataTables");
        }

        //DoubleClick event handler for the Activate menu item within the drop down list
        void DataRecordPresenter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Returns without changing ActivateItem when nothing is selected.
                if (xdg.SelectedItems == null || !xdg.SelectedItems.Any() || xdg.SelectedItems.Records.Count == 0)
                {
                    return;
                }

                // Only the first selected record is used, and a record whose data item is not a
                // DataTableClass is ignored.
                if (xdg.SelectedItems.Records[0] is DataRecord dataRecord)
                {
                    var tableClass = dataRecord.DataItem as DataTableClass;
                    if (tableClass == null)
                    {
                        return;
                    }
                    ActivateItem = tableClass;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, leaving ActivateItem unchanged if they
                // occur before it is set.
                Injection.WriteLine(ex);
            }
        }
        #endregion Event methods

        #region Private functions
        private List<DataTableClass> GetActivateProjects()
        {
            List<DataTableClass> dtc = new List<DataTableClass>();

            // A null or empty view model list gives an empty, non-null list.
            if (_viewmodels == null || _viewmodels.Count == 0)
            {
                return dtc;
            }

            foreach (IAOTViewModel aot in _viewmodels)
            {
                string modeName = GetModeName(aot.Type);
                // View models whose type GetModeName does not know get an empty label and are left
                // out of the list.
                if (string.IsNullOrEmpty(modeName))
                {
                    continue;
                }
                dtc.Add(new DataTableClass()
                {
                    ID = aot.DataId,
                    Name = aot.Name,
                    Mode = modeName,
                    Location = GetFileLocation(aot)
                }
                );
            }
            return dtc;
        }

        /// <summary>
        /// Maps the four view model type names to their localized labels. Any other name, including
        /// null, gives an empty string.
        /// </summary>
        private string GetModeName(string type)
        {
            string modeName = "";
            switch (type)
            {
                case "AOTCommunicationViewModel":
                    modeName = AOTResource.MENU_MODULES_COMMUNICATION;
                    break;
                case "AOTEditorViewModel":
                    modeName = AOTResource.PLUGIN_EDITOR_NAME;
                    break;
                case "AOTRuntimeViewModel":
                    modeName = AOTResource.PLUGIN_RUNTIME_NAME;
                    break;
                case "AOTSequencerViewModel":
                    modeName = AOTResource.PLUGIN_SEQUENCER_NAME;
                    break;
                default:
                    break;
            }
            return modeName;
        }

        private string GetFileLocation(IAOTViewModel vm)
        {
            // The view model's type name is passed as the only parameter. The first result is
            // taken as the location when it is a non-empty string; otherwise an empty string is
            // returned. For example, no results, or a non-string first result, both give an empty
            // string.
            CommandComplexParameter param = new CommandComplexParameter();
            param.Parameters.Add(vm.Type);
            vm.RunCommand("GetFileLocation", param);
            if (param.Results.Count > 0)
            {
                var fileLocation = param.Results[0] as string;
                if (!string.IsNullOrEmpty(fileLocation))
                {
                    return fileLocation;
                }
            }

            return "";
        }
        #endregion Private functions

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

    }
}
