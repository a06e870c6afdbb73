/*
 * Drives a hotel booking screen. V_Load runs one query whose result tables fill a banner, a list,
 * three linked lookups (location, hotel, room class) and one data row, drPh, which becomes the
 * page's binding context. That row is the shared state: lookup changes, date changes, the
 * guest-count popup and the booking button all read and write it, then call RefreshData so bound
 * controls update. Choosing a location clears the hotel and re-filters the hotels, and choosing a
 * hotel clears the room class and re-filters the room classes. Closing the guest-count popup sends
 * the row as XML to get a price, and the booking button sends it to be saved.
 */
namespace framewordv2.View.ContentView.KhachSan
{
    using System;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using framewordv2.Controler;
    using Syncfusion.XForms.Buttons;
    using Syncfusion.XForms.Popup;
    using Syncfusion.SfNumericTextBox.XForms;
    using Syncfusion.XForms.EffectsView;
    using Syncfusion.XForms.Graphics;
    using System.Runtime.CompilerServices;
    using Syncfusion.XForms.TextInputLayout;
    using Syncfusion.ListView.XForms;
    using framewordv2.View.ContentView.KhachSan.ContentView;

    public partial class FrmDatPhong : RenrelorForm
    {
        public FrmDatPhong()
        {
            // V_AddHandle subscribes to controls named in the XAML, which exist only after
            // InitializeComponent has run.
            InitializeComponent();
            AddBarControl("Đặt phòng khách sạn", false, false);
            V_AddHandle();
        }
        /// <summary>
        /// Booking row taken from the second result table; handlers read and write it, and because
        /// it is the page's binding context each change is followed by RefreshData.
        /// </summary>
        RenrelorDataRow drPh;
        protected override void V_LoadFrom()
        {
            base.V_LoadFrom();
            V_Load();
        }
        /// <summary>
        /// Page-level popup used by the room-detail view so that V_Close can close it; V_InfoKS and
        /// BtnSoLuong_Clicked build their own local popups instead.
        /// </summary>
        RenrelorPopup popup = new RenrelorPopup();
        /// <summary>
        /// Gates navigation from the list: when false, tapping an item in lsdd does nothing.
        /// </summary>
        public bool is_enable = true;
        public async void V_Load()
        {
            // The result is read as six tables in a fixed order: banner items, the booking row,
            // list items, locations, hotels and room classes.
            var result = await RenrelorSmlib.SQLExecute(cp_name, strParameter, false);

            // On a failed check the method returns before drPh or any control is set, leaving the
            // page as it was.
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(result))
            {
                return;
            }

            drPh = result.data.Tables(1).Rows(0);


            slideBanner.ItemsSource = result.data.Tables(0);
            lsdd.ItemsSource = result.data.Tables(2);

            Ma_DDKs1.DtLookup = result.data.Tables(3);
            Ma_DDKs1.Field_Name = "Ma_DDKs";
            Ma_DDKs1.Field_Display = "Ten_DDKs";

            Ma_Ks.DtLookup = result.data.Tables(4);
            Ma_Ks.Field_Name = "Ma_Ks";
            Ma_Ks.Field_Display = "Ten_Ks";
            // Initial filters follow the row's stored codes, so the hotel lookup lists only hotels
            // whose Ma_DDKs equals the row's current location code.
            Ma_Ks.strFillter = "Ma_DDKs='" + drPh["Ma_DDKs"].ToString() + "'";

            Ma_HangPhong.DtLookup = result.data.Tables(5);
            Ma_HangPhong.Field_Name = "Ma_HangPhong";
            Ma_HangPhong.Field_Display = "Ten_HangPhong";
            Ma_HangPhong.strFillter = "Ma_Ks='" + drPh["Ma_Ks"].ToString() + "'";


            // Binding is set last, after every lookup has its table and filter.
            this.BindingContext = drPh;
        }
        /// <summary>
        /// Attaches every control handler once, from the constructor; the handlers work on drPh as
        /// loaded by V_Load.
        /// </summary>
        void V_AddHandle()
        {
            btnSoLuong.Clicked += BtnSoLuong_Clicked;

            btnDatPhong.Clicked += BtnDatPhong_Clicked;
            lsdd.ItemTapped += Lsdd_ItemTapped;

            Ma_Ks.ValueChange += V_Ma_Ks;
            Ma_DDKs1.ValueChange += V_Ma_DDKs;
            Ma_HangPhong.ValueChange += V_Ma_HangPhong;


            frmCTPhong.Clicked += V_FrmCTPhong;
            // Both date pickers share one handler, so changing either date recomputes the night
            // count.
            Ngay_nhan.ValueChange += V_NgayTra;
            Ngay_tra.ValueChange += V_NgayTra;
            checkDat_Ho.StateChanged += V_CheckDat_Ho;

            frmInfoKS.Clicked += V_InfoKS;
        }
        async void V_InfoKS(RenrelorFram sender, EventArgs e)
        {
            // A local popup kept apart from the page-level field and handed to the info view as
            // thisParent.
            RenrelorPopup popup = new RenrelorPopup();
            // Parameters are joined with '#' in the order: selected hotel code, unit code, user
            // name.
            var result = await RenrelorSmlib.SQLExecute("CP_Mobi_Ks_GetTTKS", Ma_Ks.Value + "#" + user.Ma_Dvcs + "#" + user.UserName, false);

            if (!await RenrelorSmodb.V_CheckDataReturnAsync(result))
            {
                return;
            }

            cvInfoKS cvInfoKS = new cvInfoKS();
            // The view takes the first row of table 0 as its details and table 1 as its images,
            // and both are set before its V_Load is called.
            cvInfoKS.drPH = result.data.Tables(0).Rows(0);
            cvInfoKS.dtImage = result.data.Tables(1);
            cvInfoKS.V_Load();
            cvInfoKS.thisParent = popup;
            popup.ContentView = cvInfoKS;
            popup.ShowBotton(false, "");
        }
        async void V_CheckDat_Ho(object sender, StateChangedEventArgs e)
        {

            // Any value other than "1", such as an empty value or "0", is normalised to "0", so
            // the branch below only sees "1" or "0"; the handler reads the row, not the event
            // args.
            drPh["Dat_Ho"] = drPh["Dat_Ho"].ToString() == "1"? "1" : "0";
            if (drPh["Dat_Ho"].ToString() == "1")
            {
                // Shows the extra-details panel; txtHoVaTen then takes focus and releases it again
                // after a 20 ms delay.
                stackTT.IsVisible = true;
                txtHoVaTen.Focus();
                await Task.Delay(20);
                txtHoVaTen.Unfocus();
            }
            else
            {
                stackTT.IsVisible = false;
            }
        }
        void V_NgayTra(object sender)
        {
            V_TinhNgay();
        }
        void V_TinhNgay()
        {
            // Whole days between checkout and check-in; .Days truncates, so a gap of 1 day 23
            // hours counts as 1.
            var soDem = (Ngay_tra.Value - Ngay_nhan.Value).Days;
            // A same-day stay counts as one night (5th to 5th gives 1), and a positive gap is used
            // as is (5th to 8th gives 3); a negative gap, with checkout before check-in, leaves
            // SL_Dem unchanged.
            if(soDem == 0)
            {
                drPh["SL_Dem"] = soDem+1;
            }
            if (soDem > 0)
            {
                drPh["SL_Dem"] = soDem;
            }
            drPh.RefreshData();
        }
        void V_Ma_HangPhong(RenrelorButtonLookup _thiDg, RenrelorDataRow item, RenrelorDataRow senderObject)
        {
            // Once a room class is chosen, the room-detail frame becomes clickable.
            frmCTPhong.ActivClick = true;
        }
        void V_Ma_DDKs(RenrelorButtonLookup _thiDg, RenrelorDataRow item, RenrelorDataRow senderObject)
        {
            // Clearing the hotel code on a location change keeps the row from holding a hotel
            // outside the new filter, which is a quoted equality on the new location code.
            drPh["Ma_Ks"] = "";
            Ma_Ks.strFillter = "Ma_DDKs='" + drPh["Ma_DDKs"].ToString() + "'";
            drPh.RefreshData();
        }
        void V_Ma_Ks(RenrelorButtonLookup _thiDg, RenrelorDataRow item, RenrelorDataRow senderObject)
        {
            drPh["Ma_HangPhong"] = "";
            // Room classes are narrowed to the new hotel, and frmInfoKS becomes clickable only
            // after a hotel has been chosen.
            Ma_HangPhong.strFillter = "Ma_Ks='" + drPh["Ma_Ks"].ToString() + "'";
            drPh.RefreshData();

            frmInfoKS.ActivClick = true;
        }
        void V_FrmCTPhong(RenrelorFram sender, EventArgs e)
        {
            V_LoadCTPhong();
        }
        void V_LoadCTPhong()
        {
            // Builds a header row holding a close icon and a title above a cvTTHangPhong view,
            // then loads that view for the selected hotel and room class.
            cvTTHangPhong ChuyenKhoan = new cvTTHangPhong();
            StackLayout stackLayout = new StackLayout() { Padding = new Thickness(0, 0, 0, 0), Spacing = 0 };

            StackLayout stack;
            stack = new StackLayout { Padding = new Thickness(16, 16), Spacing = 16, Orientation = StackOrientation.Horizontal };

            RenrelorLabel renrelorLabelTitlePop = new RenrelorLabel { Text = "Thông tin phòng", TextColor = Color.FromHex("#323232"), FontFamily = "VNP_Bold", FontSize = 16, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Center };
            RenrelorIcon iconClose = new RenrelorIcon { Icon = "e5cd", FontSize = 20, ActivClick = true };

            // The close icon gets a top margin of 2 on iOS and 4 on Android; other platforms keep
            // no margin.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    iconClose.Margin = new Thickness(0, 2, 0, 0);
                    break;
                case Device.Android:
                    iconClose.Margin = new Thickness(0, 4, 0, 0);
                    break;
            }
            iconClose.Clicked += V_Close;
            stack.Children.Add(iconClose);
            stack.Children.Add(renrelorLabelTitlePop);
            stackLayout.Children.Add(stack);
            stackLayout.Children.Add(ChuyenKhoan);
            // Both codes are set before V_LoadData so the view loads the chosen hotel and room
            // class.
            ChuyenKhoan.ma_Ks = Ma_Ks.Value;
            ChuyenKhoan.ma_HangPhong = Ma_HangPhong.Value;
            ChuyenKhoan.V_LoadData();
            // Uses the page-level popup, which the close icon's V_Close handler closes.
            popup.ContentView = stackLayout;
            popup.ShowBotton(false, "");
        }
        void V_Close(RenrelorLabel sender, EventArgs e)
        {
            popup.Close();
        }
        void Lsdd_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (is_enable)
            {
                // The tapped item is cast to RenrelorDataRow and passed to RenrelorSmodb.CallForm;
                // an item of any other type makes the cast throw.
                RenrelorSmodb.CallForm((RenrelorDataRow)e.ItemData);
            }
        }
       
        void BtnSoLuong_Clicked(object sender, EventArgs e)
        {
            // Builds a counter popup with rows for rooms, adults and two child groups, each made
            // of a minus icon, a numeric input and a plus icon.
            RenrelorPopup popup = new RenrelorPopup();

            var input1 = new RenrelorNumeric() { WidthRequest = 150, VerticalOptions = LayoutOptions.Center };
            // Bindings use indexer paths such as "[SL_Phong]" into drPh, which is set as the
            // popup's binding context below.
            input1.SetBinding(RenrelorNumeric.ValueProperty, "[SL_Phong]");

            var input2 = new RenrelorNumeric() { WidthRequest = 150, VerticalOptions = LayoutOptions.Center };
            input2.SetBinding(RenrelorNumeric.ValueProperty, "[SL_Nguoi_Lon]");

            var input3 = new RenrelorNumeric() { WidthRequest = 150, VerticalOptions = LayoutOptions.Center };
            input3.SetBinding(RenrelorNumeric.ValueProperty, "[SL_Tre_Em1]");

            var input4 = new RenrelorNumeric() { WidthRequest = 150, VerticalOptions = LayoutOptions.Center };
            input4.SetBinding(RenrelorNumeric.ValueProperty, "[SL_Tre_Em2]");

            var input5 = new RenrelorNumeric() { WidthRequest = 150, VerticalOptions = LayoutOptions.Center };
            input5.SetBinding(RenrelorNumeric.ValueProperty, "[SL_Dem]");

            popup.BindingContext = drPh;

            var mainContent = new StackLayout()
            {
                Spacing = 12,
                Padding = new Thickness(16, 8)
            };
            var mainContent1 = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };
            var namLon = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };
            var treEm1 = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };
            var treEm2 = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };

            RenrelorIcon iconTruPhong = new RenrelorIcon { Icon = "e15c", ActivClick = true, VerticalOptions = LayoutOptions.Center };
            iconTruPhong.Clicked += (RenrelorLabel, EventArgs) =>
            {
                // decimal.Parse throws if the stored count is empty or not a number; this button
                // never takes rooms below 1, so at 1 or 0 a press does nothing.
                decimal SLP = decimal.Parse(drPh["SL_Phong"].ToString());
                if (SLP > 1)
                {
                    SLP -= 1;
                    drPh["SL_Phong"] = SLP;
                    drPh.RefreshData();
                }
            };
            
            // SLTE1 and SLTE2 are read when the popup opens and re-read from the row on each
            // child button click, so an edit typed into input3 or input4 is followed.
            decimal SLTE1 = decimal.Parse(drPh["SL_Tre_Em1"].ToString());
            decimal SLTE2 = decimal.Parse(drPh["SL_Tre_Em2"].ToString());

            RenrelorIcon iconCongPhong = new RenrelorIcon { Icon = "e147", ActivClick = true, VerticalOptions = LayoutOptions.Center };
            iconCongPhong.Clicked += (RenrelorLabel, EventArgs) =>
            {
                decimal SLP = decimal.Parse(drPh["SL_Phong"].ToString());
                SLP += 1;
                drPh["SL_Phong"] = SLP;
                drPh.RefreshData();
            };
            RenrelorIcon iconTruTre1 = new RenrelorIcon { Icon = "e15c", ActivClick = true, VerticalOptions = LayoutOptions.Center };
            iconTruTre1.Clicked += (RenrelorLabel, EventArgs) =>
            {
                SLTE1 = decimal.Parse(drPh["SL_Tre_Em1"].ToString());
                SLTE2 = decimal.Parse(drPh["SL_Tre_Em2"].ToString());
                if (SLTE1 > 0)
                {
                    SLTE1 -= 1;
                    drPh["SL_Tre_Em1"] = SLTE1;
                    // After each child button SL_Tre_Em holds the sum of both groups: with groups
                    // 2 and 1, a minus on the first gives 1 and 1 and a total of 2.
                    drPh["SL_Tre_Em"] = SLTE1 + SLTE2;
                    drPh.RefreshData();
                }
            };
            RenrelorIcon iconCongTre1 = new RenrelorIcon { Icon = "e147", ActivClick = true, VerticalOptions = LayoutOptions.Center };
            iconCongTre1.Clicked += (RenrelorLabel, EventArgs) =>
            {
                SLTE1 = decimal.Parse(drPh["SL_Tre_Em1"].ToString());
                SLTE2 = decimal.Parse(drPh["SL_Tre_Em2"].ToString());
                SLTE1 += 1;
                drPh["SL_Tre_Em1"] = SLTE1;
                drPh["SL_Tre_Em"] = SLTE1 + SLTE2;
                drPh.RefreshData();

            };
            RenrelorIcon iconTruTre = new RenrelorIcon { Icon = "e15c", ActivClick = true, VerticalOptions = LayoutOptions.Center };
            iconTruTre.Clicked += (RenrelorLabel, EventArgs) =>
            {
                SLTE1 = decimal.Parse(drPh["SL_Tre_Em1"].ToString());
                SLTE2 = decimal.Parse(drPh["SL_Tre_Em2"].ToString());
                if (SLTE2 > 0)
                {
                    SLTE2 -= 1;
                    drPh["SL_Tre_Em2"] = SLTE2;
                    drPh["SL_Tre_Em"] = SLTE1 + SLTE2;
                    drPh.RefreshData();
                }
            };
            RenrelorIcon iconCongTre = new RenrelorIcon { Icon = "e147", ActivClick = true, VerticalOptions = LayoutOptions.Center };

            iconCongTre.Clicked += (RenrelorLabel, EventArgs) =>
            {
                SLTE1 = decimal.Parse(drPh["SL_Tre_Em1"].ToString());
                SLTE2 = decimal.Parse(drPh["SL_Tre_Em2"].ToString());
                SLTE2 += 1;
                drPh["SL_Tre_Em2"] = SLTE2;
                drPh["SL_Tre_Em"] = SLTE1 + SLTE2;
                drPh.RefreshData();

            };
            RenrelorIcon iconTruNguoiLon = new RenrelorIcon { Icon = "e15c", ActivClick = true, VerticalOptions = LayoutOptions.Center };
            
            iconTruNguoiLon.Clicked += (RenrelorLabel, EventArgs) =>
            {
                // Adults stop at 0, as both child groups do.
                decimal SLNL = decimal.Parse(drPh["SL_Nguoi_Lon"].ToString());
                if (SLNL > 0)
                {
                    SLNL -= 1;
                    drPh["SL_Nguoi_Lon"] = SLNL;
                    drPh.RefreshData();
                }
            };


            RenrelorIcon iconCongNguoiLon = new RenrelorIcon { Icon = "e147", ActivClick = true, VerticalOptions = LayoutOptions.Center };
            iconCongNguoiLon.Clicked += (RenrelorLabel, EventArgs) =>
            {
                decimal SLNL = decimal.Parse(drPh["SL_Nguoi_Lon"].ToString());
                SLNL += 1;
                drPh["SL_Nguoi_Lon"] = SLNL;
                drPh.RefreshData();
            };

            // Captions are copied from the row as plain text when the popup opens, so they do not
            // follow later changes to the row.
            mainContent1.Children.Add(new RenrelorLabel() { Text = drPh["CaptionPhong"].ToString(), VerticalTextAlignment = TextAlignment.Center, WidthRequest = 100 });
            mainContent1.Children.Add(iconTruPhong);
            mainContent1.Children.Add(input1);
            mainContent1.Children.Add(iconCongPhong);
            treEm1.Children.Add(new RenrelorLabel() { Text = drPh["CaptionTreEm1"].ToString(), VerticalTextAlignment = TextAlignment.Center, WidthRequest = 100 });
            treEm1.Children.Add(iconTruTre1);
            treEm1.Children.Add(input3);
            treEm1.Children.Add(iconCongTre1);
            treEm2.Children.Add(new RenrelorLabel() { Text = drPh["CaptionTreEm2"].ToString(), VerticalTextAlignment = TextAlignment.Center, WidthRequest = 100 });
            treEm2.Children.Add(iconTruTre);
            treEm2.Children.Add(input4);
            treEm2.Children.Add(iconCongTre);
            namLon.Children.Add(new RenrelorLabel() { Text = drPh["CaptionNguoiLon"].ToString(), VerticalTextAlignment = TextAlignment.Center, WidthRequest = 100 });
            namLon.Children.Add(iconTruNguoiLon);
            namLon.Children.Add(input2);
            namLon.Children.Add(iconCongNguoiLon);
            mainContent.Children.Add(mainContent1);
            mainContent.Children.Add(namLon);
            mainContent.Children.Add(treEm1);
            mainContent.Children.Add(treEm2);
            popup.ContentView = mainContent;
            popup.ClosePopupOnBackButtonPressed = true;
            // The Closing handler is attached to this popup only; each click on btnSoLuong builds
            // a fresh popup with its own subscription.
            popup.ShowBotton(true, "Chọn phòng và khách");
            popup.Closing += Popup_Closing;
        }
        async void Popup_Closing(object sender, Syncfusion.XForms.Core.CancelEventArgs e)
        {
            drPh.RefreshData();
            // The row is serialised to XML under the name Ks_YcDatPhong and sent for pricing with
            // '#'-joined hotel, room class, XML, unit and user.
            string xmlHDR = RenrelorSmodb.ConvertdataToXm(this.drPh, "Ks_YcDatPhong");
            var result = await RenrelorSmlib.SQLExecute("CP_Mobi_Ks_TienPhong", Ma_Ks.Value + "#" + Ma_HangPhong.Value + "#" + xmlHDR + "#" + user.Ma_Dvcs+"#"+ user.UserName, false);

            // On a failed check lblSoTien keeps its previous amount.
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(result))
            {
                return;
            }
            // The price shown is Tien_NT from the first row of the first result table, as text
            // with no formatting.
            lblSoTien.Text= result.data.Tables(0).Rows(0)["Tien_NT"].ToString();
        }
        async void BtnDatPhong_Clicked(object sender, EventArgs e)
        {
            string xmlHDR = RenrelorSmodb.ConvertdataToXm(this.drPh, "Ks_YcDatPhong");
            // Save sends the XML row, unit code and user name, joined with '#'.
            var returnDataSave = await RenrelorSmlib.SQLExecute("CP_Mobi_Ks_DatPhong_Save", xmlHDR+"#"+ user.Ma_Dvcs + "#" + user.UserName, false);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
            {
                return;
            }

            // The returned status table drives the notification; the callback's first argument is
            // cast to bool, and only true resets the form.
            RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0), (isTrue, ei) =>
            {
                if ((bool)isTrue)
                {
                    drPh["Ma_DDKs"] = "";
                    drPh["Ma_Ks"] = "";
                    drPh["Ma_HangPhong"] = "";
                    drPh["SL_Phong"] = 0;
                    drPh["SL_Nguoi_Lon"] = 0;
                    drPh["SL_Tre_Em1"] = 0;
                    drPh["SL_Tre_Em2"] = 0;
                    drPh["SL_Tre_Em"] = 0;
                    drPh["SL_Dem"] = 0;
                    drPh["Ghi_Chu"] = "";
                    // Both dates set to now give a zero-day gap; SL_Dem is set to 0 here directly,
                    // while V_TinhNgay would count that gap as one night.
                    drPh["Ngay_nhan"] = DateTime.Now;
                    drPh["Ngay_tra"] = DateTime.Now;
                    drPh.RefreshData();
                    // Each lookup's prompt text is restored by hand after its code is cleared.
                    Ma_DDKs1.Text = "Chọn địa điểm lưu trú";
                    Ma_Ks.Text = "Chọn khách sạn lưu trú";
                    Ma_HangPhong.Text = "Chọn hạng phòng";
                }
            });
        }
    }
}
