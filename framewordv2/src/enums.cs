/*
 * Shared enums for label roles, list view modes, button sizes and styles, and icon choices.
 */
namespace framewordv2
{
    /// <summary>
    /// Display roles for labels; RenrelorPopEdit uses labelChinh for its title.
    /// </summary>
    public enum RenrelorLabeType
    {
        labelChinh,
        labelPhu,
        labelHighLine,
        labelhindText
    }
    /// <summary>
    /// List modes: default display, searching, or selecting items.
    /// </summary>
    public enum ListCurrenViewDef
    {
        defaultview,
        searchview,
        selectview
    }
    /// <summary>
    /// Two button sizes, small and medium.
    /// </summary>
    public enum buttonSize
    {
        buttonSmall,
        buttonMedium
    }
    /// <summary>
    /// Button styles: confirm and cancel, each in a filled, outline or sub variant, plus one
    /// telephone style.
    /// </summary>
    public enum buttonStyle
    {
        renrelorButtonOK,
        renrelorButtonCancel,
        renrelorTelephone,
        renrelorButtonOkOutline,
        renrelorButtonCancelOutline,
        renrelorButtonSubOk,
        renrelorButtonSubCancel
    }
    /// <summary>
    /// Icon choices, with none as the default value. RenrelorPopEdit uses Clear for its close icon.
    /// </summary>
    public enum iconRenrelorData
    {
        none,
        Person,
        Password,
        Data,
        PhoneMessager,
        Delete,
        Groupperson,
        Search,
        Filter,
        DNS,
        Back,
        Dashboard,
        Notifications,
        Add,
        Arrow_drop_down,
        Arrow_drop_up,
        Check_box_outline_blank,
        Check_box,
        Select_all,
        Clear,
        Save,
        More_vert,
        Supervisor_account,
        Perm_phone_msg,
        Grading,
        Price_check,
        published_with_changes,
        recent_actors,
        events,
        watch_later,
        Pdf
    }

}
