using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Infragistics.Windows.DataPresenter;

namespace IS.Controls
{
    /// <summary>
    /// The data grid of the program.
    /// </summary>
    public class ISXamDataGrid : XamDataGrid
    {
        /// <summary>
        /// Whether a right click shows the context menu.
        /// </summary>
        public Visibility ContextMenuVisibility
        {
            get { return ContextMenuService.GetIsEnabled(this) ? Visibility.Visible : Visibility.Collapsed; }
            set { ContextMenuService.SetIsEnabled(this, value == Visibility.Visible); }
        }
    }

    /// <summary>
    /// A toggle button of a ribbon group.
    /// </summary>
    public class AOTRibbonToggleButton : ToggleButton
    {
    }

    /// <summary>
    /// Shows an element for true, collapses it otherwise.
    /// </summary>
    public class BoolToVisibilityCollapsedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool shown && shown ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility visibility && visibility == Visibility.Visible;
        }
    }
}
