/*
 * Each time the page appears, it runs a query and, if the check passes and the first table has a
 * row, binds the page to that first row.
 */
using System;
using framewordv2;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.VeCuaToi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmViTriXe : RenrelorForm
    {
        private RenrelorDataRow drPh;
        public FrmViTriXe()
        {
            InitializeComponent();
            AddBarControl("Vị trí xe", false, false);
        }

        /// <summary>
        /// Runs on every appearance, so the query reruns and the page rebinds whenever the user
        /// returns here.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var dataReturn = await RenrelorSmlib.SQLExecute(cp_name,
                strParameter, false);
            if (!await RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
            {
                return;
            }

            // If the first table is empty, drPh and BindingContext keep their earlier values.
            if (dataReturn.data.Tables(0).Count < 1)
            {
                return;
            }

            drPh = dataReturn.data.Tables(0).Rows(0);

            // The XAML bindings resolve against this row.
            BindingContext = drPh;
        }
    }
}
