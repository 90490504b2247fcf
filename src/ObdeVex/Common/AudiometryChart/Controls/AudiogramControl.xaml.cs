/*
 * A WPF user control that draws an audiogram on a canvas by handing its settings to an
 * AudiogramRect and turning that object's events into commands for the bound view model. Most
 * dependency property change callbacks copy the new value onto the matching AudiogramRect member,
 * and some also redraw through Refresh or InvalidateVisual. In the other direction, AudiogramRect
 * events for adding or removing readings and for tone switching go to the command properties,
 * while edited frequency and edited level are written back into EditedFrequency and
 * EditedDecibelsLevel. Ear and SelectedEar together decide IsEditing and keyboard focus, and the
 * mouse-down and lost-focus handlers request or release the ear selection. Handlers are attached
 * in the constructor and on every Loaded and detached on Unloaded, so the same control can leave
 * the visual tree and be added again.
 */
using ObdeVex.Common.AudiometryChart.AudiogramControls;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ear = ObdeVex.Domain.Ear;

namespace ObdeVex.Common.AudiometryChart.Controls
{
    public partial class AudiogramControl : UserControl
    {
        /// <summary>
        /// This property has no change callback and is only stored. AudiogramRect_AddReadingRequest
        /// reads it when the chart asks to add a reading, and it passes the clicked point as the
        /// command parameter.
        /// </summary>
        public static readonly DependencyProperty AddReadingRequestCommandProperty
            = DependencyProperty.Register(nameof(AddReadingRequestCommand),
                                          typeof(ICommand),
                                          typeof(AudiogramControl));

        /// <summary>
        /// The new band goes to AudiogramRect and the chart is redrawn at once through Refresh. As
        /// with every callback here, WPF runs it only when the effective value changes. A value
        /// left at its default therefore never reaches AudiogramRect through this path.
        /// </summary>
        public static readonly DependencyProperty AudiobandProperty
            = DependencyProperty.Register(nameof(Audioband),
                                          typeof(Audiobands),
                                          typeof(AudiogramControl),
                                          new PropertyMetadata((obj, args) =>
                                                               {
                                                                   ((AudiogramControl)obj)
                                                                       .audiogramRect.Audioband
                                                                           = (Audiobands)args.NewValue;
                                                                   ((AudiogramControl)obj).Refresh();
                                                               }));

        /// <summary>
        /// The axis brush is applied to AudiogramRect and redrawn immediately. The other brush
        /// properties below follow the same forward-then-Refresh pattern.
        /// </summary>
        public static readonly DependencyProperty AxisBrushProperty =
            DependencyProperty.Register(nameof(AxisBrush),
                                        typeof(Brush),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect.AxisBrush
                                                                     = (Brush)args.NewValue;
                                                                 ((AudiogramControl)obj).Refresh();
                                                             }));

        /// <summary>
        /// The brush is forwarded to AudiogramRect.BinauralBackground and then redrawn through
        /// Refresh, in the same way as AxisBrush.
        /// </summary>
        public static readonly DependencyProperty BinauralBackgroundProperty =
            DependencyProperty.Register(nameof(BinauralBackground),
                                        typeof(Brush),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect
                                                                     .BinauralBackground = (Brush)args.NewValue;
                                                                 ((AudiogramControl)obj).Refresh();
                                                             }));

        /// <summary>
        /// The default is DoNothing. The callback writes the new value back to this same property,
        /// which WPF treats as no change. The value is not passed on to AudiogramRect here.
        /// </summary>
        public static readonly DependencyProperty ControlSizeRatioLayoutProperty =
            DependencyProperty.Register(nameof(ControlSizeRatioLayout),
                                        typeof(AudiogramSizeRatioMethod),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata(AudiogramSizeRatioMethod.DoNothing,
                                                             (obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).ControlSizeRatioLayout
                                                                     = (AudiogramSizeRatioMethod)args.NewValue;
                                                             }));

        /// <summary>
        /// The value is forwarded only. This callback calls neither Refresh nor InvalidateVisual.
        /// </summary>
        public static readonly DependencyProperty DecibelScaleImagesVisibleProperty =
            DependencyProperty.Register(nameof(DecibelScaleImagesVisible),
                                        typeof(bool),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                                 ((AudiogramControl)obj).audiogramRect
                                                                     .DecibelScaleImagesVisible
                                                                     = (bool)args.NewValue));

        /// <summary>
        /// This sets which ear the chart shows. The type tests skip any other owner type or value.
        /// When both tests pass, the ear goes to AudiogramRect and IsEditing is recomputed against
        /// the current SelectedEar.
        /// </summary>
        public static readonly DependencyProperty EarProperty
            = DependencyProperty.Register(nameof(Ear),
                                          typeof(Ear),
                                          typeof(AudiogramControl),
                                          new PropertyMetadata((obj, args) =>
                                                               {
                                                                   if (obj is AudiogramControl AC)
                                                                   {
                                                                       if (args.NewValue is Ear ear)
                                                                       {
                                                                           AC.audiogramRect.Ear = ear;
                                                                           // Editing is on only while this chart's ear is also
                                                                           // the selected ear. For example, if SelectedEar
                                                                           // already equals the new Ear, IsEditing becomes true
                                                                           // and its own callback copies that into
                                                                           // AudiogramRect. Unlike the SelectedEar callback,
                                                                           // there is no special case here for
                                                                           // BinauralHighFrequency.
                                                                           AC.IsEditing = (AC.SelectedEar == ear);
                                                                           // InvalidateVisual asks WPF to re-render the
                                                                           // control. This callback does not call Refresh, so
                                                                           // it does not run AudiogramRect.Draw directly.
                                                                           AC.InvalidateVisual();
                                                                       }
                                                                   }
                                                               }));

        /// <summary>
        /// This value flows both ways. The callback pushes it into AudiogramRect.EditDeciblesLevel,
        /// and AudiogramRect_EditDecibelsLevelChanged writes AudiogramRect's value back into this
        /// property. When the written-back value equals the current one, no callback runs, which
        /// ends the round trip on this side.
        /// </summary>
        public static readonly DependencyProperty EditedDecibelsLevelProperty =
            DependencyProperty.Register(nameof(EditedDecibelsLevel),
                                        typeof(double),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect
                                                                     .EditDeciblesLevel = (double)args.NewValue;
                                                             }));

        /// <summary>
        /// This uses the same two-way pairing as EditedDecibelsLevel, with
        /// AudiogramRect_EditFrequencyChanged as the return path.
        /// </summary>
        public static readonly DependencyProperty EditedFrequencyProperty =
            DependencyProperty.Register(nameof(EditedFrequency),
                                        typeof(double),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect.EditFrequency
                                                                     = (double)args.NewValue;
                                                             }));

        public static readonly DependencyProperty GenericCurvesProperty =
            DependencyProperty.Register(nameof(GenericCurves),
                                        typeof(ObservableCollection<GenericCurveViewModel>),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 if (obj is AudiogramControl AC)
                                                                 {
                                                                     // The `as` cast hands AudiogramRect null when the
                                                                     // new value is not an
                                                                     // ObservableCollection<GenericCurveViewModel>. A
                                                                     // null collection is also passed on as null.
                                                                     AC.audiogramRect.GenericCurves
                                                                         = args.NewValue as
                                                                               ObservableCollection<
                                                                                   GenericCurveViewModel>;
                                                                 }
                                                             }));

        /// <summary>
        /// The field name differs from the registered name HeadphonesRange, and XAML and bindings
        /// use the registered name. The `as` cast passes null to AudiogramRect for any value that
        /// is not a Dictionary&lt;uint, double&gt;.
        /// </summary>
        public static readonly DependencyProperty HeadphonsesRangeProperty
            = DependencyProperty.Register(nameof(HeadphonesRange),
                                          typeof(Dictionary<uint, double>),
                                          typeof(AudiogramControl),
                                          new PropertyMetadata((obj, args)
                                                                   => ((AudiogramControl)obj).audiogramRect
                                                                          .HeadphonesRange
                                                                          = args.NewValue as Dictionary<uint, double>));

        /// <summary>
        /// The icon set is forwarded, followed by InvalidateVisual rather than Refresh, the same as
        /// the Ear callback.
        /// </summary>
        public static readonly DependencyProperty IconsSetProperty =
            DependencyProperty.Register(nameof(IconsSet),
                                        typeof(IconSets),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect.IconsSet
                                                                     = (IconSets)args.NewValue;
                                                                 ((AudiogramControl)obj).InvalidateVisual();
                                                             }));

        /// <summary>
        /// This is a plain forward to AudiogramRect with no redraw. The remaining bool flags
        /// IsDisplayOnTheSameGraph, IsPassLevelsVisible, IsPatientResponse and IsPlayingSound work
        /// the same way.
        /// </summary>
        public static readonly DependencyProperty IsAutoTestingProperty =
            DependencyProperty.Register(nameof(IsAutoTesting),
                                        typeof(bool),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect.IsAutoTesting
                                                                     = (bool)args.NewValue;
                                                             }));


        public static readonly DependencyProperty IsDisplayOnTheSameGraphProperty =
            DependencyProperty.Register(nameof(IsDisplayOnTheSameGraph),
                                        typeof(bool),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect
                                                                     .IsDisplayOnTheSameGraph = (bool)args.NewValue;
                                                             }));

        /// <summary>
        /// IsEditing is set from outside and also by this control. The Ear and SelectedEar
        /// callbacks recompute it, canvas_LostFocus clears it and UserControl_MouseDown sets it.
        /// Every change is mirrored into AudiogramRect.IsEditing, and the add and remove request
        /// handlers read it to ignore requests while the chart is not editing.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register(nameof(IsEditing),
                                        typeof(bool),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect.IsEditing
                                                                     = (bool)args.NewValue;
                                                             }));

        public static readonly DependencyProperty IsPassLevelsVisibleProperty =
            DependencyProperty.Register(nameof(IsPassLevelsVisible),
                                        typeof(bool),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect
                                                                     .IsPassLevelsVisible = (bool)args.NewValue;
                                                             }));

        public static readonly DependencyProperty IsPatientResponseProperty =
            DependencyProperty.Register(nameof(IsPatientResponse),
                                        typeof(bool),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect
                                                                     .IsPatientResponse = (bool)args.NewValue;
                                                             }));

        public static readonly DependencyProperty IsPlayingSoundProperty =
            DependencyProperty.Register(nameof(IsPlayingSound),
                                        typeof(bool),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect
                                                                     .IsPlayingSound = (bool)args.NewValue;
                                                             }));

        /// <summary>
        /// The left-ear background is forwarded and then redrawn through Refresh.
        /// </summary>
        public static readonly DependencyProperty LeftEarBackgroundProperty =
            DependencyProperty.Register(nameof(LeftEarBackground),
                                        typeof(Brush),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect
                                                                     .LeftEarBackground = (Brush)args.NewValue;
                                                                 ((AudiogramControl)obj).Refresh();
                                                             }));
        /// <summary>
        /// The main axis brush is forwarded and then redrawn through Refresh.
        /// </summary>
        public static readonly DependencyProperty MainAxisBrushProperty =
            DependencyProperty.Register(nameof(MainAxisBrush),
                                        typeof(Brush),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect.MainAxisBrush
                                                                     = (Brush)args.NewValue;
                                                                 ((AudiogramControl)obj).Refresh();
                                                             }));

        /// <summary>
        /// It is registered as NormativesRegionsVisible but stored on AudiogramRect as
        /// NormativeRegionsVisible, and it is not redrawn here.
        /// </summary>
        public static readonly DependencyProperty NormativesRegionsVisibleProperty =
            DependencyProperty.Register(nameof(NormativesRegionsVisible),
                                        typeof(bool),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args)
                                                                 => ((AudiogramControl)obj).audiogramRect
                                                                        .NormativeRegionsVisible
                                                                        = (bool)args.NewValue));

        /// <summary>
        /// Keys are ushort and values are short. The `as` cast passes null for any other dictionary
        /// type.
        /// </summary>
        public static readonly DependencyProperty PassLevelsProperty =
            DependencyProperty.Register(nameof(PassLevels),
                                        typeof(Dictionary<ushort, short>),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect.PassLevels
                                                                     = args.NewValue as Dictionary<ushort, short>;
                                                             }));

        /// <summary>
        /// The value is forwarded only. PlaybackEar plays no part in IsEditing or focus, which
        /// depend only on Ear and SelectedEar.
        /// </summary>
        public static readonly DependencyProperty PlaybackEarProperty =
            DependencyProperty.Register(nameof(PlaybackEar),
                                        typeof(Ear),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect.PlaybackEar
                                                                     = (Ear)args.NewValue;
                                                             }));

        /// <summary>
        /// The played level is forwarded without a redraw. Unlike the edited pair, nothing in this
        /// class writes it back from AudiogramRect.
        /// </summary>
        public static readonly DependencyProperty PlayedDecibelsLevelProperty =
            DependencyProperty.Register(nameof(PlayedDecibelsLevel),
                                        typeof(double),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect
                                                                     .PlayedDecibelsLevel = (double)args.NewValue;
                                                             }));

        /// <summary>
        /// The played frequency is forwarded without a redraw and, like PlayedDecibelsLevel, is
        /// never written back.
        /// </summary>
        public static readonly DependencyProperty PlayedFrequencyProperty =
            DependencyProperty.Register(nameof(PlayedFrequency),
                                        typeof(double),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect.PlayedFrequency
                                                                     = (double)args.NewValue;
                                                             }));

        /// <summary>
        /// The mode is forwarded and then the chart is redrawn through Refresh.
        /// </summary>
        public static readonly DependencyProperty PrintoutModeProperty
            = DependencyProperty.Register(nameof(PrintoutMode),
                                          typeof(bool),
                                          typeof(AudiogramControl),
                                          new PropertyMetadata((obj, args) =>
                                                               {
                                                                   ((AudiogramControl)obj).audiogramRect.PrintoutMode
                                                                       = (bool)args.NewValue;
                                                                   ((AudiogramControl)obj).Refresh();
                                                               }));

        /// <summary>
        /// It is registered as RemovedReadingFilter but stored as
        /// AudiogramRect.RemoveReadingFilter. The `as` cast passes null for a delegate of any other
        /// type.
        /// </summary>
        public static readonly DependencyProperty RemovedReadingFilterProperty
            = DependencyProperty.Register(nameof(RemovedReadingFilter),
                                          typeof(Func<INotifyPropertyChanged, bool>),
                                          typeof(AudiogramControl),
                                          new PropertyMetadata((obj, args) =>
                                                               {
                                                                   ((AudiogramControl)obj).audiogramRect
                                                                       .RemoveReadingFilter
                                                                           = args.NewValue as
                                                                                 Func<INotifyPropertyChanged, bool>;
                                                               }));

        /// <summary>
        /// This is only stored. AudiogramRect_RemoveReadingRequest calls it separately for each
        /// point in a remove request.
        /// </summary>
        public static readonly DependencyProperty RemoveReadingRequestCommandProperty
            = DependencyProperty.Register(nameof(RemoveReadingRequestCommand),
                                          typeof(ICommand),
                                          typeof(AudiogramControl));

        /// <summary>
        /// Gets an ear on click, and None when a chart that owns the selection loses focus.
        /// </summary>
        public static readonly DependencyProperty RequestEarSelectionCommandProperty
            = DependencyProperty.Register(nameof(RequestEarSelectionCommand),
                                          typeof(ICommand),
                                          typeof(AudiogramControl));

        /// <summary>
        /// This is only stored. canvas_LostFocus executes it with this chart's Ear, and only for a
        /// BinauralHighFrequency chart.
        /// </summary>
        public static readonly DependencyProperty RequestStopPlayingToneProperty
            = DependencyProperty.Register(nameof(RequestStopPlayingTone),
                                          typeof(ICommand),
                                          typeof(AudiogramControl));

        /// <summary>
        /// The right-ear background is forwarded and then redrawn through Refresh.
        /// </summary>
        public static readonly DependencyProperty RightEarBackgroundProperty =
            DependencyProperty.Register(nameof(RightEarBackground),
                                        typeof(Brush),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 ((AudiogramControl)obj).audiogramRect
                                                                     .RightEarBackground = (Brush)args.NewValue;
                                                                 ((AudiogramControl)obj).Refresh();
                                                             }));

        /// <summary>
        /// When the selected ear changes, IsEditing is recomputed, AudiogramRect receives the
        /// selection, and this chart's canvas may take keyboard focus.
        /// </summary>
        public static readonly DependencyProperty SelectedEarProperty =
            DependencyProperty.Register(nameof(SelectedEar),
                                        typeof(Ear),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                             {
                                                                 var AC = (AudiogramControl)obj;
                                                                 var selectedEar = (Ear)args.NewValue;

                                                                 // A BinauralHighFrequency chart stays in editing for
                                                                 // any selection, including None. Other charts edit
                                                                 // only when they own the selection.
                                                                 AC.IsEditing = AC.Ear == selectedEar ||
                                                                                AC.Ear == Ear.BinauralHighFrequency;
                                                                 // AudiogramRect receives the selection after
                                                                 // IsEditing is set, so its IsEditing is already
                                                                 // updated by that property's callback.
                                                                 AC.audiogramRect.SelectedEar = selectedEar;

                                                                 // Because && binds tighter than ||, this reads as:
                                                                 // Ear is BinauralHighFrequency, or (the selected ear
                                                                 // equals Ear and is not Binaural). For example, a
                                                                 // Binaural chart with SelectedEar set to Binaural
                                                                 // gets IsEditing true but does not take focus.
                                                                 if (AC.Ear == Ear.BinauralHighFrequency ||
                                                                     selectedEar == AC.Ear &&
                                                                     selectedEar != Ear.Binaural)
                                                                 {
                                                                     ((AudiogramControl)obj).AudiogramCanvas
                                                                      .Focus();
                                                                     // Focus() sets logical focus. Keyboard.Focus also
                                                                     // moves keyboard focus, so key input goes to the
                                                                     // canvas.
                                                                     Keyboard.Focus(
                                                                         ((AudiogramControl)obj).AudiogramCanvas);
                                                                 }
                                                             }));

        /// <summary>
        /// This is only stored. No code in this class forwards it to AudiogramRect.
        /// </summary>
        public static readonly DependencyProperty SimpleDisplayProperty =
            DependencyProperty.Register(nameof(SimpleDisplay),
                                        typeof(bool),
                                        typeof(AudiogramControl));

        /// <summary>
        /// The value is forwarded to AudiogramRect.SpeechBananaVisible with no redraw.
        /// </summary>
        public static readonly DependencyProperty SpeechBananaVisibleProperty =
            DependencyProperty.Register(nameof(SpeechBananaVisible),
                                        typeof(bool),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args) =>
                                                                 ((AudiogramControl)obj).audiogramRect
                                                                     .SpeechBananaVisible = (bool)args.NewValue));

        /// <summary>
        /// This uses a direct cast rather than `as`. Null passes through, and the registered type
        /// limits what values can be set.
        /// </summary>
        public static readonly DependencyProperty TestsProperty =
            DependencyProperty.Register(nameof(Tests),
                                        typeof(ObservableCollection<BaseReadingSetViewModel>),
                                        typeof(AudiogramControl),
                                        new PropertyMetadata((obj, args)
                                                                 => ((AudiogramControl)obj).audiogramRect.Tests
                                                                        = (ObservableCollection<
                                                                              BaseReadingSetViewModel>)args.NewValue));

        /// <summary>
        /// This is only stored. OnToneSwitchChanged executes it with the bool that
        /// AudiogramRect.ToneSwitchChange raises.
        /// </summary>
        public static readonly DependencyProperty ToneSwitchChangedCommandProperty
            = DependencyProperty.Register(nameof(ToneSwitchChangedCommand),
                                          typeof(ICommand),
                                          typeof(AudiogramControl));

        /// <summary>
        /// This object holds every value that the property callbacks forward and raises the events
        /// handled below. It is created once in the constructor and reused across Loaded and
        /// Unloaded cycles.
        /// </summary>
        readonly AudiogramRect audiogramRect;

        public AudiogramControl()
        {
            // InitializeComponent must run first, because it creates AudiogramCanvas from the XAML
            // and AudiogramRect is built on that canvas.
            InitializeComponent();
            audiogramRect = new AudiogramRect(AudiogramCanvas);
            // Handlers are attached here and again on every Loaded, since Unloaded removes them.
            BindAudiogramRect();
            // On each Loaded, the handlers are reattached and AudiogramRect.BindElements is
            // called. This pairs with UnbindAudiogramRect, which undoes both on Unloaded.
            Loaded += (sender, args) =>
            {
                BindAudiogramRect();
                audiogramRect.BindElements();
            };
        }

        public ICommand AddReadingRequestCommand
        {
            get => (ICommand)GetValue(AddReadingRequestCommandProperty);
            set => SetValue(AddReadingRequestCommandProperty, value);
        }

        public Audiobands Audioband
        {
            get => (Audiobands)GetValue(AudiobandProperty);
            set => SetValue(AudiobandProperty, value);
        }

        public Brush AxisBrush
        {
            get => (Brush)GetValue(AxisBrushProperty);
            set => SetValue(AxisBrushProperty, value);
        }

        public Brush BinauralBackground
        {
            get => (Brush)GetValue(BinauralBackgroundProperty);
            set => SetValue(BinauralBackgroundProperty, value);
        }

        public AudiogramSizeRatioMethod ControlSizeRatioLayout
        {
            get => (AudiogramSizeRatioMethod)GetValue(ControlSizeRatioLayoutProperty);
            set => SetValue(ControlSizeRatioLayoutProperty, value);
        }

        public bool DecibelScaleImagesVisible
        {
            get => (bool)GetValue(DecibelScaleImagesVisibleProperty);
            set => SetValue(DecibelScaleImagesVisibleProperty, value);
        }

        public Ear Ear
        {
            get => (Ear)GetValue(EarProperty);
            set => SetValue(EarProperty, value);
        }

        public double EditedDecibelsLevel
        {
            get => (double)GetValue(EditedDecibelsLevelProperty);
            set => SetValue(EditedDecibelsLevelProperty, value);
        }

        public double EditedFrequency
        {
            get => (double)GetValue(EditedFrequencyProperty);
            set => SetValue(EditedFrequencyProperty, value);
        }

        public ObservableCollection<GenericCurveViewModel> GenericCurves
        {
            get => (ObservableCollection<GenericCurveViewModel>)GetValue(GenericCurvesProperty);
            set => SetValue(GenericCurvesProperty, value);
        }

        public Dictionary<uint, double> HeadphonesRange
        {
            get => (Dictionary<uint, double>)GetValue(HeadphonsesRangeProperty);
            set => SetValue(HeadphonsesRangeProperty, value);
        }

        public IconSets IconsSet
        {
            get => (IconSets)GetValue(IconsSetProperty);
            set => SetValue(IconsSetProperty, value);
        }

        public bool IsAutoTesting
        {
            get => (bool)GetValue(IsAutoTestingProperty);
            set => SetValue(IsAutoTestingProperty, value);
        }

        public bool IsDisplayOnTheSameGraph
        {
            get => (bool)GetValue(IsDisplayOnTheSameGraphProperty);
            set => SetValue(IsDisplayOnTheSameGraphProperty, value);
        }

        public bool IsEditing
        {
            get => (bool)GetValue(IsEditingProperty);
            set => SetValue(IsEditingProperty, value);
        }

        public bool IsPassLevelsVisible
        {
            get => (bool)GetValue(IsPassLevelsVisibleProperty);
            set => SetValue(IsPassLevelsVisibleProperty, value);
        }

        public bool IsPatientResponse
        {
            get => (bool)GetValue(IsPatientResponseProperty);
            set => SetValue(IsPatientResponseProperty, value);
        }

        public bool IsPlayingSound
        {
            get => (bool)GetValue(IsPlayingSoundProperty);
            set => SetValue(IsPlayingSoundProperty, value);
        }

        public Brush LeftEarBackground
        {
            get => (Brush)GetValue(LeftEarBackgroundProperty);
            set => SetValue(LeftEarBackgroundProperty, value);
        }

        public Brush MainAxisBrush
        {
            get => (Brush)GetValue(MainAxisBrushProperty);
            set => SetValue(MainAxisBrushProperty, value);
        }

        public bool NormativesRegionsVisible
        {
            get => (bool)GetValue(NormativesRegionsVisibleProperty);
            set => SetValue(NormativesRegionsVisibleProperty, value);
        }

        public Dictionary<ushort, short> PassLevels
        {
            get => (Dictionary<ushort, short>)GetValue(PassLevelsProperty);
            set => SetValue(PassLevelsProperty, value);
        }

        public Ear PlaybackEar
        {
            get => (Ear)GetValue(PlaybackEarProperty);
            set => SetValue(PlaybackEarProperty, value);
        }

        public double PlayedDecibelsLevel
        {
            get => (double)GetValue(PlayedDecibelsLevelProperty);
            set => SetValue(PlayedDecibelsLevelProperty, value);
        }

        public double PlayedFrequency
        {
            get => (double)GetValue(PlayedFrequencyProperty);
            set => SetValue(PlayedFrequencyProperty, value);
        }

        public bool PrintoutMode
        {
            get => (bool)GetValue(PrintoutModeProperty);
            set => SetValue(PrintoutModeProperty, value);
        }

        public Func<INotifyPropertyChanged, bool> RemovedReadingFilter
        {
            get => (Func<INotifyPropertyChanged, bool>)GetValue(RemovedReadingFilterProperty);
            set => SetValue(RemovedReadingFilterProperty, value);
        }

        public ICommand RemoveReadingRequestCommand
        {
            get => (ICommand)GetValue(RemoveReadingRequestCommandProperty);
            set => SetValue(RemoveReadingRequestCommandProperty, value);
        }

        public ICommand RequestEarSelectionCommand
        {
            get => (ICommand)GetValue(RequestEarSelectionCommandProperty);
            set => SetValue(RequestEarSelectionCommandProperty, value);
        }

        public ICommand RequestStopPlayingTone
        {
            get => (ICommand)GetValue(RequestStopPlayingToneProperty);
            set => SetValue(RequestStopPlayingToneProperty, value);
        }

        public Brush RightEarBackground
        {
            get => (Brush)GetValue(RightEarBackgroundProperty);
            set => SetValue(RightEarBackgroundProperty, value);
        }

        public Ear SelectedEar
        {
            get => (Ear)GetValue(SelectedEarProperty);
            set => SetValue(SelectedEarProperty, value);
        }

        public bool SimpleDisplay
        {
            get => (bool)GetValue(SimpleDisplayProperty);
            set => SetValue(SimpleDisplayProperty, value);
        }

        public bool SpeechBananaVisible
        {
            get => (bool)GetValue(SpeechBananaVisibleProperty);
            set => SetValue(SpeechBananaVisibleProperty, value);
        }

        public ObservableCollection<BaseReadingSetViewModel> Tests
        {
            get => (ObservableCollection<BaseReadingSetViewModel>)GetValue(TestsProperty);
            set => SetValue(TestsProperty, value);
        }

        public ICommand ToneSwitchChangedCommand
        {
            get => (ICommand)GetValue(ToneSwitchChangedCommandProperty);
            set => SetValue(ToneSwitchChangedCommandProperty, value);
        }

        /// <summary>
        /// This draws through AudiogramRect and returns fp as it was passed in. Unlike Refresh, it
        /// does not catch exceptions from Draw, so they reach the caller.
        /// </summary>
        public Canvas Print(Canvas fp)
        {
            audiogramRect.Draw();
            return fp;
        }

        /// <summary>
        /// This is the redraw used by the brush, band and print-mode callbacks. Any exception from
        /// Draw is caught and written to Trace, so a failed draw during a property change does not
        /// surface through the setter or the binding.
        /// </summary>
        public void Refresh()
        {
            try
            {
                audiogramRect.Draw();
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// The settings are handed to AudiogramRect as they are. This method does not redraw.
        /// </summary>
        public void SetViewSettings(AudiogramViewSettings value)
            => audiogramRect.ViewSettings = value;

        /// <summary>
        /// This detaches what Loaded attached. The control keeps its AudiogramRect, so a later
        /// Loaded binds it again.
        /// </summary>
        void UserControl_Unloaded(object sender, RoutedEventArgs args) => UnbindAudiogramRect();

        void UnbindAudiogramRect()
        {
            // This guard returns early when there is no AudiogramRect to detach from.
            if (audiogramRect == null)
            {
                return;
            }

            audiogramRect.AddReadingRequest -= AudiogramRect_AddReadingRequest;
            audiogramRect.RemoveReadingRequest -= AudiogramRect_RemoveReadingRequest;
            audiogramRect.EditDecibelsLevelChanged -= AudiogramRect_EditDecibelsLevelChanged;
            audiogramRect.EditFrequencyChanged -= AudiogramRect_EditFrequencyChanged;
            audiogramRect.ToneSwitchChange -= OnToneSwitchChanged;

            // UnbindElements runs after the handlers are removed and mirrors the BindElements call
            // in the Loaded handler.
            audiogramRect.UnbindElements();
        }

        /// <summary>
        /// Requests are ignored unless IsEditing is true, so a click on a chart that does not own
        /// the selection adds nothing. The point from AudiogramRect is passed to both CanExecute
        /// and Execute.
        /// </summary>
        void AudiogramRect_AddReadingRequest(object sender, PointEventArgs e)
        {
            if (!IsEditing)
            {
                return;
            }

            if (AddReadingRequestCommand != null && AddReadingRequestCommand.CanExecute(e.Point))
            {
                AddReadingRequestCommand.Execute(e.Point);
            }
        }

        /// <summary>
        /// This copies AudiogramRect's edited level into the dependency property so bindings see
        /// edits made on the chart. The EditedDecibelsLevelProperty callback then sees no change,
        /// which stops the loop.
        /// </summary>
        void AudiogramRect_EditDecibelsLevelChanged(object sender, EventArgs e)
        {
            EditedDecibelsLevel = audiogramRect.EditDeciblesLevel;
        }

        /// <summary>
        /// This copies AudiogramRect's edited frequency into EditedFrequency, the same return path
        /// as the decibels handler.
        /// </summary>
        void AudiogramRect_EditFrequencyChanged(object sender, EventArgs e)
        {
            EditedFrequency = audiogramRect.EditFrequency;
        }

        /// <summary>
        /// Requests are ignored unless IsEditing is true. Each point is checked and executed on its
        /// own, so a point rejected by CanExecute is skipped while the rest are still removed. An
        /// empty Points list does nothing.
        /// </summary>
        void AudiogramRect_RemoveReadingRequest(object sender, PointsVMEventArgs e)
        {
            if (!IsEditing)
            {
                return;
            }


            foreach (INotifyPropertyChanged point in e.Points)
            {
                if (RemoveReadingRequestCommand != null && RemoveReadingRequestCommand.CanExecute(point))
                {
                    RemoveReadingRequestCommand.Execute(point);
                }
            }
        }

        /// <summary>
        /// Each handler is removed before it is added. Removing a handler that is not attached does
        /// nothing, so repeated calls from the constructor and every Loaded leave exactly one
        /// subscription per event.
        /// </summary>
        void BindAudiogramRect()
        {
            audiogramRect.AddReadingRequest -= AudiogramRect_AddReadingRequest;
            audiogramRect.RemoveReadingRequest -= AudiogramRect_RemoveReadingRequest;
            audiogramRect.EditDecibelsLevelChanged -= AudiogramRect_EditDecibelsLevelChanged;
            audiogramRect.EditFrequencyChanged -= AudiogramRect_EditFrequencyChanged;
            audiogramRect.ToneSwitchChange -= OnToneSwitchChanged;
            audiogramRect.AddReadingRequest += AudiogramRect_AddReadingRequest;
            audiogramRect.RemoveReadingRequest += AudiogramRect_RemoveReadingRequest;
            audiogramRect.EditDecibelsLevelChanged += AudiogramRect_EditDecibelsLevelChanged;
            audiogramRect.EditFrequencyChanged += AudiogramRect_EditFrequencyChanged;
            audiogramRect.ToneSwitchChange += OnToneSwitchChanged;
        }

        /// <summary>
        /// When the canvas loses focus, editing ends, and the chart may release its selection and
        /// stop a playing tone.
        /// </summary>
        void canvas_LostFocus(object sender, RoutedEventArgs e)
        {
            // IsEditing is cleared first and unconditionally, even for a BinauralHighFrequency
            // chart, which the SelectedEar callback would otherwise keep in editing.
            IsEditing = false;

            // The selection is released only when this chart owns it and it is not Binaural. For
            // example, a Binaural chart that loses focus leaves SelectedEar as Binaural.
            if (SelectedEar == Ear && (RequestEarSelectionCommand?.CanExecute(Ear) ?? false)
                                   && SelectedEar != Ear.Binaural)
            {
                // None is sent as the new selection. CanExecute was checked with Ear, not
                // with None.
                RequestEarSelectionCommand.Execute(Ear.None);
            }

            // Stopping the tone applies only to BinauralHighFrequency charts. CanExecute is
            // evaluated before the ear test, with this chart's Ear as the parameter.
            if ((RequestStopPlayingTone?.CanExecute(Ear) ?? false) &&
                Ear == Ear.BinauralHighFrequency)
            {
                RequestStopPlayingTone.Execute(Ear);
            }
        }

        /// <summary>
        /// The bool from AudiogramRect is passed unchanged to ToneSwitchChangedCommand when a
        /// command is set and accepts it.
        /// </summary>
        void OnToneSwitchChanged(bool obj)
        {
            if (ToneSwitchChangedCommand != null && ToneSwitchChangedCommand.CanExecute(obj))
            {
                ToneSwitchChangedCommand.Execute(obj);
            }
        }

        /// <summary>
        /// A click asks the bound view model to select this chart's ear and puts the chart into
        /// editing.
        /// </summary>
        void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // With no command, or when the command refuses this Ear, the event is left unhandled
            // and focus is not moved, so the event keeps bubbling to parent elements.
            if (RequestEarSelectionCommand == null || !RequestEarSelectionCommand.CanExecute(this.Ear))
            {
                return;
            }

            // Focus is taken before the request, so the canvas already has keyboard focus when any
            // resulting SelectedEar change arrives.
            AudiogramCanvas.Focus();
            Keyboard.Focus(AudiogramCanvas);
            // A BinauralHighFrequency chart with nothing selected asks for
            // AudiogramRect.LastSelectedEar instead of its own ear. Every other case asks for Ear.
            // CanExecute was checked with Ear even when LastSelectedEar is the value sent.
            RequestEarSelectionCommand.Execute(
                                               Ear == Ear.BinauralHighFrequency &&
                                               SelectedEar == Ear.None
                                                   ? audiogramRect.LastSelectedEar
                                                   : Ear);
            // This is set after Execute. If the command updates SelectedEar synchronously, this
            // line overrides the IsEditing value that the SelectedEar callback computed.
            IsEditing = true;
            // Marking the click handled stops parent elements from processing it.
            e.Handled = true;
        }

        /// <summary>
        /// These are the values of ControlSizeRatioLayout, whose registered default is DoNothing.
        /// </summary>
        public enum AudiogramSizeRatioMethod
        {
            DoNothing,
            AdjustHeight,
            AdjustWidth
        }
    }
}
