/*
 * Exposes bindable settings for a speech audiometry chart and hands each new value to a SpeechRect
 * that draws on the control's canvas. The constructor creates that SpeechRect and subscribes to
 * its events. Those events flow back out in two ways: as updates to EditedDecibelsLevel and
 * EditedPercentage, or as executions of the bound add and remove commands. A mouse press on the
 * control turns editing on, which moves keyboard focus to the canvas, and the canvas losing focus
 * turns it off. Most property callbacks only copy the value into speechRect; StrokeThickness and
 * TraceEffect also redraw, and IconsSet invalidates the visual.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.SpeechControl;
using ObdeVex.Common.AudiometryChart.ViewModels;

namespace ObdeVex.Common.AudiometryChart.Controls
{
	/// <summary>
	/// Логика взаимодействия для SpeechControl.xaml
	/// </summary>
	public partial class SpeechControl
	{
		/// <summary>
		/// InitializeComponent has to run first, because it is what assigns the XAML-named canvas
		/// that SpeechRect is built on. The four subscriptions here are the only route by which
		/// SpeechRect's edits and requests reach the bound properties and commands.
		/// </summary>
		public SpeechControl()
		{
			InitializeComponent();
			speechRect = new SpeechRect(canvas);
			speechRect.EditDecibelsLevelChanged += SpeechRect_EditDecibelsLevelChanged;
			speechRect.EditPercentageChanged += SpeechRect_EditPercentageChanged;
			speechRect.AddReadingRequest += SpeechRect_AddReadingRequest;
			speechRect.RemoveReadingRequest += SpeechRect_RemoveReadingRequest;
		}

		/// <summary>
		/// The "as" guards mean a value of another type, or null, reaches speechRect as null rather
		/// than throwing.
		/// </summary>
		public static readonly DependencyProperty AdditionalTicksProperty =
			DependencyProperty.Register(nameof(AdditionalTicks), typeof(ObservableCollection<AdditionalTickViewModel>), typeof(SpeechControl), new PropertyMetadata(
				(obj, args) =>
				{
					var speechControl = obj as SpeechControl;
					if (speechControl != null)
					{
						speechControl.speechRect.AdditionalTicks =
							args.NewValue as ObservableCollection<AdditionalTickViewModel>;
					}
				}));

		public ObservableCollection<AdditionalTickViewModel> AdditionalTicks
		{
			get { return (ObservableCollection<AdditionalTickViewModel>)GetValue(AdditionalTicksProperty); }
			set { SetValue(AdditionalTicksProperty, value); }
		}

		/// <summary>
		/// Has no change callback; it is read only when SpeechRect raises AddReadingRequest while
		/// editing.
		/// </summary>
		public static readonly DependencyProperty AddReadingRequestedCommandProperty =
			DependencyProperty.Register(nameof(AddReadingRequestedCommand), typeof(ICommand), typeof(SpeechControl));

		public ICommand AddReadingRequestedCommand
		{
			get { return (ICommand)GetValue(AddReadingRequestedCommandProperty); }
			set { SetValue(AddReadingRequestedCommandProperty, value); }
		}

		public static readonly DependencyProperty DescriminationLineVisibleProperty =
			DependencyProperty.Register(nameof(DescriminationLineVisible), typeof(bool), typeof(SpeechControl), new PropertyMetadata(
				(obj, args) =>
				{
					var speechControl = obj as SpeechControl;
					if (speechControl != null)
					{
						speechControl.speechRect.DescriminationLineVisible = (bool)args.NewValue;
					}
				}));

		public bool DescriminationLineVisible
		{
			get { return (bool)GetValue(DescriminationLineVisibleProperty); }
			set { SetValue(DescriminationLineVisibleProperty, value); }
		}

		/// <summary>
		/// Has no change callback, so setting it from outside does not reach speechRect; it is
		/// written by SpeechRect_EditDecibelsLevelChanged so bindings see the level being edited.
		/// EditedPercentage below works the same way.
		/// </summary>
		public static readonly DependencyProperty EditedDecibelsLevelProperty =
			DependencyProperty.Register(nameof(EditedDecibelsLevel), typeof(double), typeof(SpeechControl));

		public double EditedDecibelsLevel
		{
			get { return (double)GetValue(EditedDecibelsLevelProperty); }
			set { SetValue(EditedDecibelsLevelProperty, value); }
		}

		public static readonly DependencyProperty EditedPercentageProperty =
			DependencyProperty.Register(nameof(EditedPercentage), typeof(double), typeof(SpeechControl));

		public double EditedPercentage
		{
			get { return (double)GetValue(EditedPercentageProperty); }
			set { SetValue(EditedPercentageProperty, value); }
		}

		/// <summary>
		/// Uses direct casts, unlike the guarded callbacks, and invalidates the visual so the new
		/// icon set is rendered.
		/// </summary>
		public static readonly DependencyProperty IconsSetProperty =
			DependencyProperty.Register(nameof(IconsSet), typeof(IconSets), typeof(SpeechControl), new PropertyMetadata((obj, args) =>
			{
				((SpeechControl)obj).speechRect.IconsSet = (IconSets)args.NewValue;
				((SpeechControl)obj).InvalidateVisual();
			}));

		public IconSets IconsSet
		{
			get { return (IconSets)GetValue(IconsSetProperty); }
			set { SetValue(IconsSetProperty, value); }
		}

		public static readonly DependencyProperty IsEditingProperty =
			DependencyProperty.Register(nameof(IsEditing), typeof(bool), typeof(SpeechControl), new PropertyMetadata((obj, args) =>
			{
				((SpeechControl)obj).speechRect.IsEditing = (bool)args.NewValue;
				// Turning editing off only forwards false to speechRect and leaves focus where it
				// is; focus moves only when editing turns on.
				if ((bool)args.NewValue)
				{
					// Фокус для перехвата событий KeyDown нужен для того, чтобы отлавливать нажатие
					// клавиш без обработки (удаления всех чередующихся точек)
					((SpeechControl)obj).Focus();
					Keyboard.Focus(((SpeechControl)obj).canvas);
				}

			}));

		public bool IsEditing
		{
			get { return (bool)GetValue(IsEditingProperty); }
			set { SetValue(IsEditingProperty, value); }
		}

		public static readonly DependencyProperty NormCurvesProperty =
			DependencyProperty.Register(nameof(NormCurves), typeof(ObservableCollection<NormCurveViewModel>), typeof(SpeechControl), new PropertyMetadata(
				(obj, args) =>
				{
					var speechControl = obj as SpeechControl;
					if (speechControl != null)
					{
						speechControl.speechRect.NormCurves =
							args.NewValue as ObservableCollection<NormCurveViewModel>;
					}
				}));

		public ObservableCollection<NormCurveViewModel> NormCurves
		{
			get { return (ObservableCollection<NormCurveViewModel>)GetValue(NormCurvesProperty); }
			set { SetValue(NormCurvesProperty, value); }
		}

		/// <summary>
		/// The public name differs from the target: the value lands in
		/// speechRect.RemoveReadingFilter.
		/// </summary>
		public static readonly DependencyProperty RemovedReadingFilterProperty =
			DependencyProperty.Register(nameof(RemovedReadingFilter), typeof(Func<INotifyPropertyChanged, bool>), typeof(SpeechControl), new PropertyMetadata(
				(obj, args) =>
				{
					var speechControl = obj as SpeechControl;
					if (speechControl != null)
					{
						speechControl.speechRect.RemoveReadingFilter =
							args.NewValue as Func<INotifyPropertyChanged, bool>;
					}
				}));

		public Func<INotifyPropertyChanged, bool> RemovedReadingFilter
		{
			get { return (Func<INotifyPropertyChanged, bool>)GetValue(RemovedReadingFilterProperty); }
			set { SetValue(RemovedReadingFilterProperty, value); }
		}

		public static readonly DependencyProperty RemoveReadingRequestCommandProperty =
			DependencyProperty.Register(nameof(RemoveReadingRequestCommand), typeof(ICommand), typeof(SpeechControl));

		public ICommand RemoveReadingRequestCommand
		{
			get { return (ICommand)GetValue(RemoveReadingRequestCommandProperty); }
			set { SetValue(RemoveReadingRequestCommandProperty, value); }
		}

		/// <summary>
		/// Bound as SpeechResults but stored in speechRect.ReadingSets.
		/// </summary>
		public static readonly DependencyProperty SpeechResultsProperty =
			DependencyProperty.Register(nameof(SpeechResults), typeof(ObservableCollection<SpeechReadingSetViewModel>), typeof(SpeechControl), new PropertyMetadata(
				(obj, args) =>
				{
					var speechControl = obj as SpeechControl;
					if (speechControl != null)
					{
						speechControl.speechRect.ReadingSets =
							args.NewValue as ObservableCollection<SpeechReadingSetViewModel>;
					}
				}));

		public ObservableCollection<SpeechReadingSetViewModel> SpeechResults
		{
			get { return (ObservableCollection<SpeechReadingSetViewModel>)GetValue(SpeechResultsProperty); }
			set { SetValue(SpeechResultsProperty, value); }
		}

		/// <summary>
		/// The four SRT level properties are nullable, and a null value is passed to speechRect
		/// unchanged.
		/// </summary>
		public static readonly DependencyProperty SrtLeftDisplayLevelProperty =
			DependencyProperty.Register(nameof(SrtLeftDisplayLevel), typeof(double?), typeof(SpeechControl), new PropertyMetadata(
				(obj, args) =>
				{
					((SpeechControl)obj).speechRect.SrtLeftDisplayLevel = (double?)args.NewValue;
				}));

		public double? SrtLeftDisplayLevel
		{
			get { return (double?)GetValue(SrtLeftDisplayLevelProperty); }
			set { SetValue(SrtLeftDisplayLevelProperty, value); }
		}

		public static readonly DependencyProperty SrtLeftLevelProperty =
			DependencyProperty.Register(nameof(SrtLeftLevel), typeof(double?), typeof(SpeechControl), new PropertyMetadata(
				(obj, args) =>
				{
					((SpeechControl)obj).speechRect.SrtLeftLevel = (double?)args.NewValue;
				}));

		public double? SrtLeftLevel
		{
			get { return (double?)GetValue(SrtLeftLevelProperty); }
			set { SetValue(SrtLeftLevelProperty, value); }
		}

		public static readonly DependencyProperty SrtRightDisplayLevelProperty =
			DependencyProperty.Register(nameof(SrtRightDisplayLevel), typeof(double?), typeof(SpeechControl), new PropertyMetadata(
				(obj, args) =>
				{
					((SpeechControl)obj).speechRect.SrtRightDisplayLevel = (double?)args.NewValue;
				}));

		public double? SrtRightDisplayLevel
		{
			get { return (double?)GetValue(SrtRightDisplayLevelProperty); }
			set { SetValue(SrtRightDisplayLevelProperty, value); }
		}

		public static readonly DependencyProperty SrtRightLevelProperty =
			DependencyProperty.Register(nameof(SrtRightLevel), typeof(double?), typeof(SpeechControl), new PropertyMetadata(
				(obj, args) =>
				{
					((SpeechControl)obj).speechRect.SrtRightLevel = (double?)args.NewValue;
				}));

		public double? SrtRightLevel
		{
			get { return (double?)GetValue(SrtRightLevelProperty); }
			set { SetValue(SrtRightLevelProperty, value); }
		}

		/// <summary>
		/// Thickness changes are drawn at once through Refresh instead of waiting for another
		/// redraw trigger.
		/// </summary>
		public static readonly DependencyProperty StrokeThicknessProperty =
			DependencyProperty.Register(nameof(StrokeThickness), typeof(double), typeof(SpeechControl), new PropertyMetadata(
				(obj, args) =>
				{
					((SpeechControl)obj).speechRect.StrokeThickness = (double)args.NewValue;
					((SpeechControl)obj).Refresh();
				}));

		public double StrokeThickness
		{
			get { return (double)GetValue(StrokeThicknessProperty); }
			set { SetValue(StrokeThicknessProperty, value); }
		}

		public static readonly DependencyProperty TraceEffectProperty =
			DependencyProperty.Register(nameof(TraceEffect), typeof(Effect), typeof(SpeechControl), new PropertyMetadata(
				(obj, args) =>
				{
					((SpeechControl)obj).speechRect.TraceEffect = (Effect)args.NewValue;
					((SpeechControl)obj).Refresh();
				}));

		public Effect TraceEffect
		{
			get { return (Effect)GetValue(TraceEffectProperty); }
			set { SetValue(TraceEffectProperty, value); }
		}

		/// <summary>
		/// Performs a full redraw by delegating to speechRect.Draw.
		/// </summary>
		public void Refresh()
		{
			speechRect.Draw();
		}

		/// <summary>
		/// Pairs with the focus taken when IsEditing turns true, so leaving the canvas ends edit
		/// mode.
		/// </summary>
		private void canvas_LostFocus(object sender, RoutedEventArgs e)
		{
			IsEditing = false;
		}

		private void SpeechRect_AddReadingRequest(object sender, EventArgs e)
		{
			if (IsEditing)
			{
				// The point carries X = decibels and Y = percentage, taken from the properties
				// last written by the edit handlers; for example, editing at 40 dB and 80% passes
				// Point(40, 80) to CanExecute and Execute.
				var args = new Point(EditedDecibelsLevel, EditedPercentage);
				// A request arriving in edit mode with no bound command is ignored.
				if (AddReadingRequestedCommand != null && AddReadingRequestedCommand.CanExecute(args))
				{
					AddReadingRequestedCommand.Execute(args);
				}
			}
		}

		private void SpeechRect_EditDecibelsLevelChanged(object sender, EventArgs e)
		{
			EditedDecibelsLevel = speechRect.EditedDecibelsLevel;
		}

		private void SpeechRect_EditPercentageChanged(object sender, EventArgs e)
		{
			EditedPercentage = speechRect.EditedPercentage;
		}

		private void SpeechRect_RemoveReadingRequest(object sender, PointsVMEventArgs e)
		{
			// Each reading is offered to the command on its own, so CanExecute can accept some
			// items of one request and refuse others.
			foreach (INotifyPropertyChanged setViewModel in e.Points)
			{
				if (RemoveReadingRequestCommand != null && RemoveReadingRequestCommand.CanExecute(setViewModel))
				{
					RemoveReadingRequestCommand.Execute(setViewModel);
				}
			}
		}

		/// <summary>
		/// Marking the event handled stops it from bubbling to parent elements once edit mode is
		/// entered.
		/// </summary>
		private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
		{
			IsEditing = true;
			e.Handled = true;
		}

		/// <summary>
		/// Created once in the constructor; every property callback above dereferences it.
		/// </summary>
		private SpeechRect speechRect;
	}
}
