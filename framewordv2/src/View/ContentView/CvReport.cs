/*
 * Builds a report filter form. V_LoadData calls CP_MobiSysGetFillterReport with the report code.
 * It keeps table 1 as the field definitions and table 0 as the filter values, and passes the last
 * table to V_SetDataToDataset for lookup data. Then it builds a list whose template makes one
 * labelled editor per definition that names a column of table 0, bound through the row indexer.
 * V_Fillter later turns row 0 of those values into the '#'-separated strParameter, so it relies on
 * V_LoadData having filled Data.
 */
using System;
using Xamarin.Forms;

namespace framewordv2.View.ContentView
{
    public class Cvreport : RenrelorContentView
    {
        /// <summary>
        /// Field definitions; the code reads its Field_Name, Field_Head1, Field_Type and procedure
        /// columns.
        /// </summary>
        private RenrelorDataTable dtHeader;
        /// <summary>
        /// Filter values; the editors write into its rows and V_Fillter reads only row 0.
        /// </summary>
        private RenrelorDataTable Data = new RenrelorDataTable();
        RenrelorListView lsData = new RenrelorListView();
        /// <summary>
        /// Lookup tables, found by name, for editors of type L.
        /// </summary>
        RenrelorDataSet dslookup = new RenrelorDataSet();
        public Cvreport()
        {
            
        }
        public async void V_LoadData(string _procedure)
        {
            this.cp_name = _procedure;
            // The procedure text must contain a '#': the part after the first one is sent, so
            // "#rpt01" gives "rpt01##unit#user"; text without '#' makes index [1] throw.
            ReturnData data = await this.RenrelorSmlib.SQLExecute("CP_MobiSysGetFillterReport", this.cp_name.Split('#')[1] + "##" + user.Ma_Dvcs + '#' + user.UserName);
            if (data == null)
            {
                return;
            }
            if (!data.status)
            {
                Msgbox(data.message);
                return;
            }
            // At least two tables are required; with exactly two, the last table handed to the
            // lookup setup is table 1, the same one used as dtHeader.
            dtHeader = data.data.Tables(1);
            Data = data.data.Tables(0);
            dslookup = this.RenrelorSmodb.V_SetDataToDataset(data.data,data.data.Tables(data.data.Count -1));
            // The template runs again for each list item and loops over every field definition
            // each time.
            this.lsData.ItemTemplate = new DataTemplate(() =>
            {
                StackLayout stackmain = new StackLayout();
                foreach (RenrelorDataRow Row in dtHeader)
                {
                    // A definition whose Field_Name is not a column of Data gets no label or
                    // editor.
                    if (Data.ContainColumn(Row["Field_Name"].ToString().Trim()))
                    {
                        StackLayout stacklabel = new StackLayout();
                        RenrelorLabel  lblname = new RenrelorLabel();
                        lblname.FontSize = 12.5;
                        lblname.renrelorLabeType = RenrelorLabeType.labelPhu;
                        lblname.Text = Row["Field_Head1"].ToString().Trim();
                        stacklabel.Children.Add(lblname);
                        // The type code is trimmed but case-sensitive: D gives a date, N a number,
                        // L a lookup, and anything else a text entry.
                        switch (Row["Field_Type"].ToString().Trim())
                        {
                            case "D":
                                RenrelorDate renrelorDate = new RenrelorDate();
                                // A "[name]" path binds through the row's indexer, so edits are
                                // written straight back into that column of the row.
                                renrelorDate.SetBinding(RenrelorDate.ValueProperty, new Binding("[" + Row["Field_Name"].ToString().Trim() + "]"));
                                renrelorDate.VerticalOptions = LayoutOptions.Center;
                                stacklabel.Children.Add(new RenrelorFram()
                                {
                                    Padding = new Thickness(12, 4, 12, 0),
                                    BorderColor = renrelorDefault.borderColor,
                                    HeightRequest = 35,
                                    Content = renrelorDate
                                });
                                break;
                            case "N":
                                RenrelorNumeric RenrelorNumeric = new RenrelorNumeric();
                                RenrelorNumeric.SetBinding(Syncfusion.SfNumericTextBox.XForms.SfNumericTextBox.ValueProperty, new Binding("[" + Row["Field_Name"].ToString().Trim() + "]"));
                                stacklabel.Children.Add(new RenrelorFram()
                                {
                                    Padding = new Thickness(12, 4, 12, 0),
                                    BorderColor = renrelorDefault.borderColor,
                                    HeightRequest = 35,
                                    Content = RenrelorNumeric
                                });
                                break;
                            case "L":
                                RenrelorButtonLookup RenrelorButtonLookup = new RenrelorButtonLookup();
                                string exevalue = Row["procedure"].ToString().Trim();
                                // The lookup spec is table#field#display with optional fourth and
                                // fifth parts; for example, "A#B#C" sets only the first three.
                                // With fewer than three parts the button is still shown, but it
                                // has no data and no binding.
                                if (exevalue.Split('#').Length >= 3)
                                {
                                    RenrelorButtonLookup.TabelName = exevalue.Split('#')[0].ToString();
                                    RenrelorButtonLookup.Field_Name = exevalue.Split('#')[1].ToString();
                                    RenrelorButtonLookup.Field_Display = exevalue.Split('#')[2].ToString();
                                    if (exevalue.Split('#').Length >= 4)
                                    {
                                        RenrelorButtonLookup.DataField = exevalue.Split('#')[3].ToString();
                                    }
                                    if (exevalue.Split('#').Length >= 5)
                                    {
                                        RenrelorButtonLookup.DisplayField = exevalue.Split('#')[4].ToString();
                                    }
                                    // The lookup data is the dslookup table named by the first
                                    // part of the spec.
                                    RenrelorButtonLookup.DtLookup = this.dslookup.Tables(RenrelorButtonLookup.TabelName);
                                    RenrelorButtonLookup.SetBinding(RenrelorButtonLookup.ValueProperty, new Binding("[" + Row["Field_Name"].ToString().Trim() + "]"));
                                }
                                stacklabel.Children.Add(new RenrelorFram()
                                {
                                    Padding = new Thickness(0, 1, 0, 3),
                                    BorderColor = renrelorDefault.borderColor,
                                    HeightRequest = 35,
                                    Content = RenrelorButtonLookup
                                });
                                break;
                            default:
                                RenrelorEntry RenrelorEntry = new RenrelorEntry();
                                RenrelorEntry.SetBinding(Entry.TextProperty, new Binding("[" + Row["Field_Name"].ToString().Trim() + "]"));
                                stacklabel.Children.Add(new RenrelorFram()
                                {
                                    Padding = new Thickness(0, 0),
                                    BorderColor = renrelorDefault.borderColor,
                                    HeightRequest = 35,
                                    Content = RenrelorEntry
                                });
                                break;
                        }
                        stackmain.Children.Add(stacklabel);
                    }
                }
                return stackmain;
            });
            lsData.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple;
            lsData.AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.Height;
            lsData.ItemsSource = this.Data;
            RenrelorFram Card = new RenrelorFram
            {
                Padding = new Thickness(16, 0.0, 16, 8),
                HeightRequest = this.dtHeader.Count * (double)72,
                Content = this.lsData
            };
            // Each load replaces the whole content with a new card.
            this.Content = Card;
        }
        public override void V_Fillter()
        {
            base.V_Fillter();
            this.strParameter = "";
            // Values are written in column order, each followed by '#', and the last '#' is then
            // cut; for example, true, "abc" and 5 give "1#abc#5". Dates become eight digits, year
            // then month then day.
            foreach (string _collumns in Data.Columns())
            {
                // GetType is called on each value of row 0, so every value must be non-null.
                if (Data.Rows(0)[_collumns].GetType().Name.ToUpper() == "DateTime".ToUpper())
                {
                    this.strParameter = this.strParameter + ((DateTime)(this.Data.Rows(0)[_collumns])).ToString("yyyyMMdd") + '#';
                }
                else if (Data.Rows(0)[_collumns].GetType().Name.ToUpper() == "Boolean".ToUpper())
                {
                    this.strParameter += ((bool)(Data.Rows(0)[_collumns]) ? "1" : "0") + '#';

                }
                else
                {
                    this.strParameter = this.strParameter + this.Data.Rows(0)[_collumns].ToString() + '#';
                }
            }
            // The check needs more than one character, so a single empty column leaves "#" as it
            // is, and no columns leave an empty string.
            if (this.strParameter.Length > 1)
            {
                this.strParameter = this.strParameter.Substring(0, this.strParameter.Length - 1);
            }
        }
    }
}
