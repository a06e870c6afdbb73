/*
 * Turns an image button into a photo picker. A tap opens a popup of four actions, built once in
 * the constructor. Two of them take or pick a photo, upload it as base64 and show the returned
 * link; one opens an image viewer and one clears the image. The link is kept in strSource, which
 * drives the button's Source, while strImage shows a base64 string directly. Each bindable
 * property and its CLR property call each other, so a binding and a direct assignment end in the
 * same state. ClickedAfter fires after a successful upload and after clearing, never after viewing
 * or a failed upload.
 */
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace framewordv2
{
    public class RenrelorButtonImage : ImageButton
    {
        public RenrelorButtonImage()
        {
            // Fill stretches the picture to the button's bounds without keeping its aspect ratio.
            this.Aspect=Aspect.Fill;
            // The popup, its view and the border are made transparent or zero-width, so only the
            // padded StackLayout from the template below is visible.
            renrelorPopup.PopupView.BackgroundColor = Color.Transparent;
            renrelorPopup.BackgroundColor = Color.Transparent;
            renrelorPopup.PopupView.PopupStyle.BorderThickness = 0;
            // The template stacks four buttons with a line one unit high between each pair; every
            // handler first sets IsOpen to false and then runs its action.
            renrelorPopup.PopupView.ContentTemplate = new DataTemplate(() =>
            {
                StackLayout stkLayout = new StackLayout() { Spacing = 0, BackgroundColor = renrelorDefault.backgroundButtonOk, Padding = 16 };
                RenrelorButton btn1 = new RenrelorButton() { Text = "Chụp",  HeightRequest = 40, FontSize = 16, CornerRadius = 0 };
                RenrelorButton btn2 = new RenrelorButton() { Text = "Chọn ảnh" ,  HeightRequest = 40, FontSize = 16, CornerRadius = 0 };
                RenrelorButton btn3 = new RenrelorButton() { Text = "Xem ảnh",  HeightRequest = 40, FontSize = 16, CornerRadius = 0 };
                RenrelorButton btn4 = new RenrelorButton() { Text = "Xoá ảnh",  HeightRequest = 40, FontSize = 16, CornerRadius = 0 };
                // The string picks the source in V_Chupanh: "1" picks from the gallery, and "0" or
                // any other value goes to the camera branch.
                btn1.Clicked += (sender, e) => { renrelorPopup.IsOpen = false; V_Chupanh("0"); };
                btn2.Clicked += (sender, e) => { renrelorPopup.IsOpen = false; V_Chupanh("1"); };
                btn3.Clicked += (sender, e) => { renrelorPopup.IsOpen = false; V_XemAnh(); };
                // Clearing writes an empty strSource, which also reaches the bound property, and
                // raises ClickedAfter so listeners see the removal; renrelorDefault.ImageUser
                // keeps its old link.
                btn4.Clicked += (sender, e) => { renrelorPopup.IsOpen = false; this.strSource = ""; ClickedAfter?.Invoke(this, null); };
                stkLayout.Children.Add(btn1);
                stkLayout.Children.Add(new Line() { HeightRequest = 1, BackgroundColor = Color.FromHex("#323232") });
                stkLayout.Children.Add(btn2);
                stkLayout.Children.Add(new Line() { HeightRequest = 1, BackgroundColor = Color.FromHex("#323232") });
                stkLayout.Children.Add(btn3);
                stkLayout.Children.Add(new Line() { HeightRequest = 1, BackgroundColor = Color.FromHex("#323232") });
                stkLayout.Children.Add(btn4);
                return stkLayout;
            });
            // Every tap only opens the menu; the image actions run from the menu buttons.
            this.Clicked += V_Click;
        }
        private void V_Click(object sender, EventArgs e)
        {
            renrelorPopup.ShowBotton(false, "");
        }
        private void V_XemAnh()
        {
            framewordv2.View.RenrelorViewImage obj = new framewordv2.View.RenrelorViewImage();
            // The main page is cast to ContentPage, so a main page of any other type makes this
            // cast throw; the viewer gets a null second argument and nothing from this button.
            obj.Show((ContentPage)Application.Current.MainPage, null);
        }
        private async void V_Chupanh(string type)
        {
            // checkquyen is a shared counter of camera denials. Each denial below adds one, and
            // once it exceeds 2 the method returns at once with no prompt.
            if (renrelorDefault.checkquyen > 2)
            {
                return;
            }
            // Camera permission is requested on both paths, so picking from the gallery also needs
            // it.
            var cameraStatus = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
            if (cameraStatus != PermissionStatus.Granted)
            {
                // After a denial it waits five seconds and shows an alert whose answer is ignored.
                // It then opens the app's settings page and counts the denial, whichever alert
                // button was pressed.
                await System.Threading.Tasks.Task.Delay(5000);
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Cấp quyền Camera để tiếp tục sử dụng dịch vụ", "Ok", "Cancel");
                AppInfo.ShowSettingsUI();
                renrelorDefault.checkquyen += 1;
                return;
            }
            await Plugin.Media.CrossMedia.Current.Initialize();
            Plugin.Media.Abstractions.MediaFile file;
            if (type == "1")
            {
                // Without gallery support the method returns with no message and no event.
                if (!Plugin.Media.CrossMedia.Current.IsPickPhotoSupported)
                {
                    return;
                }
                //chọn ảnh từ thư viện hình
                file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                {
                    CompressionQuality = 70,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                });
            }
            else
            {
                // Both an available camera and take-photo support are needed; otherwise it returns
                // silently.
                if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
                {
                    return;
                }
                //chụp ảnh bằng camera
                file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight,
                    CustomPhotoSize = 70,
                    CompressionQuality = 80,
                    MaxWidthHeight = 480,
                });
            }
            // A null file, as when no photo comes back, changes nothing and raises no event.
            if (file == null)
            {
                return;
            }
            // The whole photo stream is read into bytes and base64-encoded as the upload body. A
            // null result or a false success flag both return silently, leaving the current image
            // in place.
            string strimgBase64 = Convert.ToBase64String(RenrelorSmodb.ToByteArray(file.GetStream()));
            RenrelorDataImgur strImageurl = await RenrelorSmlib.V_PostImageToimgur(strimgBase64);
            if (strImageurl == null)
            {
                return;
            }
            if (!strImageurl.success)
            {
                return;
            }
            // The link is written to both this control and the shared renrelorDefault.ImageUser.
            this.strSource = strImageurl.data["link"].ToString();
            renrelorDefault.ImageUser = strImageurl.data["link"].ToString();
            ClickedAfter?.Invoke(this, null);
        }
        /// <summary>
        /// ClickedAfter is raised with null EventArgs, so handlers must not dereference e.
        /// </summary>
        public delegate void ClickedEvent(ImageButton sender, EventArgs e);
        public event ClickedEvent ClickedAfter;
        //dùng 2 cái, một cái để Base64, một cái để link
        public static readonly BindableProperty strImageProperty = BindableProperty.Create(
        propertyName: "strImage",
        returnType: typeof(string),
        declaringType: typeof(RenrelorButtonImage),
        defaultValue: "",
        defaultBindingMode: BindingMode.TwoWay, propertyChanged: strImagePropertyChanged);
        // propertyChanged menthod
        string _strImage;
        /// <summary>
        /// The value is treated as base64 image data. The decode runs inside the stream factory, so
        /// it happens when the image reads the stream, not in this setter. SetValue raises
        /// strImagePropertyChanged only when the stored value changes, so the re-entry from the
        /// callback stops after one round.
        /// </summary>
        public string strImage
        {
            get { return _strImage; }
            set
            {
                // Any exception thrown here is swallowed, and _strImage may already hold the new
                // value when a later step throws.
                try
                {
                    _strImage = value;
                    this.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(_strImage)));
                    SetValue(strImageProperty, value);
                }
                catch
                {
                }
            }
        }
        private static void strImagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = (RenrelorButtonImage)bindable;
            _this.strImage = (string)newValue;
        }
        public static readonly BindableProperty strSourceProperty = BindableProperty.Create(
        propertyName: "strSource",
        returnType: typeof(string),
        declaringType: typeof(RenrelorButtonImage),
        defaultValue: "",
        defaultBindingMode: BindingMode.TwoWay, propertyChanged: strSourcePropertyChanged);
        // propertyChanged menthod
        string _strSource;
        /// <summary>
        /// Source gets the string through ImageSource's implicit conversion from string, so the
        /// uploaded link becomes a URI image source.
        /// </summary>
        public string strSource
        {
            get { return _strSource; }
            set
            {
                _strSource = value;
                this.Source = _strSource;
                SetValue(strSourceProperty, value);
            }
        }
        private static void strSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = (RenrelorButtonImage)bindable;
            _this.strSource = (string)newValue;
        }
        private RenrelorSmodb RenrelorSmodb = new RenrelorSmodb();
        /// <summary>
        /// Each button owns its own popup and helper instances; the popup's template is set once in
        /// the constructor.
        /// </summary>
        private RenrelorPopup renrelorPopup = new RenrelorPopup();
        private RenrelorSmlib RenrelorSmlib = new RenrelorSmlib();
    }
}
