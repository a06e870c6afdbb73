// Stand-in for Syncfusion's SfDataGrid and SfDataPager (assembly Syncfusion.SfDataGrid.XForms): the
// grid keeps its columns and rows (after its view's filter) for the host to print; the pager cuts
// its source into pages and moves between them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public enum ColumnSizer { None, Auto, Star, LastColumnFill }
    public enum VerticalOverScrollMode { Bounce, None }

    public class GridColumn : BindableObject
    {
        public string MappingName { get; set; }
        public string HeaderText { get; set; }
        public FontAttributes HeaderFontAttribute { get; set; }
        public double HeaderCellTextSize { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public double Width { get; set; }
    }

    public class GridTemplateColumn : GridColumn
    {
        public DataTemplate CellTemplate { get; set; }
    }

    public class DataGridStyle
    {
        public Color HeaderBackgroundColor { get; set; }
        public Color HeaderForegroundColor { get; set; }
    }

    /// <summary>The grid's view of its rows: a filter over ItemsSource, read live.</summary>
    public class GridCollectionView
    {
        public Predicate<object> Filter { get; set; }
        /// <summary>
        /// Empty here. Rows applies Filter on every read, so a new filter takes effect at once.
        /// Syncfusion's grid applies a changed Filter only when this is called.
        /// </summary>
        public void RefreshFilter(bool refreshView = true) { }
    }

    public class SfDataGrid : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfDataGrid), null);
        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();
        public GridCollectionView View { get; } = new GridCollectionView();
        /// <summary>
        /// Nothing in this stub builds columns from the items, whatever this is set to.
        /// Syncfusion's grid adds a column for each public property of the items when this is true.
        /// </summary>
        public bool AutoGenerateColumns { get; set; }
        public bool AllowSorting { get; set; }
        public bool AllowDraggingColumn { get; set; }
        public bool AllowResizingColumn { get; set; }
        public ColumnSizer ColumnSizer { get; set; }
        public VerticalOverScrollMode VerticalOverScrollMode { get; set; }
        public bool HorizontalScrollBarVisibility { get; set; }
        public bool VerticalScrollBarVisibility { get; set; }
        public DataGridStyle GridStyle { get; set; } = new DataGridStyle();
        public double HeaderRowHeight { get; set; }
        public int FrozenRowsCount { get; set; }
        public int FrozenColumnsCount { get; set; }

        /// <summary>The rows shown now.</summary>
        public IReadOnlyList<object> Rows =>
            ((ItemsSource as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>()).Where(r => View.Filter == null || View.Filter(r)).ToList();
    }
}

namespace Syncfusion.SfDataGrid.XForms.DataPager
{
    public enum ButtonShape { Rectangle, Circle }

    public class AppearanceManager
    {
        public virtual Color GetNumericButtonSelectionBackgroundColor() => Color.Default;
    }

    public class SfDataPager : View
    {
        object source;
        int pageIndex;
        readonly ObservableCollection<object> paged = new ObservableCollection<object>();

        public object Source { get => source; set { source = value; MoveToPage(0); } }
        /// <summary>The rows of the page shown: one collection, refilled when the page changes.</summary>
        public object PagedSource => paged;
        public int PageSize { get; set; } = 10;
        public int PageCount { get; set; }
        public int PageIndex => pageIndex;
        public AppearanceManager AppearanceManager { get; set; }
        public double ButtonSize { get; set; }
        public ButtonShape ButtonShape { get; set; }
        public double ButtonCornerRadius { get; set; }
        public double ButtonFontSize { get; set; }

        /// <summary>The pages the source fills.</summary>
        public int Pages => Math.Max(1, (int)Math.Ceiling((((source as IEnumerable)?.Cast<object>().Count()) ?? 0) / (double)Math.Max(1, PageSize)));

        /// <summary>Shows page <paramref name="index"/> (from 0).</summary>
        public void MoveToPage(int index)
        {
            pageIndex = Math.Max(0, Math.Min(index, Pages - 1));
            var rows = (source as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();
            paged.Clear();
            foreach (var row in rows.Skip(pageIndex * PageSize).Take(PageSize)) paged.Add(row);
        }
    }
}
