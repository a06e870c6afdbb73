// Stand-in for Syncfusion's SfTabView (assembly Syncfusion.SfTabView.XForms): a tab strip whose
// selected item's Content is shown; every item's Content gets the tab view's binding context;
// setting SelectedIndex raises SelectionChanged.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public enum SelectionIndicatorPosition { Top, Bottom, Fill }
    public enum DisplayMode { Text, Image, ImageWithText, NoHeader }
    public enum TabHeaderPosition { Top, Bottom }
    public enum TabWidthMode { Default, BasedOnText }

    public class SelectionIndicatorSettings : BindableObject
    {
        public Color Color { get; set; }
        public SelectionIndicatorPosition Position { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public int Index { get; set; }
    }

    [ContentProperty(nameof(Content))]
    public class SfTabItem : BindableObject
    {
        public string Title { get; set; }
        public Color TitleFontColor { get; set; }
        public Color SelectionColor { get; set; }
        public string TitleFontFamily { get; set; }
        public double TitleFontSize { get; set; }
        public ImageSource ImageIcon { get; set; }
        View content;
        /// <summary>A new content shows at once when its tab is the selected one.</summary>
        public View Content { get => content; set { content = value; OnPropertyChanged(); } }
        public View HeaderContent { get; set; }
    }

    public class TabItemCollection : ObservableCollection<SfTabItem> { }

    [ContentProperty(nameof(Items))]
    public class SfTabView : ContentView
    {
        TabItemCollection items;
        int selectedIndex;

        public SfTabView() { Items = new TabItemCollection(); }

        public TabItemCollection Items
        {
            get => items;
            set
            {
                if (items != null) items.CollectionChanged -= OnItemsChanged;
                items = value ?? new TabItemCollection();
                items.CollectionChanged += OnItemsChanged;
                ShowSelected();
            }
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (SfTabItem item in e.NewItems ?? new SfTabItem[0]) item.PropertyChanged += (o, a) => ShowSelected();
            ShowSelected();
        }

        /// <summary>
        /// Unlike Syncfusion's bindable SelectedIndex, this is a plain property, so a binding
        /// cannot drive it; only setting it in code changes the shown tab.
        /// </summary>
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (value == selectedIndex) return;
                selectedIndex = value;
                ShowSelected();
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs { Index = value });
            }
        }

        /// <summary>Every item's content gets the tab view's binding context, the shown one as the others.</summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ShowSelected();
        }

        void ShowSelected()
        {
            foreach (var item in items)
                if (item.Content != null) SetInheritedBindingContext(item.Content, BindingContext);
            var content = selectedIndex >= 0 && selectedIndex < items.Count ? items[selectedIndex].Content : null;
            if (!ReferenceEquals(Content, content)) Content = content;
        }

        /// <summary>
        /// Nothing reads the header settings from here down, so this stub draws no tab strip,
        /// whereas Syncfusion's SfTabView shows a header for each item.
        /// </summary>
        public double TabHeight { get; set; }
        public bool EnableSwiping { get; set; }
        public Color TabHeaderBackgroundColor { get; set; }
        public Color BarBackgroundColor { get; set; }
        public int VisibleHeaderCount { get; set; }
        public SelectionIndicatorSettings SelectionIndicatorSettings { get; set; } = new SelectionIndicatorSettings();
        public DisplayMode DisplayMode { get; set; }
        public TabHeaderPosition TabHeaderPosition { get; set; }
        public TabWidthMode TabWidthMode { get; set; }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }
}
