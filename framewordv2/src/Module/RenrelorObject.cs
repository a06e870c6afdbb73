 /*
  * Holds style settings as plain get/set properties: background colors for the default, ok, cancel
  * and sub-button states, padding and height, text color and font, and button border, focus and
  * disabled colors.
  */
 namespace framewordv2.Module
{
    /// <summary>
    /// Colors are kept as strings and sizes as doubles. Nothing here checks their format or range,
    /// so a bad value only fails where it is used.
    /// </summary>
    public class RenrelorObject
    {      
        // BackGroundColors
        public string BackGroundColorDefault { get; set; }
        public string BackGroundColorOk { get; set; }
        public string BackGroundColorCancel { get; set; }
        public string BackGroundColorSubOk { get; set; }
        public string BackGroundColorSubCancel { get; set; }

        // Padding, Height
        public double Padding { get; set; }
        public double Height { get; set; }
        // TextColor, FontSize, FontFamily
        public string TextColor { get; set; }
        public double FontSize { get; set; }
        public string FontFamily { get; set; }

        //Button Control
        public double Corner_Radius { get; set; }
        public string Color_Border { get; set; }
        public string BackGroundColor_Focus { get; set; }
        public string TextColor_Focus { get; set; }
        public string Color_Border_Focus { get; set; }
        public string BackGroundColor_Disable { get; set; }
        public string TextColor_Disable { get; set; }
        public string Color_Border_Disable { get; set; }
    }
}
