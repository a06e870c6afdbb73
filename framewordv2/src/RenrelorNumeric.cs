/*
 * A numeric entry preset for whole numbers across the full long range, right-aligned and
 * digit-grouped, with border, text colour, size and family taken from
 * renrelorDefault.NumericStyle. The private NumericType setter switches the format between whole
 * numbers and two decimal places.
 */
using Syncfusion.SfNumericTextBox.XForms;

namespace framewordv2
{
    public class RenrelorNumeric : SfNumericTextBox
    {
        public RenrelorNumeric()
        {

            // Spaces split the digits into groups of three, and the final 0 keeps at least one
            // digit, so zero shows as 0.
            FormatString = "### ### ### ### ### ##0";
            Minimum = long.MinValue;
            Maximum = long.MaxValue;
            AllowNull = false;
            EnableGroupSeparator = true;
            // Group separators appear only once the box loses focus.
            GroupSeparatorMode = GroupSeparatorMode.LostFocus;
            TextAlignment = Xamarin.Forms.TextAlignment.End;
            BorderColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.NumericStyle.Color_Border);
            TextColor = renrelorDefault.renrelorSmodb.V_GetColor(renrelorDefault.NumericStyle.TextColor);
            FontSize = renrelorDefault.NumericStyle.FontSize;
            FontFamily = renrelorDefault.NumericStyle.FontFamily;

        }
         
        enum numerictype
        {
            so_nguyen=0,so_thapPhan=1
        }
        numerictype NumericType
        {
            set
            {
                if (value == numerictype.so_thapPhan)
                {
                    FormatString = "### ### ### ### ### ##0.00";
                }
                else
                {
                    FormatString = "### ### ### ### ### ##0";
                }
            }
        }
    }
}
