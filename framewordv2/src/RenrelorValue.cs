/*
 * Builds a Syncfusion data grid whose columns are described by a header table and whose rows come
 * from a data table. Each matched header becomes a template column whose cell is one of three
 * label types, chosen by the header's field type, and those labels bind to the row's field and to
 * the optional bold and background-color columns. A popup-hosted base view supplies alert and
 * two-button confirm helpers plus overridable load and filter hooks. Two small view-model classes
 * turn filtered rows of approval-step and attachment tables into collections that a view can bind
 * to, and RefreshData is how they notify it.
 */
using System;
using Xamarin.Forms;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using Syncfusion.SfDataGrid.XForms;
using System.Data.Common;
using System.Data;
using Plugin.Media.Abstractions;
using System.ComponentModel;
using OneSignalSDK.Xamarin;
using System.Collections.ObjectModel;
using Syncfusion.XForms.PopupLayout;
using Microsoft.AspNetCore.SignalR.Client;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using System.Net.Http;
using Syncfusion.XForms.Rotator;
using framewordv2;

namespace framewordv2
{
    /// <summary>
    /// Grid that is configured once in its constructor and filled by fillGridView, which rebuilds
    /// the columns each time it is called.
    /// </summary>
    public class RenrelorGridView : SfDataGrid
    {
        /// <summary>
        /// Instance-level helper. The header color in the constructor uses the shared
        /// renrelorDefault.renrelorSmodb instead.
        /// </summary>
        public RenrelorSmodb RenrelorSmodb = new RenrelorSmodb();

        /// <summary>
        /// Holds the table most recently passed to fillGridView, whether or not it was bound as
        /// ItemsSource.
        /// </summary>
        public RenrelorDataTable Data = new RenrelorDataTable();

        /// <summary>
        /// Columns are never generated from the source, so fillGridView is the only path that
        /// creates them. Scroll bars and vertical over-scroll are turned off, and column widths are
        /// left as each column sets them.
        /// </summary>
        public RenrelorGridView()
        {
            this.AutoGenerateColumns = false;
            this.AllowSorting = true;
            this.AllowDraggingColumn = true;
            this.AllowResizingColumn = true;
            this.ColumnSizer = ColumnSizer.None;
            this.VerticalOverScrollMode = VerticalOverScrollMode.None;
            this.HorizontalScrollBarVisibility = false;
            this.VerticalScrollBarVisibility = false;
            this.GridStyle.HeaderBackgroundColor = Color.DarkGreen;
            // The header text takes the same color that the cell labels use as their default
            // background.
            this.GridStyle.HeaderForegroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.GridViewStyle.BackGroundColorDefault);
            this.HeaderRowHeight = 50;
        }

        /// <summary>
        /// Builds one template column per header row whose Field_Name exists in dtData, in dtHeader
        /// order, then stores dtData and binds it when PageCount is zero or less. dtMaster supplies
        /// frozen row and column counts. dtHeader rows must carry Field_Name, Field_Type,
        /// Field_Head1, Field_width and format.
        /// </summary>
        public void fillGridView(RenrelorDataTable dtData, RenrelorDataTable dtHeader, RenrelorDataTable dtMaster, int PageCount = -1)
        {
            // Starts at -1 so the first matched header maps to position 0. Only matched headers
            // advance it, so skipped headers leave no gap.
            int intPosition = -1;

            // A value of -1 means nothing was read, and the checks below then leave the grid's
            // current frozen counts unchanged.
            int colFrozen = -1;
            int rowFrozen = -1;

            // Only the first master row is read. With no master rows, neither frozen count is
            // touched.
            if (dtMaster.Count > 0)
            {
                colFrozen = Convert.ToInt32(dtMaster.Rows(0)["ColFrozen"]);
                rowFrozen = Convert.ToInt32(dtMaster.Rows(0)["RowFrozen"]);
            }

            // Checked once here and captured by every cell template, so all columns agree on
            // whether bold and background bindings are added.
            bool isBol = dtData.ContainColumn("Bold");
            bool isbackcolor = dtData.ContainColumn("backcolor");

            // Zero or negative counts are ignored, so a master row holding 0 does not reset a
            // count set by an earlier call.
            if (rowFrozen > 0)
            {
                this.FrozenRowsCount = rowFrozen;
            }

            if (colFrozen > 0)
            {
                this.FrozenColumnsCount = colFrozen;
            }

            // The columns of an earlier run are cleared first. Header rows naming a field absent
            // from dtData are skipped silently, so they produce no empty column.
            Columns.Clear();
            foreach (RenrelorDataRow dr in dtHeader)
            {
                if (dtData.ContainColumn(dr["Field_Name"].ToString()) == true)
                {
                    intPosition++;
                    // The type code is upper-cased, so "n" and "N" both give a number column. Any
                    // code other than N or D falls to the text column.
                    switch (dr["Field_Type"].ToString().ToUpper())
                    {
                        case "N":
                            GridTemplateColumn dd = new GridTemplateColumn();
                            // The mapping name uses the column's position index, while the cell
                            // label binds by field name inside the template.
                            dd.MappingName = "[" + intPosition.ToString() + "]";
                            dd.HeaderText = dr["Field_Head1"].ToString();
                            dd.HeaderFontAttribute = FontAttributes.Bold;
                            dd.HeaderCellTextSize = 14.5;
                            dd.TextAlignment = TextAlignment.Center;
                            // An unboxing cast, so Field_width must hold a boxed double; an int or
                            // decimal value throws InvalidCastException.
                            dd.Width = (double)dr["Field_width"];
                            // The factory runs for every cell the grid creates. Each foreach
                            // iteration has its own dr, so every column's template keeps its own
                            // header row.
                            dd.CellTemplate = new DataTemplate(() =>
                            {
                                LabelNumer label = new LabelNumer();
                                // The format is read from the header row on each cell creation. A
                                // blank or whitespace-only format falls back to the grouped-digit
                                // pattern below.
                                string stringFormat = dr["format"].ToString().Trim();
                                if (String.IsNullOrEmpty(stringFormat))
                                {
                                    stringFormat = "### ### ### ### ###";
                                }
                                // The chosen pattern is wrapped as "{0:pattern}", so the bound
                                // value is formatted as a number and the label shows the result.
                                label.SetBinding(Label.TextProperty, "[" + dr["Field_Name"].ToString() + "]", stringFormat: "{0:" + stringFormat + "}");
                                if (isBol == true)
                                {
                                    // The bold binding targets the "[bold]" path, while the check
                                    // above looks for a "Bold" column.
                                    label.SetBinding(LabelNumer.BoldProperty, "[bold]");
                                }
                                if (isbackcolor == true)
                                {
                                    label.SetBinding(LabelNumer.BackColorProperty, "[backcolor]");
                                }
                                return label;
                            });
                            Columns.Add(dd);
                            break;

                        case "D":
                            GridTemplateColumn ddd = new GridTemplateColumn();
                            ddd.MappingName = "[" + intPosition.ToString() + "]";
                            ddd.HeaderText = dr["Field_Head1"].ToString();
                            ddd.HeaderFontAttribute = FontAttributes.Bold;
                            ddd.HeaderCellTextSize = 14.5;
                            ddd.TextAlignment = TextAlignment.Center;
                            ddd.Width = (double)dr["Field_width"];
                            ddd.CellTemplate = new DataTemplate(() =>
                            {
                                LabelDate label = new LabelDate();
                                label.VerticalOptions = LayoutOptions.Center;
                                label.HorizontalOptions = LayoutOptions.Center;
                                // Binds the date-typed Value rather than Text, so LabelDate does
                                // its own formatting and handles its empty-date rule.
                                label.SetBinding(LabelDate.ValueProperty, "[" + dr["Field_Name"].ToString() + "]");
                                if (isBol == true)
                                {
                                    label.SetBinding(LabelDate.BoldProperty, "[bold]");
                                }
                                if (isbackcolor == true)
                                {
                                    label.SetBinding(LabelDate.BackColorProperty, "[backcolor]");
                                }
                                return label;
                            });
                            Columns.Add(ddd);
                            break;

                        default:
                            GridTemplateColumn ds = new GridTemplateColumn();
                            ds.MappingName = "[" + intPosition.ToString() + "]";
                            ds.HeaderText = dr["Field_Head1"].ToString();
                            ds.HeaderFontAttribute = FontAttributes.Bold;
                            ds.HeaderCellTextSize = 14.5;
                            ds.TextAlignment = TextAlignment.Center;
                            ds.Width = (double)dr["Field_width"];
                            ds.CellTemplate = new DataTemplate(() =>
                            {
                                LabelText label = new LabelText();
                                // Text columns bind the raw field value straight to Text with no
                                // format.
                                label.SetBinding(Label.TextProperty, "[" + dr["Field_Name"].ToString() + "]");
                                if (isBol == true)
                                {
                                    label.SetBinding(LabelText.BoldProperty, "[bold]");
                                }
                                if (isbackcolor == true)
                                {
                                    label.SetBinding(LabelText.BackColorProperty, "[backcolor]");
                                }
                                return label;
                            });
                            Columns.Add(ds);
                            break;
                    }
                }
            }
            Data = dtData;
            // With a positive PageCount the table is stored in Data but not bound, so the grid
            // keeps its previous ItemsSource.
            if (PageCount <= 0)
            {
                this.ItemsSource = Data;
            }
        }
    }

    /// <summary>
    /// Centered date label. Dates before 1900-01-01 are raised to that value, and that value itself
    /// is shown as empty text.
    /// </summary>
    public class LabelDate : RenrelorLabel
    {
        private RenrelorSmodb RenrelorSmodb = new RenrelorSmodb();

        #region Value

        /// <summary>
        /// Backing field for the display pattern. An empty or null pattern is replaced on read by
        /// day/month/year.
        /// </summary>
        string _stringformat;

        public string stringformat
        {
            get
            {
                if (String.IsNullOrEmpty(this._stringformat))
                {
                    this._stringformat = "dd/MM/yyyy";
                }
                return this._stringformat;
            }
            set
            {
                this._stringformat = value;
            }
        }

        /// <summary>
        /// The default of 1900-01-01 is the same sentinel the setter treats as "no date".
        /// </summary>
        public static readonly BindableProperty ValueProperty =
        BindableProperty.Create("Value", typeof(DateTime), typeof(LabelDate), new DateTime(1900, 1, 1), BindingMode.TwoWay, propertyChanged: ValueTextPropertyChanged);

        /// <summary>
        /// Starts at DateTime's default rather than the bindable default, so Value reads
        /// DateTime.MinValue until something sets it.
        /// </summary>
        DateTime _Value;

        public DateTime Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                // Clamps earlier dates, including DateTime.MinValue from an unset source, to the
                // sentinel, so they render as empty.
                if (value < new DateTime(1900, 1, 1))
                    value = new DateTime(1900, 1, 1);
                _Value = value;
                // Writing the bindable property fires ValueTextPropertyChanged, which calls this
                // setter again with the same value. The loop stops because SetValue raises no
                // change for an unchanged value.
                SetValue(ValueProperty, value);
                if (this._Value != new DateTime(1900, 1, 1))
                {
                    this.Text = this._Value.ToString(this.stringformat);
                }
                else
                {
                    this.Text = "";
                }
            }
        }

        /// <summary>
        /// Forwards binding updates into the Value setter so text formatting runs whether the value
        /// comes from code or from a binding.
        /// </summary>
        private static void ValueTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var Label = ((LabelDate)bindable);
            Label.Value = (DateTime)newValue;
        }

        #endregion Value

        #region Bold

        public static readonly BindableProperty BoldProperty =
        BindableProperty.Create("Bold", typeof(String), typeof(LabelDate), "0", BindingMode.TwoWay, propertyChanged: BoldPropertyChanged);

        String _bold = "0";

        /// <summary>
        /// Only the exact string "1" makes the text bold. "0", null and any other value clear the
        /// font attributes.
        /// </summary>
        public String Bold
        {
            get
            {
                return this._bold;
            }
            set
            {
                this._bold = value;
                if (this._bold != "1")
                {
                    this.FontAttributes = FontAttributes.None;
                }
                else
                {
                    this.FontAttributes = FontAttributes.Bold;
                }
            }
        }

        /// <summary>
        /// Routes bound changes through the Bold setter so the font attributes follow the bound
        /// value.
        /// </summary>
        private static void BoldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var Label = ((LabelDate)bindable);
            Label.Bold = (String)newValue;
        }

        #endregion Bold

        #region BackColor

        public static readonly BindableProperty BackColorProperty =
        BindableProperty.Create("BackColor", typeof(String), typeof(LabelDate), "white", BindingMode.TwoWay, propertyChanged: BackColorPropertyChanged);

        String _BackColor = "white";

        /// <summary>
        /// Null or empty falls back to "white" before it is stored and handed to V_GetColor to set
        /// the background.
        /// </summary>
        public String BackColor
        {
            get
            {
                return this._BackColor;
            }
            set
            {
                if (String.IsNullOrEmpty(value) == true)
                {
                    value = "white";
                }
                this._BackColor = value;
                SetValue(BackColorProperty, value);
                this.BackgroundColor = RenrelorSmodb.V_GetColor(this._BackColor);
            }
        }

        /// <summary>
        /// Routes bound changes through the BackColor setter so the empty-value fallback also
        /// applies to bound data.
        /// </summary>
        private static void BackColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var Label = ((LabelDate)bindable);
            Label.BackColor = (String)newValue;
        }

        #endregion BackColor

        /// <summary>
        /// Padding, font size and background come from the shared grid style. Tail truncation keeps
        /// dates on one line.
        /// </summary>
        public LabelDate()
        {
            this.HorizontalTextAlignment = TextAlignment.Center;
            this.VerticalTextAlignment = TextAlignment.Center;
            this.Padding = renrelorDefault.GridViewStyle.Padding;
            this.FontSize = renrelorDefault.GridViewStyle.FontSize;
            this.LineBreakMode = LineBreakMode.TailTruncation;
            this.BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.GridViewStyle.BackGroundColorDefault);
        }
    }

    /// <summary>
    /// Start-aligned label for text columns that wraps by word. Its bold and background rules match
    /// the date and number labels.
    /// </summary>
    public class LabelText : RenrelorLabel
    {
        private RenrelorSmodb RenrelorSmodb = new RenrelorSmodb();

        #region Bold

        public static readonly BindableProperty BoldProperty =
        BindableProperty.Create("Bold", typeof(String), typeof(LabelText), "0", BindingMode.TwoWay, propertyChanged: BoldPropertyChanged);

        String _bold = "0";

        /// <summary>
        /// Unlike the date label, this setter also writes the bindable property, so its change
        /// callback runs again but stops on the unchanged value.
        /// </summary>
        public String Bold
        {
            get
            {
                return this._bold;
            }
            set
            {
                this._bold = value;
                this.SetValue(BoldProperty, value);
                if (this._bold != "1")
                {
                    this.FontAttributes = FontAttributes.None;
                }
                else
                {
                    this.FontAttributes = FontAttributes.Bold;
                }
            }
        }

        /// <summary>
        /// Routes bound changes through the Bold setter so the font attributes follow the bound
        /// value.
        /// </summary>
        private static void BoldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var Label = ((LabelText)bindable);
            Label.Bold = (String)newValue;
        }

        #endregion Bold

        #region BackColor

        public static readonly BindableProperty BackColorProperty =
        BindableProperty.Create("BackColor", typeof(String), typeof(LabelText), "white", BindingMode.TwoWay, propertyChanged: BackColorPropertyChanged);

        String _BackColor = "white";

        /// <summary>
        /// Null or empty becomes "white", so a row with a blank backcolor cell still gets a
        /// background color.
        /// </summary>
        public String BackColor
        {
            get
            {
                return this._BackColor;
            }
            set
            {
                if (String.IsNullOrEmpty(value) == true)
                {
                    value = "white";
                }
                this._BackColor = value;
                SetValue(BackColorProperty, value);
                this.BackgroundColor = RenrelorSmodb.V_GetColor(this._BackColor);
            }
        }

        /// <summary>
        /// Routes bound changes through the BackColor setter so the empty-value fallback also
        /// applies to bound data.
        /// </summary>
        private static void BackColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var Label = ((LabelText)bindable);
            Label.BackColor = (String)newValue;
        }

        #endregion BackColor

        /// <summary>
        /// Word wrapping lets long text grow the cell height, while the number and date labels
        /// truncate.
        /// </summary>
        public LabelText()
        {
            this.HorizontalTextAlignment = TextAlignment.Start;
            this.VerticalTextAlignment = TextAlignment.Center;
            this.Padding = renrelorDefault.GridViewStyle.Padding;
            this.FontSize = renrelorDefault.GridViewStyle.FontSize;
            this.LineBreakMode = LineBreakMode.WordWrap;
            this.BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.GridViewStyle.BackGroundColorDefault);
        }
    }

    /// <summary>
    /// End-aligned label for number columns, so digits line up on the right. The text itself comes
    /// from the format set on the column's binding.
    /// </summary>
    public class LabelNumer : RenrelorLabel
    {
        private RenrelorSmodb RenrelorSmodb = new RenrelorSmodb();

        #region Bold

        public static readonly BindableProperty BoldProperty =
        BindableProperty.Create("Bold", typeof(String), typeof(LabelNumer), "0", BindingMode.TwoWay, propertyChanged: BoldPropertyChanged);

        String _bold = "0";

        /// <summary>
        /// Only "1" sets bold. The value is written back to BoldProperty, which re-enters through
        /// the callback once and then stops.
        /// </summary>
        public String Bold
        {
            get
            {
                return this._bold;
            }
            set
            {
                this._bold = value;
                this.SetValue(BoldProperty, value);
                if (this._bold != "1")
                {
                    this.FontAttributes = FontAttributes.None;
                }
                else
                {
                    this.FontAttributes = FontAttributes.Bold;
                }
            }
        }

        /// <summary>
        /// Routes bound changes through the Bold setter so the font attributes follow the bound
        /// value.
        /// </summary>
        private static void BoldPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var Label = ((LabelNumer)bindable);
            Label.Bold = (String)newValue;
        }

        #endregion Bold

        #region BackColor

        public static readonly BindableProperty BackColorProperty =
        BindableProperty.Create("BackColor", typeof(String), typeof(LabelNumer), "white", BindingMode.TwoWay, propertyChanged: BackColorPropertyChanged);

        String _BackColor = "white";

        /// <summary>
        /// An empty value falls back to "white" before it is converted through V_GetColor.
        /// </summary>
        public String BackColor
        {
            get
            {
                return this._BackColor;
            }
            set
            {
                if (String.IsNullOrEmpty(value) == true)
                {
                    value = "white";
                }
                this._BackColor = value;
                SetValue(BackColorProperty, value);
                this.BackgroundColor = RenrelorSmodb.V_GetColor(this._BackColor);
            }
        }

        /// <summary>
        /// Routes bound changes through the BackColor setter so the empty-value fallback also
        /// applies to bound data.
        /// </summary>
        private static void BackColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var Label = ((LabelNumer)bindable);
            Label.BackColor = (String)newValue;
        }

        #endregion BackColor

        /// <summary>
        /// Tail truncation keeps numbers on a single line inside the fixed column width.
        /// </summary>
        public LabelNumer()
        {
            this.HorizontalTextAlignment = TextAlignment.End;
            this.VerticalTextAlignment = TextAlignment.Center;
            this.Padding = renrelorDefault.GridViewStyle.Padding;
            this.FontSize = renrelorDefault.GridViewStyle.FontSize;
            this.LineBreakMode = LineBreakMode.TailTruncation;
            this.BackgroundColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.GridViewStyle.BackGroundColorDefault);
        }
    }

    /// <summary>
    /// Base view for pages shown inside a RenrelorPopup, with shared alert and confirm helpers and
    /// virtual load and filter hooks.
    /// </summary>
    public class RenrelorContentView : Xamarin.Forms.ContentView
    {
        /// <summary>
        /// The popup hosting this view, assigned from outside.
        /// </summary>
        public RenrelorPopup thisParent;

        public RenrelorDataSet ReturnDataPage;
        public string ReturnPageName;

        public string TableName;
        public RenrelorDataRow ItemData;
        public RenrelorDataRow ItemDataEdit;
        public string M_Mode;
        /// <summary>
        /// Starts false and is not changed in this class.
        /// </summary>
        public bool isSaveOk = false;

        public UserInfo user = new UserInfo();

        public RenrelorSmlib RenrelorSmlib = new RenrelorSmlib();
        public RenrelorSmodb RenrelorSmodb = new RenrelorSmodb();

        public string cp_name = "";
        public string strParameter = "";
        public string strPageXaml = "";

        public RenrelorContentView()
        {
        }

        /// <summary>
        /// Overridable hook. The base does nothing, so a page that doesn't override it loads no
        /// data.
        /// </summary>
        public virtual void V_LoadData()
        {
        }

        /// <summary>
        /// async void, so the caller cannot await it or see when the alert closes, and an exception
        /// thrown here is not returned to the caller.
        /// </summary>
        public async void Msgbox(string MsgNote)
        {
            await Application.Current.MainPage.DisplayAlert("Thông báo", MsgNote, "Ok");
        }

        /// <summary>
        /// Awaitable variant that yields true when the Ok-labelled button is pressed and false for
        /// the cancel one.
        /// </summary>
        public async Task<Boolean> Msgbox(string MsgNote, string Ok, string cancel)
        {
            return await Application.Current.MainPage.DisplayAlert("Thông báo", MsgNote, Ok, cancel);
        }

        /// <summary>
        /// Builds and shows a custom popup whose message sits above a two-column button grid,
        /// Cancel on the left and Ok on the right. Both callbacks receive this view as sender, not
        /// the button.
        /// </summary>
        public void msgbox(string MsgNote, string Ok, string cancel, Action<object, EventArgs> actionOk, Action<object, EventArgs> actionCancel = null)
        {
            RenrelorPopup popup = new RenrelorPopup();

            var content = new StackLayout
            {
                Padding = 16,
                Spacing = 16,
            };

            var stackLayout1 = new StackLayout
            {
                Padding = 16,
                Orientation = StackOrientation.Horizontal,
            };

            var label1 = new RenrelorLabel
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.End,
                Text = MsgNote,
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 14
            };

            var grid1 = new Grid();

            var ButtonCancel = new RenrelorButton()
            {
                Text = cancel,
                Padding = new Thickness(0, 0, 0, 2),
                FontSize = 12,
                HeightRequest = 32,
                BackgroundColor = Color.FromHex("#EAEAEA"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var buttonOk = new RenrelorButton()
            {
                Text = Ok,
                Padding = new Thickness(0, 0, 0, 2),
                FontSize = 12,
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            stackLayout1.Children.Add(label1);
            grid1.Children.Add(ButtonCancel, 0, 0);
            grid1.Children.Add(buttonOk, 1, 0);

            content.Children.Add(stackLayout1);
            content.Children.Add(grid1);

            // Closes the popup before running actionCancel. A null actionCancel just closes it.
            ButtonCancel.Clicked += (si, ei) =>
            {
                popup.IsOpen = false;
                if (actionCancel != null) { actionCancel(this, ei); }
            };

            // The popup closes before actionOk runs, then the Ok button is disabled for two
            // seconds to absorb repeated taps.
            buttonOk.Clicked += async (si, ei) =>
            {
                popup.IsOpen = false;
                if (actionOk != null) { actionOk(this, ei); }
                buttonOk.IsEnabled = false;
                await Task.Delay(2000);
                buttonOk.IsEnabled = true;
            };

            // Sized from the main page's width minus 32, so the page must already be laid out for
            // the width to be meaningful.
            popup.PopupView.WidthRequest = Application.Current.MainPage.Width - 32;
            popup.ContentView = content;
            popup.Show(false);
        }

        /// <summary>
        /// Overridable filter hook that does nothing in the base class.
        /// </summary>
        public virtual void V_Fillter()
        {
        }
    }

    /// <summary>
    /// Holds one record's approval steps and attachments for binding. Property setters raise
    /// nothing on their own, so RefreshData must be called after the lists change.
    /// </summary>
    public class dataDuyet : INotifyPropertyChanged
    {
        public RenrelorDataRow ItemCtDuyet { get; set; }

        public ObservableCollection<itemdataDuyet> itemdataDuyet { get; set; }

        public bool isVisable { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Replaces the step list with the rows that match the filter string strkey. Every step is
        /// marked visible except the last; for three matching rows, items 0 and 1 stay visible and
        /// item 2 is hidden. isVisable is true only when at least one row matched.
        /// </summary>
        public void getDataStepProcess(RenrelorDataTable dtDataStep, string strkey)
        {
            this.itemdataDuyet = new ObservableCollection<itemdataDuyet>();
            foreach (RenrelorDataRow ctDuyet in dtDataStep.Select(strkey))
            {
                this.itemdataDuyet.Add(new itemdataDuyet { itemListDuyet = ctDuyet, isVisable = true });
            }
            this.isVisable = false;
            if (this.itemdataDuyet.Count > 0)
            {
                this.isVisable = true;
                this.itemdataDuyet[this.itemdataDuyet.Count - 1].isVisable = false;
            }
        }

        public RenrelorDataTable DtSysAttack { get; set; }
        /// <summary>
        /// DtSysAttack starts null, so getDataSysAtack must run before this is read.
        /// </summary>
        public bool isVisableSysAtack { get { return DtSysAttack.Count > 0; } }

        /// <summary>
        /// Rebuilds DtSysAttack from dtDataAtatck.Clone(), then adds each row that matches strkey.
        /// The table created on the first line is replaced at once.
        /// </summary>
        public void getDataSysAtack(RenrelorDataTable dtDataAtatck, string strkey)
        {
            DtSysAttack = new RenrelorDataTable();
            DtSysAttack = dtDataAtatck.Clone();
            foreach (RenrelorDataRow row in dtDataAtatck.Select(strkey))
            {
                DtSysAttack.Add(row);
            }
        }

        /// <summary>
        /// A null property name tells bound views that every property may have changed, so one call
        /// refreshes all bindings.
        /// </summary>
        public void RefreshData()
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(null));
            }
        }
    }

    /// <summary>
    /// One approval step row with a flag that hides the item for the last step in the list.
    /// </summary>
    public class itemdataDuyet : INotifyPropertyChanged
    {
        public RenrelorDataRow itemListDuyet { get; set; }

        public bool isVisable { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises a change for all properties, because setting isVisable or itemListDuyet notifies
        /// nothing by itself.
        /// </summary>
        public void RefreshData()
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(null));
            }
        }
    }
}
