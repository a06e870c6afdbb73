/*
 * Base page for the app's forms: it shows itself modally inside its own navigation bar, builds a
 * title bar with back, filter and search controls, and offers alert and confirm dialogs.
 * Subclasses plug in through the V_ hooks. Setting Procedure runs V_FirstLoad once, then
 * V_LoadFrom and V_AfterLoad on every set, and the first OnAppearing calls V_Focus. Close marks
 * the page as closing, so the Disappearing handler then raises CloseEvent. The title bar switches
 * between a default grid, built once and kept in gridDefault, and a search bar built around the
 * shared txtsearch entry.
 */
using framewordv2.Module;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control;
using System;
using System.Data;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2
{
    public partial class RenrelorForm : ContentPage
    {
        /// <summary>
        /// Runs the action only after the delay has passed, and an exception it throws surfaces
        /// through the returned task.
        /// </summary>
        public async Task WaitAndExecute(int milisec, Action actionToExecute)
        {
            await Task.Delay(milisec);
            actionToExecute();
        }

        // Default data from page
        public bool SaveOk;

        public string strPageXaml = "";
        public bool isRefreshItemData = false;
        public RenrelorDataRow ItemData;

        public UserInfo user = new UserInfo();
        public RenrelorSmlib RenrelorSmlib = new RenrelorSmlib();
        public RenrelorSmodb RenrelorSmodb = new RenrelorSmodb();
        public RenrelorListView lsData;
        public string cp_name;
        public string strParameter;
        public string M_Mode;
        public string TableName;

        public DataSet ReturnDataPage;
        /// <summary>
        /// Chooses which title bar AddBarControl builds, and V_HuySearch sets it back to
        /// defaultview.
        /// </summary>
        private ListCurrenViewDef listCurrenViewDef = ListCurrenViewDef.defaultview;

        /// <summary>
        /// Wraps the table in a fresh RenrelorDataView on set, so views taken before the set keep
        /// pointing at the old view. The getter throws if DvData was never assigned.
        /// </summary>
        public RenrelorDataTable ReturnDatatable
        {
            get
            {
                return DvData.Table;
            }
            set
            {
                DvData = new RenrelorDataView(value);
            }
        }
        public delegate void OnClose(RenrelorForm sender);
        public event OnClose CloseEvent = null;

        private string strtitle;
        private bool isClose = false;

        private string _proceduer;
        public string Procedure
        {
            get
            {
                return _proceduer;
            }
            set
            {
                _proceduer = value;
                // isLoaded is set before V_FirstLoad runs, so a Procedure set made from inside
                // that hook does not run it again.
                if (!isLoaded)
                {
                    isLoaded = true;
                    V_FirstLoad();
                }
                // Every set reloads, including the first, so assigning the same procedure twice
                // loads twice.
                V_LoadFrom();
                V_AfterLoad();
            }
        }

        public RenrelorDataView DvData;
        public RenrelorDataRow ReturnDatarow = null;
        public Entry txtsearch = new Entry();
        public Grid gridDefault;
        private bool ShowFilterIcon = false;
        public RenrelorForm()
        {
            // The bar stays visible because it holds the custom title view, and its back arrow is
            // hidden because the title bar draws its own back icon.
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, false);
            BackgroundColor = Color.White;

            // Disappearing also fires when the page is only covered, so V_Close checks isClose and
            // only a Close call leads to CloseEvent.
            this.Disappearing += (sender2, e2) =>
            {
                V_Close();
            };
        }
        private void V_Close()
        {
            if (CloseEvent != null && isClose == true)
            {
                CloseEvent(this);
            }
        }
        /// <summary>
        /// Wraps the page in its own NavigationPage before pushing it modally, so its title view
        /// and bar show, over thisPage or, when none is handed in, over the main page. homePage is
        /// not used.
        /// </summary>
        public async Task Show(Page thisPage, Page homePage = null)
        {
            NavigationPage navigation = new NavigationPage(this);
            await (thisPage ?? Application.Current.MainPage).Navigation.PushModalAsync(navigation);
        }
        public async void Close()
        {
            // isClose is set before popping so that the Disappearing raised by the pop reaches
            // CloseEvent. The pop acts on the main page's modal stack, any failure is swallowed,
            // and as async void the caller cannot await it.
            isClose = true;
            try
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
                // The helper is disposed only after a successful pop, because a throwing pop jumps
                // straight to the catch.
                RenrelorSmlib.Dispose();
                GC.Collect();
            }
            catch { }
        }

        /// <summary>
        /// Fire-and-forget alert with one button, so the caller goes on before the user dismisses
        /// it.
        /// </summary>
        public async void Msgbox(string MsgNote)
        {
            await DisplayAlert("Thông báo", MsgNote, "Ok");
        }

        #region "các hàm xử lý input data từ form"
        /// <summary>
        /// Resolves to true when the user taps the Ok button and to false for the cancel button.
        /// </summary>
        public async Task<bool> Msgbox(string MsgNote, string Ok, string cancel)
        {
            return await DisplayAlert("Thông báo", MsgNote, Ok, cancel);
        }

        /// <summary>
        /// Non-blocking confirm built on RenrelorPopup. The method returns right away, and the result
        /// arrives only through actionOk or actionCancel. Either action may be null.
        /// </summary>
        public void msgbox(string MsgNote, string Ok, string cancel, Action<object, EventArgs> actionOk, Action<object, EventArgs> actionCancel = null)
        {
            RenrelorPopup popup = new RenrelorPopup();
            StackLayout stackDefault = new StackLayout() { Padding = 16, Spacing = 16 };
            StackLayout stackrow1 = new StackLayout() { Padding = 0, Orientation = StackOrientation.Horizontal };

            RenrelorLabel renrelorLabel1 = new RenrelorLabel()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Text = MsgNote,
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 12,
            };

            Grid grid2 = new Grid();

            RenrelorButton cyberbutton1 = new RenrelorButton()
            {
                Text = cancel,
                Padding = new Thickness(0, 0, 0, 2),
                FontSize = 12,
                HeightRequest = 32,
                BackgroundColor = Color.FromHex("#EAEAEA"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            RenrelorButton cyberbutton2 = new RenrelorButton()
            {
                Text = Ok,
                Padding = new Thickness(0, 0, 0, 2),
                FontSize = 12,
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            stackrow1.Children.Add(renrelorLabel1);
            // Cancel sits in column 0 and Ok in column 1 of an evenly split grid.
            grid2.Children.Add(cyberbutton1, 0, 0);
            grid2.Children.Add(cyberbutton2, 1, 0);
            stackDefault.Children.Add(stackrow1);
            stackDefault.Children.Add(grid2);

            cyberbutton1.Clicked += (object si, EventArgs ei) =>
            {
                // Both buttons close the popup before calling back, so each action runs after the
                // popup is dismissed, and the sender it gets is the form, not the button.
                popup.IsOpen = false;
                if (actionCancel != null) { actionCancel(this, ei); }
            };

            cyberbutton2.Clicked += (object si, EventArgs ei) =>
            {
                popup.IsOpen = false;
                if (actionOk != null) { actionOk(this, ei); }
            };
            // Leaves 16 units free on each side of the main page width.
            popup.PopupView.WidthRequest = Application.Current.MainPage.Width - 32;
            popup.ContentView = stackDefault;
            popup.Show(false);
        }

        protected virtual void V_LoadFrom() { }
        private bool isLoaded = false, isFocused = false;
        /// <summary>
        /// Hooks for subclasses: V_FirstLoad runs before the first load, V_AfterLoad after each
        /// V_LoadFrom, and V_Focus when the form first appears (to put the user on its first field).
        /// </summary>
        public virtual void V_FirstLoad() { }
        public virtual void V_AfterLoad() { }
        public virtual Task V_Focus() => Task.CompletedTask;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // isFocused limits V_Focus to the first appearance, so returning from a covering page
            // does not refocus, and the returned task is not awaited.
            if (isFocused) return;
            isFocused = true;
            V_Focus();
        }
        #endregion
        /// <summary>
        /// Stores the title for later rebuilds, then sets the title view. The search bar is used
        /// only while listCurrenViewDef is searchview; otherwise the default bar is built with the
        /// given flags.
        /// </summary>
        public void AddBarControl(string strtitle, bool ShowSearch = false, bool ShowFilterIcon = false)
        {
            this.strtitle = strtitle;
            StackLayout stackDefault = new StackLayout();
            if (listCurrenViewDef == ListCurrenViewDef.searchview)
            {
                stackDefault = V_stackSearchView();
            }
            else
            {
                stackDefault = V_stackDefault(strtitle, ShowSearch, ShowFilterIcon);
            }
            stackDefault.HorizontalOptions = LayoutOptions.FillAndExpand;
            stackDefault.VerticalOptions = LayoutOptions.FillAndExpand;
            stackDefault.Margin = new Thickness(0, 0, 5, 0);
            NavigationPage.SetTitleView(this, stackDefault);
        }

        private StackLayout V_stackDefault(string strtitle, bool ShowSearch = false, bool ShowFilterIcon = false)
        {
            // The flag is saved so that V_HuySearch can rebuild the bar with the same filter
            // setting.
            this.ShowFilterIcon = ShowFilterIcon;
            StackLayout stackDefault = new StackLayout();

            // The grid is built only on the first call and reused after that, so a new title or
            // new ShowSearch and ShowFilterIcon values leave the existing bar unchanged.
            if (gridDefault == null)
            {
                gridDefault = new Grid();
                // Columns: 0 holds the back icon, 1 the title taking the remaining width, 2 and 3
                // stay empty, 4 holds the filter icon and 5 the search icon.
                gridDefault.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                gridDefault.ColumnDefinitions.Add(new ColumnDefinition());
                gridDefault.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                gridDefault.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                gridDefault.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                gridDefault.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                gridDefault.RowDefinitions.Add(new RowDefinition());

                RenrelorIcon lbback = new RenrelorIcon()
                {
                    BackgroundColor = Color.Transparent,
                    IconRenrelor = iconRenrelorData.Back,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    ActivClick = true,
                };
                lbback.Clicked += V_Back;
                gridDefault.Children.Add(lbback, 0, 0);



                RenrelorLabel renrelorLabel2 = new RenrelorLabel()
                {
                    renrelorLabeType = RenrelorLabeType.labelChinh,
                    FontSize = 16,
                    Text = strtitle,
                    TextColor = Color.White,
                    FontFamily = "VNP_Bold",
                    VerticalTextAlignment = TextAlignment.Center,
                    ActivClick = true,
                };
                // Tapping the title closes the page, just as the back icon does.
                renrelorLabel2.Clicked += V_Back;
                gridDefault.Children.Add(renrelorLabel2, 1, 0);

                #region filter
                if (ShowFilterIcon == true)
                {
                    StackLayout cmdFilter = new StackLayout();
                    cmdFilter.Orientation = StackOrientation.Horizontal;
                    RenrelorIcon renrelorIconFilter = new RenrelorIcon()
                    {
                        BackgroundColor = Color.Transparent,
                        IconRenrelor = iconRenrelorData.Filter,
                        TextColor = Color.White,
                        VerticalTextAlignment = TextAlignment.Center,
                        ActivClick = true,
                        FontSize = 24,
                    };
                    renrelorIconFilter.Clicked += V_cmdFillter;
                    cmdFilter.Children.Add(renrelorIconFilter);
                    gridDefault.Children.Add(cmdFilter, 4, 0);
                }
                #endregion
                if (ShowSearch == true)
                {
                    StackLayout cmdSearch = new StackLayout();
                    cmdSearch.Orientation = StackOrientation.Horizontal;
                    RenrelorIcon renrelorIconSearch = new RenrelorIcon()
                    {
                        BackgroundColor = Color.Transparent,
                        IconRenrelor = iconRenrelorData.Search,
                        TextColor = Color.White,
                        VerticalTextAlignment = TextAlignment.Center,
                        ActivClick = true,
                        FontSize = 24,
                    };
                    renrelorIconSearch.Clicked += V_SearchShow;
                    cmdSearch.Children.Add(renrelorIconSearch);
                    gridDefault.Children.Add(cmdSearch, 5, 0);
                }
            }

            stackDefault.Children.Add(gridDefault);

            return stackDefault;
        }
        public delegate void FillterData(RenrelorLabel sender, EventArgs e);
        public event FillterData ShowfillterData = null;
        /// <summary>
        /// Passes the filter tap on to ShowfillterData subscribers, and with none attached the tap
        /// does nothing.
        /// </summary>
        private void V_cmdFillter(RenrelorLabel sender, EventArgs e)
        {
            if (ShowfillterData != null)
            {
                ShowfillterData(sender, e);
            }
        }
        private void V_Back(RenrelorLabel sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Swaps the title view for the search bar without changing listCurrenViewDef.
        /// </summary>
        private void V_SearchShow(RenrelorLabel sender, EventArgs e)
        {
            StackLayout stackDefault = new StackLayout();
            stackDefault = V_stackSearchView();
            stackDefault.HorizontalOptions = LayoutOptions.FillAndExpand;
            stackDefault.VerticalOptions = LayoutOptions.FillAndExpand;
            stackDefault.Margin = new Thickness(0, 0, 5, 0);
            NavigationPage.SetTitleView(this, stackDefault);
        }
        /// <summary>
        /// Builds a new layout on each call but places the same txtsearch entry in it, so typed
        /// text and any handlers on txtsearch carry over between bars.
        /// </summary>
        private StackLayout V_stackSearchView()
        {
            StackLayout stackDefault = new StackLayout();
            Grid gridSearch = new Grid();
            // Outer grid: the framed search box fills column 0 and the cancel label takes the
            // 40-unit column 1.
            gridSearch.ColumnDefinitions.Add(new ColumnDefinition());
            gridSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = 40 });
            gridSearch.RowDefinitions.Add(new RowDefinition());

            Grid gridSearch_search = new Grid();
            gridSearch.Children.Add(new Frame()
            {
                Content = gridSearch_search,
                HasShadow = false,
                Padding = 3,
                Margin = 3,
            }, 0, 0);

            // Inner grid: a 30-unit search icon, the entry in the remaining width, then a 30-unit
            // clear icon.
            gridSearch_search.ColumnDefinitions.Add(new ColumnDefinition { Width = 30 });
            gridSearch_search.ColumnDefinitions.Add(new ColumnDefinition());
            gridSearch_search.ColumnDefinitions.Add(new ColumnDefinition { Width = 30 });
            gridSearch_search.RowDefinitions.Add(new RowDefinition());

            gridSearch_search.Children.Add(new RenrelorIcon()
            {
                IconRenrelor = iconRenrelorData.Search,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            }, 0, 0);

            RenrelorIcon iconcyber = new RenrelorIcon()
            {
                IconRenrelor = iconRenrelorData.Clear,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            iconcyber.ActivClick = true;
            iconcyber.Clicked += V_Clear;
            gridSearch_search.Children.Add(iconcyber, 2, 0);

            txtsearch.Placeholder = "Tìm kiếm";
            txtsearch.VerticalTextAlignment = TextAlignment.Center;
            txtsearch.FontSize = 13;
            gridSearch_search.Children.Add(txtsearch, 1, 0);

            RenrelorLabel lb_exit = new RenrelorLabel()
            {
                BackgroundColor = Color.Transparent,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Hủy",
                FontSize = 12,
                renrelorLabeType = RenrelorLabeType.labelChinh,
                ActivClick = true,
            };
            lb_exit.Clicked += V_HuySearch;
            gridSearch.Children.Add(lb_exit, 1, 0);

            stackDefault.Children.Add(gridSearch);
            return stackDefault;
        }

        /// <summary>
        /// Clears and unfocuses the entry, then rebuilds the default bar with the search icon shown
        /// and the saved filter flag, reusing the existing gridDefault.
        /// </summary>
        private void V_HuySearch(RenrelorLabel sender, EventArgs e)
        {
            txtsearch.Text = "";
            txtsearch.Unfocus();
            listCurrenViewDef = ListCurrenViewDef.defaultview;
            AddBarControl(strtitle, true, ShowFilterIcon);
        }
        /// <summary>
        /// Only empties the text, so the search bar stays open and focus is unchanged.
        /// </summary>
        private void V_Clear(RenrelorLabel sender, EventArgs e)
        {
            txtsearch.Text = "";
        }
    }
}
