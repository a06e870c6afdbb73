/*
 * Builds a filter form from the rows of dtHeader and reads the user's input back as a condition
 * string. V_LoadData adds one input per header row to a list template, picking a date, numeric,
 * lookup or text control by Field_Type. Each control is bound to a column of the single row it
 * appends to dtClone. V_Fillter then walks the same header rows and turns the filled columns of
 * dtClone's first row into "col=value and …" terms in strParameter. dtHeader and dtClone must be
 * set before V_LoadData, and V_Fillter relies on the row V_LoadData adds.
 */
using System;
using System.Runtime.CompilerServices;
using framewordv2;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using framewordv2.View.ContentView;

namespace framewordv2.View.ContentView
{
    public partial class CvListFillter : RenrelorContentView
    {
        /// <summary>
        /// Named lookup tables; a lookup button gets its table only when its table name is a key
        /// here, and when this is null buttons get none.
        /// </summary>
        public RenrelorDataSet dsLookup;
        /// <summary>
        /// Holds the values being edited: the list shows its rows, and V_Fillter reads only row 0.
        /// </summary>
        public RenrelorDataTable dtClone;
        /// <summary>
        /// One row per filter field, read for Field_Head1, Field_Type, Field_Name and procedure.
        /// </summary>
        public RenrelorDataTable dtHeader;
        RenrelorListView lsData = new RenrelorListView();

        public CvListFillter()
        {
            InitializeComponent();
        }
        public override void V_LoadData()
        {
            base.V_LoadData();
            // The template is built once per list item, so each row of dtClone gets a full set of
            // inputs.
            lsData.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout stack = new StackLayout();
                foreach (var item in dtHeader.Rows())
                {
                    // Header Label    
                    StackLayout _stackType = new StackLayout();
                    RenrelorLabel _label = new RenrelorLabel { FontSize = 12.5, renrelorLabeType = RenrelorLabeType.labelPhu };
                    _label.Text = item["Field_Head1"].ToString().Trim();
                    _stackType.Children.Add(_label);
                    // "D" gives a date picker, "N" a numeric box and "L" a lookup button; any
                    // other code falls back to a text entry.
                    switch (item["Field_Type"].ToString().Trim())
                    {
                        case "D":
                            RenrelorDate _date = new RenrelorDate();
                            // Each control binds to "[name]" on the item, so the value the user
                            // enters is written straight into that column of the dtClone row.
                            _date.SetBinding(RenrelorDate.ValueProperty, new Binding("[" + item["Field_Name"].ToString().Trim() + "]"));
                            _stackType.Children.Add(new RenrelorFram { Content = _date, Padding = new Thickness(5, 0), BorderColor = renrelorDefault.borderColor, HeightRequest = 35 });
                            break;
                        case "N":
                            RenrelorNumeric _number = new RenrelorNumeric();
                            _number.SetBinding(Syncfusion.SfNumericTextBox.XForms.SfNumericTextBox.ValueProperty, new Binding("[" + item["Field_Name"].ToString().Trim() + "]"));
                            _stackType.Children.Add(new RenrelorFram { Content = _number, Padding = new Thickness(5, 0), BorderColor = renrelorDefault.borderColor, HeightRequest = 35 });
                            break;
                        case "L":
                            RenrelorButtonLookup _button = new RenrelorButtonLookup();
                            string procString = item["procedure"].ToString().Trim();
                            // procedure is split on "#" as table#field#display, with optional
                            // fourth and fifth parts; "T#id#name" gives TabelName T, Field_Name id
                            // and Field_Display name. With fewer than three parts the button is
                            // added unconfigured and unbound.
                            if (procString.Split("#").Length >= 3)
                            {
                                _button.TabelName = procString.Split("#")[0].ToString();
                                _button.Field_Name = procString.Split("#")[1].ToString();
                                _button.Field_Display = procString.Split("#")[2].ToString();
                                if (dsLookup != null && dsLookup.ContainsKey(_button.TabelName) ) { _button.DtLookup = dsLookup.Tables(_button.TabelName); }
                                if (procString.Split("#").Length >= 4) { _button.DataField = procString.Split("#")[3].ToString(); }
                                if (procString.Split("#").Length >= 5) { _button.DisplayField = procString.Split("#")[4].ToString(); }
                                _button.SetBinding(RenrelorButtonLookup.ValueProperty, new Binding("[" + item["Field_Name"].ToString().Trim() + "]"));
                            }
                            _stackType.Children.Add(new RenrelorFram { Content = _button, Padding = 5, BorderColor = renrelorDefault.borderColor, HeightRequest = 30 });
                            break;
                        default:
                            RenrelorEntry _entry = new RenrelorEntry();
                            _entry.SetBinding(Entry.TextProperty, new Binding("[" + item["Field_Name"].ToString().Trim() + "]"));
                            _stackType.Children.Add(new RenrelorFram { Content = _entry, Padding = new Thickness(0), BorderColor = renrelorDefault.borderColor, HeightRequest = 35 });
                            break;
                    }
                    stack.Children.Add(_stackType);
                }
                return stack;
            });
         
            lsData.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple;
            lsData.AutoFitMode = AutoFitMode.Height;
            // Each call appends another empty row, and the controls bound to the first row supply
            // the filter values.
            dtClone.Add(dtClone.NewRow());
            lsData.ItemsSource = dtClone;
            // Height grows by 75 per header row, so four fields give 300.
            RenrelorFram _fram = new RenrelorFram() { Padding = new Thickness(16,0), 
                HeightRequest = dtHeader.Count*75
            };
            _fram.Content = lsData;
            Content = _fram;
        }
        public override void V_Fillter()
        {
            base.V_Fillter();
            var colName = "";
            // Cleared first so every call builds the string from scratch.
            strParameter = "";
            foreach (var item in dtHeader.Rows())
            {
                colName = item["field_name"].ToString();
                // Skips fields with no matching column or an empty value, so untouched inputs add
                // no term.
                if (dtClone.ContainColumn(colName) && !string.IsNullOrEmpty(dtClone.Rows(0)[colName].ToString()))
                {
                    // Branches on the runtime type name of the stored value, upper-cased, not on
                    // Field_Type.
                    switch (dtClone.Rows(0)[colName].GetType().Name.ToString().Trim().ToUpper())
                    {
                        case "DATETIME":
                            // Dates are written month/day/year between "#" marks.
                            this.strParameter += colName + "=#" + ((DateTime)dtClone.Rows(0)[colName]).ToString("MM/dd/yyyy") + "# and ";
                            break;
                        case "BOOLEAN":
                            this.strParameter += colName + "='" + (((bool)dtClone.Rows(0)[colName]) == true ? "true" : "false") + "' and ";
                            break;
                        default:
                            // Single quotes are doubled, so it's becomes 'it''s' inside the quoted
                            // value.
                            this.strParameter += colName + "='" + dtClone.Rows(0)[colName].ToString().Replace("'", "''") + "' and ";
                            break;
                    }
                }
            }
            // Closes the trailing " and "; with A='x' set the result is "A='x' and  1= 1", and
            // with nothing set it is just " 1= 1".
            this.strParameter +=" 1= 1" ;
        }
    }
}
