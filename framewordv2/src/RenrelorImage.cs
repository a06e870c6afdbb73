/*
 * An Image whose picture comes from a base64 string in strImage, which is also a two-way bindable
 * property. Setting strImage, directly or through a binding, stores the text and builds a stream
 * source from it; ActivClick adds tap handling.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorImage : Image
    {
		public event ClickedEvent Clicked;
		public delegate void ClickedEvent(RenrelorImage sender, EventArgs e);
		private string _strImage;
		public RenrelorImage()
		{
		}
		public string strImage
		{
			set
			{
				try
				{
					_strImage = value;
					// Decoding runs inside the stream factory each time the source asks for a
					// stream, and it reads _strImage as it is at that moment.
					Source = ImageSource.FromStream(() =>
					new MemoryStream(Convert.FromBase64String(_strImage)));
					// A changed value triggers strImagePropertyChanged, which calls this setter
					// again with the same string; the second SetValue sees no change and stops.
					SetValue(strImageProperty, value);

				}
				catch { }

			}
			get
			{
				return _strImage;

			}
		}
		public static readonly BindableProperty strImageProperty =
		BindableProperty.Create(propertyName: "strImage",
			returnType: typeof(string),
			declaringType: typeof(RenrelorImage),
			defaultValue: "",
			defaultBindingMode: BindingMode.TwoWay,
			propertyChanged: strImagePropertyChanged);
		private static void strImagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var RenrelorImage = (RenrelorImage)bindable;
			RenrelorImage.strImage = (string)newValue;
		}

		public bool ActivClick
		{
			set
			{
				// Each assignment, even false, adds another recognizer, and each one raises
				// Clicked once per tap.
				var tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.Tapped += V_lableClick;
				GestureRecognizers.Add(tapGestureRecognizer);
			}
		}

		private void V_lableClick(object sender, EventArgs e)
		{
			if (Clicked != null)
				Clicked(this, e);
		}

	}
}
