/*
 * Shows a list of lotrinhdata entries by binding the public lotrinhdatas list to the listLoTrinh
 * control when V_LoadData runs.
 */
using framewordv2;
using Syncfusion.SfRating.XForms;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.ChonXe.ContenView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class cvTTLoTrinh : RenrelorContentView
    {
        public RenrelorDataTable dtTTLoTrinh;
        /// <summary>
        /// Fill this list before V_LoadData runs, because the control is given this list itself.
        /// </summary>
        public List<lotrinhdata> lotrinhdatas = new List<lotrinhdata>();
        public cvTTLoTrinh()
        {
            InitializeComponent();
        }
        public override void V_LoadData()
        {
            // A plain List sends no change notifications, so items added after this assignment do
            // not appear on their own.
            listLoTrinh.ItemsSource = lotrinhdatas;
        }
    }
}
