/*
 * Wraps a button in a user control so callers can set its image, subscribe to Clicked, and attach
 * a tag object.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Days.JalveRio
{
	/// <summary>
	/// FlatButton.xaml の相互作用ロジック
	/// </summary>
	public partial class FlatButton : UserControl
	{
		public FlatButton()
		{
			this.InitializeComponent();
		}

		public void SetButtonImage( BitmapImage Img )
		{
			ButtonImage.Source = Img;
		}

		private void Button_Click( object sender, RoutedEventArgs e)
		{
			if (Clicked != null)
			{
				Clicked(sender, e);
			}
		}

		public delegate void ClickedHandler(object sender, RoutedEventArgs e);

		public event ClickedHandler Clicked;

		private object tags;
		public Object Tags
		{
			get { return this.tags; }
			set
			{
				this.tags = value;
				// The value is kept both here and on the inner button named butt, so code holding
				// either object sees the same tag.
				this.butt.Tag = value;
			}
		}

	}
}
