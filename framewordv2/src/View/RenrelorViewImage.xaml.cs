/*
 * Shows renrelorDefault.ImageUser in imgView as soon as the page is built; V_Close closes the
 * form.
 */
using Syncfusion.Licensing;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace framewordv2.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RenrelorViewImage : RenrelorForm
    {
        public RenrelorViewImage()
        {
            InitializeComponent();
            imgView.Source = renrelorDefault.ImageUser;
        }
        private void V_Close(object sender, System.EventArgs e)
        {
            Close();
        }
    }
}
