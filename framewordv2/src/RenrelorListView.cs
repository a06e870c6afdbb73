/*
 * Wraps SfListView so pages can set a grid column count, scroll to a row through a binding and
 * filter rows by text. V_SeachListView stores the search terms in fields and installs V_Seach as
 * the data source's filter, so the terms must be in place before RefreshFilter reruns it over the
 * items.
 */
using Syncfusion.ListView.XForms;
using System;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;

namespace framewordv2
{
    /// <summary>
    /// List view with a hidden scroll bar, a column-count shortcut and a text filter on
    /// RenrelorDataRow.valuekeySearch.
    /// </summary>
    public class RenrelorListView : SfListView
    {
        string strsearch;
        string notUstrsearch;
        public RenrelorListView()
        {
            IsScrollBarVisible = false;
        }

     /// <summary>
     /// Write-only; each set builds a fresh GridLayout and replaces whatever LayoutManager was
     /// there before.
     /// </summary>
     public int ColumnCount
     {
         set
         {
             GridLayout gridLayout = new GridLayout();
             gridLayout.SpanCount = value;
             LayoutManager = gridLayout;
         }
     }
     

        public void V_SeachListView(string strsearch, string notUstrsearch = "")
        {
            this.strsearch = strsearch;
            this.notUstrsearch = notUstrsearch;
            this.DataSource.Filter = V_Seach;
            this.DataSource.RefreshFilter();

        }
        // Hàm set cho tìm kiếm
        bool V_Seach(object obj)
        {
            if (obj == null) { return true; }
            // An empty strsearch keeps every row, even when notUstrsearch is set.
            if (string.IsNullOrEmpty(strsearch)) { return true; }
            // Rows that are not RenrelorDataRow give a null Data and throw on the next access.
            var Data = obj as RenrelorDataRow;
            // A row stays when its valuekeySearch contains either term, compared after ToLower;
            // e.g. "Tran Thi Mai" with strsearch "mai" passes at the second test.
            if (!string.IsNullOrEmpty(notUstrsearch))
            {
                if (Data.valuekeySearch.ToLower().Contains(notUstrsearch.ToLower()))
                {
                    return true;
                }
            }
            if (Data.valuekeySearch.ToLower().Contains(strsearch.ToLower()))
            {
                return true;
            }
            return false;
        }

        public int ScrollToRowIndex
        {
            set
            {
                // Scrolls first; the following SetValue fires ScrollToRowIndexPropertyChanged only
                // if the index changed, which re-enters this setter once, so a code assignment
                // scrolls twice. Binding the same index again fires nothing and does not scroll.
                LayoutManager.ScrollToRowIndex(value, Syncfusion.ListView.XForms.ScrollToPosition.Start, true);
                SetValue(ScrollToRowIndexProperty, value);
            }
        }
        public static readonly BindableProperty ScrollToRowIndexProperty =
        BindableProperty.Create("ScrollToRowIndex", typeof(int), typeof(RenrelorListView),null,BindingMode.TwoWay,null,ScrollToRowIndexPropertyChanged);

        private static void ScrollToRowIndexPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorListView)bindable).ScrollToRowIndex = (int)newValue;
        }
    }

}
