/*
 * Holds bindable data for one hotel entry: its room list, a display height and a data row. Setting
 * ishow raises a change notification, then switches strChitiet between two label texts, which
 * raises its own notification.
 */
using framewordv2;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace mobiapv2.View.Customer.DatPhong
{
    public class dataKhachSan: INotifyPropertyChanged
    {
        public List<dataPhongKhachSan> lsDataPhong { get; set; }
        bool _ishow;
        /// <summary>
        /// Starts as the same text the false branch of ishow assigns, so the label agrees with
        /// ishow's default of false before any set.
        /// </summary>
        string _strChitiet = "Chi tiết";
        public double heightData { get; set; }
        public RenrelorDataRow TTKS { get; set; }
        public bool ishow
        {
            get
            {
                return _ishow;
            }
            set
            {
                // Notifies on every set, even when the value is unchanged, so bindings refresh on
                // each toggle.
                _ishow = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ishow"));
                if (_ishow)
                {
                    strChitiet = "Thu gọn";
                }
                else
                {
                    strChitiet = "Chi tiết";
                }
            }
        }
        public string strChitiet {
            get
            {
                return _strChitiet;
            }
            set
            {
                _strChitiet = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("strChitiet"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
    /// <summary>
    /// Pairs one room row with its detail table; these properties raise no change notifications.
    /// </summary>
    public class dataPhongKhachSan
    {
        public RenrelorDataRow phongkhachsan { get; set; }
        public RenrelorDataTable chitietphongkhachsan { get; set; }
    }
}
