using System.Collections.Generic;

namespace framewordv2.View.ContentView.VeCuaToi {
    public partial class FrmCTVe : RenrelorForm {
        RenrelorListView DataCTVe;
        global::Xamarin.Forms.StackLayout stackDoiHuy;
        RenrelorButton cmdHuyAll, cmdDoiAll, cmdThanhToan;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            if (global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled) {
                if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery{
                AssemblyName = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::framewordv2.View.ContentView.VeCuaToi.FrmCTVe)).Assembly.GetName(),
                ResourcePath = "View/ContentView/VeCuaToi/FrmCTVe.xaml",
                Instance = this
                })) {
                    __InitComponentRuntime();
                    return ;
                }
            }
            if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null) {
                __InitComponentRuntime();
                return ;
            }
            var rootLayout = new global::Xamarin.Forms.StackLayout();
            var contentLayout = new global::Xamarin.Forms.StackLayout();
            var bottomLayout = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.Internals.INameScope rootNameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(this);
            if (rootNameScope == null) {
                rootNameScope = new global::Xamarin.Forms.Internals.NameScope();
            }
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(this, rootNameScope);
            rootNameScope.RegisterName ("DataCTVe", DataCTVe = new RenrelorListView());
            if (((global::Xamarin.Forms.Element)DataCTVe).StyleId == null) {
                ((global::Xamarin.Forms.Element)DataCTVe).StyleId = "DataCTVe";
            }
            rootNameScope.RegisterName ("stackDoiHuy", stackDoiHuy = new global::Xamarin.Forms.StackLayout());
            if (((global::Xamarin.Forms.Element)stackDoiHuy).StyleId == null) {
                ((global::Xamarin.Forms.Element)stackDoiHuy).StyleId = "stackDoiHuy";
            }
            rootNameScope.RegisterName ("cmdHuyAll", cmdHuyAll = new RenrelorButton());
            if (((global::Xamarin.Forms.Element)cmdHuyAll).StyleId == null) {
                ((global::Xamarin.Forms.Element)cmdHuyAll).StyleId = "cmdHuyAll";
            }
            rootNameScope.RegisterName ("cmdDoiAll", cmdDoiAll = new RenrelorButton());
            if (((global::Xamarin.Forms.Element)cmdDoiAll).StyleId == null) {
                ((global::Xamarin.Forms.Element)cmdDoiAll).StyleId = "cmdDoiAll";
            }
            rootNameScope.RegisterName ("cmdThanhToan", cmdThanhToan = new RenrelorButton());
            if (((global::Xamarin.Forms.Element)cmdThanhToan).StyleId == null) {
                ((global::Xamarin.Forms.Element)cmdThanhToan).StyleId = "cmdThanhToan";
            }
            {
                ((global::Xamarin.Forms.BindableObject)rootLayout).SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0d);
                ((global::Xamarin.Forms.BindableObject)rootLayout).SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                ((global::Xamarin.Forms.BindableObject)rootLayout).SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                ((global::Xamarin.Forms.BindableObject)contentLayout).SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(12, 0, 12, 0));
                ((global::Xamarin.Forms.BindableObject)contentLayout).SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9568627476692200d, 0.9568627476692200d, 0.9568627476692200d, 1.0000000000000000d));
                ((global::Xamarin.Forms.BindableObject)contentLayout).SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                ((global::Xamarin.Forms.BindableObject)contentLayout).SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                ((global::Xamarin.Forms.BindableObject)contentLayout).SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0d);
                ((global::Xamarin.Forms.BindableObject)DataCTVe).SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                ((global::Xamarin.Forms.BindableObject)DataCTVe).SetValue(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9568627476692200d, 0.9568627476692200d, 0.9568627476692200d, 1.0000000000000000d));
                ((global::Xamarin.Forms.BindableObject)DataCTVe).SetValue(global::Syncfusion.ListView.XForms.SfListView.AutoFitModeProperty, global::Syncfusion.ListView.XForms.AutoFitMode.DynamicHeight);
                ((global::Xamarin.Forms.BindableObject)DataCTVe).SetValue(global::Syncfusion.ListView.XForms.SfListView.SelectionModeProperty, global::Syncfusion.ListView.XForms.SelectionMode.Multiple);
                ((global::Xamarin.Forms.BindableObject)DataCTVe).SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                ((global::Xamarin.Forms.BindableObject)DataCTVe).SetValue(global::Syncfusion.ListView.XForms.SfListView.SelectionBackgroundColorProperty, global::Xamarin.Forms.Color.Transparent);
                ((global::Xamarin.Forms.BindableObject)DataCTVe).SetValue(global::Syncfusion.ListView.XForms.SfListView.ItemSpacingProperty, new global::Xamarin.Forms.Thickness(0, 0, 0, 8));
                ((global::Xamarin.Forms.BindableObject)DataCTVe).SetValue(global::Syncfusion.ListView.XForms.SfListView.HeaderTemplateProperty, new global::Xamarin.Forms.DataTemplate(LoadHeaderTemplate));
                ((global::Xamarin.Forms.BindableObject)DataCTVe).SetValue(global::Syncfusion.ListView.XForms.SfListView.ItemTemplateProperty, new global::Xamarin.Forms.DataTemplate(LoadItemTemplate));
            }
            ((global::Xamarin.Forms.Layout<global::Xamarin.Forms.View>)contentLayout).Children.Add(DataCTVe);
            {
                ((global::Xamarin.Forms.BindableObject)bottomLayout).SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 8d);
                var bottomPadding = new global::Xamarin.Forms.OnPlatform<global::Xamarin.Forms.Thickness>();
                var iosPadding = new global::Xamarin.Forms.On ();
                iosPadding.Platform = new List<string>(1){"iOS"};
                iosPadding.Value = new global::Xamarin.Forms.Thickness(0, 0, 0, 16);
                bottomPadding.Platforms.Add(iosPadding);
                var androidPadding = new global::Xamarin.Forms.On ();
                androidPadding.Platform = new List<string>(1){"Android"};
                androidPadding.Value = new global::Xamarin.Forms.Thickness(0, 0, 0, 8);
                bottomPadding.Platforms.Add(androidPadding);
                ((global::Xamarin.Forms.BindableObject)bottomLayout).SetValue(global::Xamarin.Forms.Layout.PaddingProperty, (global::Xamarin.Forms.Thickness)bottomPadding);
            }
            {
                ((global::Xamarin.Forms.BindableObject)stackDoiHuy).SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
                {
                    ((global::Xamarin.Forms.BindableObject)cmdHuyAll).SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
                    ((global::Xamarin.Forms.BindableObject)cmdHuyAll).SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextProperty, "Hủy toàn bộ");
                    ((global::Xamarin.Forms.BindableObject)cmdHuyAll).SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, 12d);
                    ((global::Xamarin.Forms.BindableObject)cmdHuyAll).SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 36d);
                    ((global::Xamarin.Forms.BindableObject)cmdHuyAll).SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
                    ((global::Xamarin.Forms.BindableObject)cmdHuyAll).SetValue(global::Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9921568632125854d, 0.9254902005195618d, 0.9137254953384399d, 1.0000000000000000d));
                    ((global::Xamarin.Forms.BindableObject)cmdHuyAll).SetValue(global::Syncfusion.XForms.Buttons.SfButton.BorderColorProperty, new global::Xamarin.Forms.Color(0.9372549057006836d, 0.2549019753932953d, 0.13725490868091583d, 1.0000000000000000d));
                    ((global::Xamarin.Forms.BindableObject)cmdHuyAll).SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextColorProperty, new global::Xamarin.Forms.Color(0.9372549057006836d, 0.2549019753932953d, 0.13725490868091583d, 1.0000000000000000d));
                    ((global::Xamarin.Forms.BindableObject)cmdHuyAll).SetValue(global::Syncfusion.XForms.Buttons.SfButton.BorderWidthProperty, 1d);
                    ((global::Xamarin.Forms.BindableObject)cmdHuyAll).SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                }
                ((global::Xamarin.Forms.Layout<global::Xamarin.Forms.View>)stackDoiHuy).Children.Add(cmdHuyAll);
                {
                    ((global::Xamarin.Forms.BindableObject)cmdDoiAll).SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                    ((global::Xamarin.Forms.BindableObject)cmdDoiAll).SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextProperty, "Đổi toàn bộ");
                    ((global::Xamarin.Forms.BindableObject)cmdDoiAll).SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, 12d);
                    ((global::Xamarin.Forms.BindableObject)cmdDoiAll).SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 36d);
                    ((global::Xamarin.Forms.BindableObject)cmdDoiAll).SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
                    ((global::Xamarin.Forms.BindableObject)cmdDoiAll).SetValue(global::Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.9176470637321472d, 0.9176470637321472d, 0.9176470637321472d, 1.0000000000000000d));
                    ((global::Xamarin.Forms.BindableObject)cmdDoiAll).SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                }
                ((global::Xamarin.Forms.Layout<global::Xamarin.Forms.View>)stackDoiHuy).Children.Add(cmdDoiAll);
                ((global::Xamarin.Forms.Layout<global::Xamarin.Forms.View>)bottomLayout).Children.Add(stackDoiHuy);
            }
            {
                ((global::Xamarin.Forms.BindableObject)cmdThanhToan).SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 36d);
                ((global::Xamarin.Forms.BindableObject)cmdThanhToan).SetValue(global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, 12d);
                ((global::Xamarin.Forms.BindableObject)cmdThanhToan).SetValue(global::Syncfusion.XForms.Buttons.SfButton.TextProperty, "Thanh toán");
                ((global::Xamarin.Forms.BindableObject)cmdThanhToan).SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
            }
            ((global::Xamarin.Forms.Layout<global::Xamarin.Forms.View>)bottomLayout).Children.Add(cmdThanhToan);
            ((global::Xamarin.Forms.Layout<global::Xamarin.Forms.View>)contentLayout).Children.Add(bottomLayout);
            ((global::Xamarin.Forms.Layout<global::Xamarin.Forms.View>)rootLayout).Children.Add(contentLayout);
            this.SetValue(global::Xamarin.Forms.ContentPage.ContentProperty, rootLayout);
        }
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(FrmCTVe));
            DataCTVe = global::Xamarin.Forms.NameScopeExtensions.FindByName<RenrelorListView>(this, "DataCTVe");
            stackDoiHuy = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackDoiHuy");
            cmdHuyAll = global::Xamarin.Forms.NameScopeExtensions.FindByName<RenrelorButton>(this, "cmdHuyAll");
            cmdDoiAll = global::Xamarin.Forms.NameScopeExtensions.FindByName<RenrelorButton>(this, "cmdDoiAll");
            cmdThanhToan = global::Xamarin.Forms.NameScopeExtensions.FindByName<RenrelorButton>(this, "cmdThanhToan");
        }
    }
}
