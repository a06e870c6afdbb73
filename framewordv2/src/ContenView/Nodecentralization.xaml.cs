/*
 * A content view that only loads its XAML-defined layout when it is constructed.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.ContenView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Nodecentralization : RenrelorContentView
    {
        public Nodecentralization()
        {
            InitializeComponent();
          
        }
    }
}
