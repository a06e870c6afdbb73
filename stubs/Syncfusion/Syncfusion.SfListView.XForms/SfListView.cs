// Stand-in for Syncfusion's SfListView (assembly Syncfusion.SfListView.XForms) and its DataSource.
// A StackLayout that builds one child view per item of ItemsSource from ItemTemplate, after the
// DataSource's filter, sort and grouping; the host taps or holds an item through TapItem/HoldItem.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.DataSource;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum ItemType { Record, Header, Footer, GroupHeader, LoadMore }
    public enum SelectionMode { None, Single, SingleDeselect, Multiple }
    public enum AutoFitMode { None, Height, DynamicHeight }
    public enum ScrollToPosition { MakeVisible, Start, Center, End }
    public enum Orientation { Vertical, Horizontal }

    public class ItemTappedEventArgs : EventArgs
    {
        public object ItemData { get; set; }
        public ItemType ItemType { get; set; }
    }

    public delegate void ItemTappedEventHandler(object sender, ItemTappedEventArgs e);

    public class ItemHoldingEventArgs : EventArgs
    {
        public object ItemData { get; set; }
        public ItemType ItemType { get; set; }
    }

    public class LayoutBase
    {
        /// <summary>
        /// Empty in this stub, so nothing scrolls. Syncfusion's layout scrolls the list to bring
        /// the row at rowIndex into view.
        /// </summary>
        public void ScrollToRowIndex(int rowIndex, ScrollToPosition position, bool disableAnimation) { }
    }

    public class LinearLayout : LayoutBase { }

    public class GridLayout : LayoutBase
    {
        /// <summary>
        /// Ignored here, so every child still goes in the single column of the StackLayout.
        /// Syncfusion's GridLayout puts SpanCount items in each row.
        /// </summary>
        public int SpanCount { get; set; } = 1;
    }

    /// <summary>What a group header is bound to.</summary>
    public class GroupResult
    {
        /// <summary>
        /// Only Key and Items exist here. A group header template bound to Count, which
        /// Syncfusion's GroupResult has, finds nothing.
        /// </summary>
        public object Key { get; set; }
        public IList<object> Items { get; set; }
    }

    public class SfListView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfListView), null, propertyChanged: (b, o, n) => ((SfListView)b).OnItemsSourceChanged(o, n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null, propertyChanged: Rebuild);
        public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(SfListView), null, propertyChanged: Rebuild);
        public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfListView), null, propertyChanged: Rebuild);
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SfListView), SelectionMode.Single);
        public static readonly BindableProperty AutoFitModeProperty = BindableProperty.Create(nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), AutoFitMode.None);
        public static readonly BindableProperty ItemSpacingProperty = BindableProperty.Create(nameof(ItemSpacing), typeof(Thickness), typeof(SfListView), default(Thickness));
        public static readonly BindableProperty SelectionBackgroundColorProperty = BindableProperty.Create(nameof(SelectionBackgroundColor), typeof(Color), typeof(SfListView), Color.Default);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay);

        static void Rebuild(BindableObject b, object o, object n) => ((SfListView)b).RefreshView();

        public SfListView()
        {
            Spacing = 0;
            DataSource = new DataSource.DataSource();
            DataSource.Changed += (s, e) => RefreshView();
        }

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public AutoFitMode AutoFitMode { get => (AutoFitMode)GetValue(AutoFitModeProperty); set => SetValue(AutoFitModeProperty, value); }
        /// <summary>
        /// Read nowhere in this stub, so items sit with no gap. Syncfusion's list puts this
        /// thickness around each item.
        /// </summary>
        public Thickness ItemSpacing { get => (Thickness)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
        /// <summary>
        /// Not applied here, so the selected row looks the same as the others. Syncfusion's list
        /// paints it with this colour.
        /// </summary>
        public Color SelectionBackgroundColor { get => (Color)GetValue(SelectionBackgroundColorProperty); set => SetValue(SelectionBackgroundColorProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        /// <summary>
        /// Ignored here, so each row takes the height of its content. Syncfusion's list uses this
        /// size for its rows when AutoFitMode is None.
        /// </summary>
        public double ItemSize { get; set; } = 40;
        public bool IsScrollBarVisible { get; set; } = true;
        public bool IsScrollingEnabled { get; set; } = true;
        public bool AllowGroupExpandCollapse { get; set; }
        /// <summary>
        /// Ignored here. Syncfusion's list shows a busy indicator while this is true.
        /// </summary>
        public bool IsBusy { get; set; }
        public LayoutBase LayoutManager { get; set; } = new LinearLayout();
        public DataSource.DataSource DataSource { get; }

        public event ItemTappedEventHandler ItemTapped;
        public event EventHandler<ItemHoldingEventArgs> ItemHolding;

        /// <summary>The items shown now, in their order (after filter, sort and grouping).</summary>
        public IReadOnlyList<object> DisplayItems => displayItems;
        List<object> displayItems = new List<object>();
        /// <summary>The group keys shown now; empty without grouping.</summary>
        public IReadOnlyList<GroupResult> Groups => groups;
        List<GroupResult> groups = new List<GroupResult>();
        bool collapsed;
        /// <summary>Groups the user opened or closed against <see cref="collapsed"/>, by key.</summary>
        readonly HashSet<object> toggled = new HashSet<object>();

        void OnItemsSourceChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged n) n.CollectionChanged += OnCollectionChanged;
            RefreshView();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Device.PlatformServices != null && Device.PlatformServices.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(RefreshView);
            else
                RefreshView();
        }

        public void ExpandAll() { collapsed = false; toggled.Clear(); RefreshView(); }
        public void CollapseAll() { collapsed = true; toggled.Clear(); RefreshView(); }

        /// <summary>Builds the children again from the items.</summary>
        public void RefreshView()
        {
            IEnumerable<object> items = (ItemsSource as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();
            if (DataSource.Filter != null)
                items = items.Where(i => DataSource.Filter(i));
            foreach (var sort in DataSource.SortDescriptors.Reverse())
            {
                Func<object, object> key = i => ReadProperty(i, sort.PropertyName);
                items = sort.Direction == ListSortDirection.Ascending ? items.OrderBy(key, Comparer<object>.Default) : items.OrderByDescending(key, Comparer<object>.Default);
            }
            List<object> list = items.ToList();
            groups = new List<GroupResult>();
            displayItems = new List<object>();
            ItemTypes.Clear();
            var views = new List<View>();
            if (HeaderTemplate != null)
                views.Add(Create(HeaderTemplate, BindingContext, ItemType.Header));
            var group = DataSource.GroupDescriptors.FirstOrDefault();
            if (group == null)
            {
                AddRecords(list, views);
            }
            else
            {
                Func<object, object> key = group.KeySelector ?? (i => ReadProperty(i, group.PropertyName));
                foreach (var g in list.GroupBy(key))
                {
                    var result = new GroupResult { Key = g.Key, Items = g.ToList() };
                    groups.Add(result);
                    if (GroupHeaderTemplate != null)
                        views.Add(Create(GroupHeaderTemplate, result, ItemType.GroupHeader));
                    if (collapsed == toggled.Contains(g.Key))
                        AddRecords(result.Items, views);
                }
            }
            Children.Clear();
            foreach (var v in views)
                Children.Add(v);
        }

        void AddRecords(IEnumerable<object> records, List<View> views)
        {
            foreach (var item in records)
            {
                displayItems.Add(item);
                if (ItemTemplate != null)
                    views.Add(Create(ItemTemplate, item, ItemType.Record));
            }
        }

        View Create(DataTemplate template, object context, ItemType type)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(context, this);
            object content = template.CreateContent();
            View view = content is ViewCell cell ? cell.View : content as View ?? new Label { Text = content?.ToString() };
            view.BindingContext = context;
            ItemTypes[view] = type;
            return view;
        }

        /// <summary>The kind of row each child stands for (record, header, group header).</summary>
        public Dictionary<View, ItemType> ItemTypes { get; } = new Dictionary<View, ItemType>();

        static object ReadProperty(object item, string name)
        {
            if (item == null || string.IsNullOrEmpty(name)) return null;
            var p = item.GetType().GetProperty(name);
            if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(item);
            var indexer = item.GetType().GetProperty("Item", new[] { typeof(string) });
            return indexer?.GetValue(item, new object[] { name });
        }

        /// <summary>The user taps the row of this item.</summary>
        public void TapItem(object item, ItemType type = ItemType.Record)
        {
            // Every mode but None just sets SelectedItem to the tapped record here. In
            // Syncfusion's list, SingleDeselect clears the selection on a second tap of the same
            // item, and Multiple adds items to a collection of selected items.
            if (type == ItemType.Record && SelectionMode != SelectionMode.None)
                SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs { ItemData = item, ItemType = type });
            if (type == ItemType.GroupHeader && AllowGroupExpandCollapse && item is GroupResult group)
            {
                if (!toggled.Remove(group.Key)) toggled.Add(group.Key);
                RefreshView();
            }
        }

        /// <summary>The user holds the row of this item.</summary>
        public void HoldItem(object item, ItemType type = ItemType.Record)
        {
            ItemHolding?.Invoke(this, new ItemHoldingEventArgs { ItemData = item, ItemType = type });
        }
    }
}

namespace Syncfusion.DataSource
{
    public enum ListSortDirection { Ascending, Descending }

    public class GroupDescriptor
    {
        public string PropertyName { get; set; }
        public Func<object, object> KeySelector { get; set; }
    }

    public class SortDescriptor
    {
        public string PropertyName { get; set; }
        public ListSortDirection Direction { get; set; }
    }

    public class DataSource
    {
        public DataSource()
        {
            GroupDescriptors.CollectionChanged += (s, e) => Changed?.Invoke(this, EventArgs.Empty);
            SortDescriptors.CollectionChanged += (s, e) => Changed?.Invoke(this, EventArgs.Empty);
        }

        public Predicate<object> Filter { get; set; }
        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<GroupDescriptor>();
        public ObservableCollection<SortDescriptor> SortDescriptors { get; } = new ObservableCollection<SortDescriptor>();
        internal event EventHandler Changed;

        public void RefreshFilter() => Changed?.Invoke(this, EventArgs.Empty);
    }
}

namespace Syncfusion.DataSource.Extensions { internal static class NamespacePlaceholder { } }
namespace Syncfusion.ListView.XForms.Control { internal static class NamespacePlaceholder { } }
namespace Syncfusion.ListView.XForms.Control.Helpers { internal static class NamespacePlaceholder { } }
namespace Syncfusion.SfListView.XForms { internal static class NamespacePlaceholder { } }
