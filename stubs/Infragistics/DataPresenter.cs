// Stand-in for the Infragistics WPF data grid: a read-only WPF DataGrid whose rows are record presenters.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// A grid of the items of its data source.
    /// </summary>
    public class XamDataGrid : DataGrid
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            "DataSource", typeof(IEnumerable), typeof(XamDataGrid),
            new PropertyMetadata(null, (d, e) => ((XamDataGrid)d).ItemsSource = (IEnumerable)e.NewValue));

        public XamDataGrid()
        {
            IsReadOnly = true;
        }

        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        /// <summary>
        /// The selected records.
        /// </summary>
        public new SelectedItemHolder SelectedItems => new SelectedItemHolder(base.SelectedItems.Cast<object>().Select(item => new DataRecord { DataItem = item }).ToList());

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DataRecordPresenter();
        }
    }

    /// <summary>
    /// The grid's selection.
    /// </summary>
    public class SelectedItemHolder : IEnumerable<DataRecord>
    {
        public SelectedItemHolder(List<DataRecord> records)
        {
            Records = records;
        }

        public List<DataRecord> Records { get; }

        public IEnumerator<DataRecord> GetEnumerator() => Records.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => Records.GetEnumerator();
    }

    /// <summary>
    /// A row of the grid.
    /// </summary>
    public class DataRecord
    {
        public object DataItem { get; set; }
    }

    /// <summary>
    /// The element that shows a record.
    /// </summary>
    public class DataRecordPresenter : DataGridRow
    {
    }
}
