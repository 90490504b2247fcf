/*
 * Displays a set of audiometry readings split by ear. The public Tests collection is the input,
 * and its change callback derives left-ear and right-ear air-conduction subsets into two private
 * dependency properties that the control's markup can bind to. Icon set, pass levels and their
 * visibility are passed through as further bindable properties. The subsets are rebuilt only when
 * Tests itself is replaced, not when items are added to or removed from the collection already
 * assigned.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;

using ConductionType = ObdeVex.Model.Audiometry.ConductionType;
using Ear = ObdeVex.Domain.Ear;

namespace ObdeVex.Modules.Kiosk.Controls
{
	/// <summary>
	/// Interação lógica para KioskAudiometryDataPresentationSet.xam
	/// </summary>
	public partial class KioskAudiometryDataPresentationSet : UserControl
	{
		/// <summary>
		/// Registered without metadata, so this property and the ones below that also lack metadata
		/// start at their type's default: null, or false for IsPassLevelsVisible.
		/// </summary>
		public static readonly DependencyProperty IconsSetProperty = DependencyProperty.Register(nameof( IconsSet), typeof( IconSets), typeof( KioskAudiometryDataPresentationSet));

		public static readonly DependencyProperty IsPassLevelsVisibleProperty = DependencyProperty.Register(nameof( IsPassLevelsVisible), typeof( bool), typeof( KioskAudiometryDataPresentationSet));

		public static readonly DependencyProperty LeftAirTestsProperty = DependencyProperty.Register(nameof( LeftAirTests), typeof( ObservableCollection<BaseReadingSetViewModel>), typeof( KioskAudiometryDataPresentationSet));

		public static readonly DependencyProperty PassLevelsProperty = DependencyProperty.Register(nameof( PassLevels), typeof( Dictionary<ushort, short>), typeof( KioskAudiometryDataPresentationSet));

		public static readonly DependencyProperty RightAirTestsProperty = DependencyProperty.Register(
			nameof( RightAirTests), typeof( ObservableCollection<BaseReadingSetViewModel>), typeof( KioskAudiometryDataPresentationSet));

		/// <summary>
		/// When Tests gets a new value, the callback filters it twice: readings with
		/// ConductionType.Air and Ear.Left go to LeftAirTests, and readings with Air and Ear.Right
		/// go to RightAirTests. Readings of any other conduction type are dropped. For example, two
		/// left air readings, one right air reading and one left bone reading yield subsets of two
		/// and one items. Each subset is a new collection, a snapshot taken when Tests is assigned.
		/// </summary>
		public static readonly DependencyProperty TestsProperty = DependencyProperty.Register(nameof( Tests), typeof( ObservableCollection<BaseReadingSetViewModel>), typeof( KioskAudiometryDataPresentationSet),
																							  new PropertyMetadata( ( obj, args ) =>
																							  {
																								  // A null Tests leaves the previous subsets in place
																								  // rather than clearing them.
																								  if ( args.NewValue != null )
																								  {
																									  ( ( KioskAudiometryDataPresentationSet ) obj ).LeftAirTests =
																										  new ObservableCollection<BaseReadingSetViewModel>(
																											  ( ( ObservableCollection<BaseReadingSetViewModel> ) args.NewValue ).Where(
																																									  t =>
																																										  t.ConductionType == ConductionType.Air && t.Ear == Ear.Left ) );

																									  ( ( KioskAudiometryDataPresentationSet ) obj ).RightAirTests =
																										  new ObservableCollection<BaseReadingSetViewModel>(
																											  ( ( ObservableCollection<BaseReadingSetViewModel> ) args.NewValue ).Where(
																																									  t =>
																																										  t.ConductionType == ConductionType.Air && t.Ear == Ear.Right ) );
																								  }
																							  } ) );

		public KioskAudiometryDataPresentationSet()
		{
			InitializeComponent();
		}

		public IconSets IconsSet
		{
			get => ( IconSets ) GetValue( IconsSetProperty );
			set => SetValue( IconsSetProperty, value );
		}

		public bool IsPassLevelsVisible
		{
			get => ( bool ) GetValue( IsPassLevelsVisibleProperty );
			set => SetValue( IsPassLevelsVisibleProperty, value );
		}

		/// <summary>
		/// The wrapper is private and is set only from the Tests callback, though the registered
		/// property field itself is public.
		/// </summary>
		private ObservableCollection<BaseReadingSetViewModel> LeftAirTests
		{
			get => ( ObservableCollection<BaseReadingSetViewModel> ) GetValue( LeftAirTestsProperty );
			set => SetValue( LeftAirTestsProperty, value );
		}

		public Dictionary<ushort, short> PassLevels
		{
			get => ( Dictionary<ushort, short> ) GetValue( PassLevelsProperty );
			set => SetValue( PassLevelsProperty, value );
		}

		public ObservableCollection<BaseReadingSetViewModel> Tests
		{
			get => ( ObservableCollection<BaseReadingSetViewModel> ) GetValue( TestsProperty );
			set => SetValue( TestsProperty, value );
		}

		private ObservableCollection<BaseReadingSetViewModel> RightAirTests
		{
			get => ( ObservableCollection<BaseReadingSetViewModel> ) GetValue( RightAirTestsProperty );
			set => SetValue( RightAirTestsProperty, value );
		}
	}
}
