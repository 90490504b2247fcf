/*
 * Defines a header user control with caption text, logo text and a logo image as dependency
 * properties, so a hosting view can bind or style them while the markup loaded by
 * InitializeComponent displays them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ObdeVex.Modules.Kiosk.Controls
{
	/// <summary>
	/// Interação lógica para HeaderControl.xam
	/// </summary>
	public partial class HeaderControl : UserControl
	{
		/// <summary>
		/// Each of the three properties is registered with a null default, so an unset header shows
		/// no text or image until a value is assigned or bound.
		/// </summary>
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof( Text), typeof( string), typeof( HeaderControl), new PropertyMetadata( default( string ) ) );
		public static readonly DependencyProperty LogoTextProperty = DependencyProperty.Register(nameof( LogoText), typeof( string), typeof( HeaderControl), new PropertyMetadata( default( string ) ) );
		public static readonly DependencyProperty LogoProperty = DependencyProperty.Register(nameof( Logo), typeof( ImageSource), typeof( HeaderControl), new PropertyMetadata( default( ImageSource ) ) );

		public HeaderControl()
		{
			InitializeComponent();
		}

		public string Text
		{
			get => ( string ) GetValue( TextProperty );
			set => SetValue( TextProperty, value );
		}

		public string LogoText
		{
			get => ( string ) GetValue( LogoTextProperty );
			set => SetValue( LogoTextProperty, value );
		}

		public ImageSource Logo
		{
			get => ( ImageSource ) GetValue( LogoProperty );
			set => SetValue( LogoProperty, value );
		}
	}
}
