/*
 * Collects a numeric PIN in a password box and exposes it through the Pin dependency property,
 * alongside bindable OK and Cancel commands supplied by the host. Typed input is filtered to
 * digits before it reaches the box, and the box takes keyboard focus once the control has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ObdeVex.Common.Tools;

namespace ObdeVex.Modules.Kiosk.Controls
{
	/// <summary>
	/// UserControl for inputing the Pin
	/// </summary>
	public partial class PINSecureControl : UserControl
	{
		public static readonly DependencyProperty CancelCommandProperty = DependencyProperty.Register(nameof( CancelCommand), typeof( ICommand), typeof( PINSecureControl),
																									  new PropertyMetadata( default( ICommand ) ) );

		public static readonly DependencyProperty OkCommandProperty = DependencyProperty.Register(nameof( OkCommand), typeof( ICommand), typeof( PINSecureControl), new PropertyMetadata( default( ICommand ) ) );

		public static readonly DependencyProperty PinProperty = DependencyProperty.Register(nameof( Pin), typeof( string), typeof( PINSecureControl), new PropertyMetadata( default( string ) ) );

		public PINSecureControl()
		{
			InitializeComponent();
		}

		public ICommand CancelCommand
		{
			get => ( ICommand ) GetValue( CancelCommandProperty );
			set => SetValue( CancelCommandProperty, value );
		}

		public ICommand OkCommand
		{
			get => ( ICommand ) GetValue( OkCommandProperty );
			set => SetValue( OkCommandProperty, value );
		}

		public string Pin
		{
			get => ( string ) GetValue( PinProperty );
			set => SetValue( PinProperty, value );
		}

		private void PINBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Marking the event handled cancels the input, so a text composition that contains any
			// non-digit character is rejected as a whole. For example, typing 'a' is ignored while
			// '7' reaches the box.
			e.Handled = !TextTools.TextIncludeOnlyDigits(e.Text);
		}

		/// <summary>
		/// The typed PIN is handed on through Pin, since a password box's text cannot be bound.
		/// </summary>
		private void PINBox_PasswordChanged(object sender, RoutedEventArgs e)
		{
			Pin = PINBox.Password;
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Focus is set on Loaded because keyboard focus can only go to an element that is
			// loaded and visible, which lets the user start typing without clicking first.
			Keyboard.Focus( PINBox );
		}
	}
}
