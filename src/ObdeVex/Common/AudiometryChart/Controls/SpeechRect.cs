using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using ObdeVex.Common.AudiometryChart.Controls.Traces;
using ObdeVex.Common.AudiometryChart.Layers;
using ObdeVex.Common.AudiometryChart.Layers.Pointer;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.SpeechControl;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Common.AudiometryChart.ViewModels.Speech;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;

namespace ObdeVex.Common.AudiometryChart.Controls
{
	/// <summary>
	/// Draws the speech audiogram on a canvas, the counterpart of AudiogramRect: the speech level in dB
	/// across (-10 to 120) against the percentage of words understood down (0 to 100). It shows the
	/// speech reading sets with a legend each, the norm curves with a legend at their 50 % level, the
	/// left and right speech reception thresholds, the discrimination line with its additional ticks,
	/// and the edit pointer.
	/// </summary>
	public class SpeechRect : ITraceStyleCreator
	{
		private const double SrtPercentage = 50;

		private readonly AdditionalTicksLayer additionalTicksLayer;
		private readonly Canvas canvas;
		private readonly DomainIconResolver domainIconResolver;
		private readonly GridLayer gridLayer;
		private readonly Dictionary<SpeechReadingSetViewModel, SpeechLegendViewModel> legends = new Dictionary<SpeechReadingSetViewModel, SpeechLegendViewModel>();
		private readonly List<SrtNormLegendViewModel> normLegends = new List<SrtNormLegendViewModel>();
		private readonly MouseControlledPointerBehaviour pointerBehaviour;
		private readonly PointerLayer pointerLayer;
		private readonly SrtPointViewModel srtLeft = new SrtPointViewModel { PresentedSrt = Ear.Left };
		private readonly SrtPointViewModel srtRight = new SrtPointViewModel { PresentedSrt = Ear.Right };
		private readonly TraceLayer traceLayer;
		private readonly VisualsLayer visualsLayer;
		private ObservableCollection<AdditionalTickViewModel> additionalTicks;
		private IconSets iconsSet;
		private bool isEditing;
		private ObservableCollection<NormCurveViewModel> normCurves;
		private TraceLayer normTraceLayer;
		private ObservableCollection<SpeechReadingSetViewModel> readingSets;
		private SpeechTraceStyleCreator speechTraceStyleCreator = new SpeechTraceStyleCreator(null);
		private Effect traceEffect;

		public SpeechRect(Canvas canvas)
		{
			this.canvas = canvas;

			// Lines every 5 dB and 5 %: those on tens are shown and labelled, all of them take the
			// pointer. The 0 dB line is bold.
			var levelLines = new List<GridLineData>();
			for (int level = -10; level <= 120; level += 5)
			{
				levelLines.Add(new GridLineData(level, level % 10 == 0, true));
			}

			var percentageLines = new List<GridLineData>();
			for (int percentage = 0; percentage <= 100; percentage += 5)
			{
				percentageLines.Add(new GridLineData(percentage, percentage % 10 == 0, true));
			}

			gridLayer = new GridLayer(canvas, levelLines, percentageLines, 0, null, true)
			{
				AxisBrush = Brushes.LightGray,
				BoldAxisBrush = Brushes.Black
			};

			domainIconResolver = new DomainIconResolver(canvas);
			traceLayer = new TraceLayer(canvas, gridLayer, SymbolOffsetsResolver, this);
			normTraceLayer = new TraceLayer(canvas, gridLayer, NormOffsetsResolver, new NormTraceStyleCreator(traceEffect, Brushes.Gray));
			additionalTicksLayer = new AdditionalTicksLayer(canvas, gridLayer);
			visualsLayer = new VisualsLayer(canvas, gridLayer);

			// The right threshold is marked at 50 % with its level below the point, the left one at
			// 52 % with its level above, so the two never cover each other.
			var colorProvider = new BasicTestColorProvider();
			AddSrtPoint(srtLeft, colorProvider.GetMainBrush(Ear.Left), VerticalAlignment.Bottom);
			AddSrtPoint(srtRight, colorProvider.GetMainBrush(Ear.Right), VerticalAlignment.Top);

			var pointer = new Path { Data = canvas.TryFindResource("PointerCross") as Geometry, Stroke = Brushes.Black };
			pointerBehaviour = new MouseControlledPointerBehaviour(canvas, gridLayer, traceLayer, new Point(SrtPercentage, SrtPercentage));
			pointerLayer = new PointerLayer(canvas, gridLayer, pointer, pointerBehaviour) { Visible = false };
			pointerBehaviour.XChanged += OnXChanged;
			pointerBehaviour.YChanged += OnYChanged;
			pointerBehaviour.AddPointRequest += PointerBehaviour_AddPointRequest;
			pointerBehaviour.RemovePointRequest += PointerBehaviour_RemovePointRequest;

			canvas.SizeChanged += Canvas_SizeChanged;
		}

		public event EventHandler AddReadingRequest;

		public event EventHandler EditDecibelsLevelChanged;

		public event EventHandler EditPercentageChanged;

		public event EventHandler<PointsVMEventArgs> RemoveReadingRequest;

		/// <summary>
		/// Ticks on the discrimination line; null leaves the ticks shown as they are.
		/// </summary>
		public ObservableCollection<AdditionalTickViewModel> AdditionalTicks
		{
			get => additionalTicks;
			set
			{
				additionalTicks = value;
				if (value != null)
				{
					additionalTicksLayer.TickLines = value;
				}

				additionalTicksLayer.Draw();
			}
		}

		/// <summary>
		/// Shows the line at 50 % with its additional ticks.
		/// </summary>
		public bool DescriminationLineVisible
		{
			get => additionalTicksLayer.Visible;
			set
			{
				additionalTicksLayer.Visible = value;
				additionalTicksLayer.Draw();
			}
		}

		public double EditedDecibelsLevel => pointerLayer.EditedXValue;

		public double EditedPercentage => pointerLayer.EditedYValue;

		public IconSets IconsSet
		{
			get => iconsSet;
			set
			{
				iconsSet = value;
				domainIconResolver.ChangeIconSet(value);
				traceLayer.RecreatePointsIcons();
			}
		}

		/// <summary>
		/// Shows the pointer. When editing starts, both edit events fire so the host reads where the
		/// pointer is.
		/// </summary>
		public bool IsEditing
		{
			get => isEditing;
			set
			{
				if (isEditing != value)
				{
					isEditing = value;
					pointerLayer.Visible = value;
					pointerLayer.Draw();
					if (value)
					{
						EditDecibelsLevelChanged?.Invoke(this, EventArgs.Empty);
						EditPercentageChanged?.Invoke(this, EventArgs.Empty);
					}
				}
			}
		}

		public ObservableCollection<NormCurveViewModel> NormCurves
		{
			get => normCurves;
			set
			{
				if (normCurves != null)
				{
					normCurves.CollectionChanged -= NormCurves_CollectionChanged;
				}

				normCurves = value;
				if (normCurves != null)
				{
					normCurves.CollectionChanged += NormCurves_CollectionChanged;
				}

				CreateNormTraces();
			}
		}

		public ObservableCollection<SpeechReadingSetViewModel> ReadingSets
		{
			get => readingSets;
			set
			{
				if (readingSets != null)
				{
					readingSets.CollectionChanged -= ReadingSets_CollectionChanged;
				}

				readingSets = value;
				if (readingSets != null)
				{
					readingSets.CollectionChanged += ReadingSets_CollectionChanged;
				}

				CreateReadingTraces();
			}
		}

		public Func<INotifyPropertyChanged, bool> RemoveReadingFilter
		{
			get => pointerBehaviour.RemoveReadingFilter;
			set => pointerBehaviour.RemoveReadingFilter = value;
		}

		public double? SrtLeftDisplayLevel
		{
			get => srtLeft.DisplayLevel;
			set => srtLeft.DisplayLevel = value;
		}

		public double? SrtLeftLevel
		{
			get => srtLeft.Level;
			set => srtLeft.Level = value;
		}

		public double? SrtRightDisplayLevel
		{
			get => srtRight.DisplayLevel;
			set => srtRight.DisplayLevel = value;
		}

		public double? SrtRightLevel
		{
			get => srtRight.Level;
			set => srtRight.Level = value;
		}

		/// <summary>
		/// Kept for the host; the lines of this chart take their thickness from their trace styles.
		/// </summary>
		public double StrokeThickness { get; set; }

		/// <summary>
		/// The effect of the reading and norm lines.
		/// </summary>
		public Effect TraceEffect
		{
			get => traceEffect;
			set
			{
				traceEffect = value;
				speechTraceStyleCreator = new SpeechTraceStyleCreator(value);
				CreateNormTraces();
			}
		}

		public void Draw()
		{
			gridLayer.DrawGrid();
			traceLayer.Draw();
			normTraceLayer.Draw();
			additionalTicksLayer.Draw();
			visualsLayer.Draw();
			pointerLayer.Draw();
		}

		/// <summary>
		/// Reading lines are styled by the speech style creator of the current trace effect.
		/// </summary>
		TraceStyle ITraceStyleCreator.CreateTraceStyle(INotifyPropertyChanged startPoint, INotifyPropertyChanged endPoint)
		{
			return speechTraceStyleCreator.CreateTraceStyle(startPoint, endPoint);
		}

		private static TextBlock CreateLabel(object dataContext, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
		{
			return new TextBlock
			{
				DataContext = dataContext,
				HorizontalAlignment = horizontalAlignment,
				VerticalAlignment = verticalAlignment,
				IsHitTestVisible = false
			};
		}

		private static IDictionary<INotifyPropertyChanged, Point> NormOffsetsResolver(IEnumerable<INotifyPropertyChanged> symbols)
		{
			return symbols.ToDictionary(symbol => symbol, symbol => new Point(0, 0));
		}

		/// <summary>
		/// Readings of both ears at the same point stand side by side, left ear and right ear half a
		/// symbol apart each way; otherwise they share the centre.
		/// </summary>
		private static IDictionary<INotifyPropertyChanged, Point> SymbolOffsetsResolver(IEnumerable<INotifyPropertyChanged> symbols)
		{
			List<INotifyPropertyChanged> points = symbols.ToList();
			bool bothEars = points.OfType<SpeechReadingViewModel>().Select(r => r.Ear).Distinct().Count() > 1;
			return points.ToDictionary(point => point, point =>
			{
				var reading = point as SpeechReadingViewModel;
				double offset = !bothEars || reading == null ? 0
					: reading.Ear == Ear.Left ? -0.5
					: reading.Ear == Ear.Right ? 0.5
					: 0;
				return new Point(offset, 0);
			});
		}

		private void AddSrtPoint(SrtPointViewModel srtPoint, Brush brush, VerticalAlignment verticalAlignment)
		{
			TextBlock label = CreateLabel(srtPoint, HorizontalAlignment.Center, verticalAlignment);
			label.Foreground = brush;
			label.SetBinding(TextBlock.TextProperty, new Binding(nameof(SrtPointViewModel.DisplayLevel)) { StringFormat = "{0:0.#}" });
			label.SetBinding(UIElement.VisibilityProperty, new Binding(nameof(SrtPointViewModel.HasLevel)) { Converter = new BooleanToVisibilityConverter() });
			visualsLayer.AddVisual(typeof(SrtPointViewModel).GetProperty(nameof(SrtPointViewModel.Level)),
				typeof(SrtPointViewModel).GetProperty(nameof(SrtPointViewModel.Percentage)), srtPoint, label);
		}

		private void Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			foreach (SpeechLegendViewModel legend in legends.Values)
			{
				legend.CanvasSizeChanged(canvas.ActualWidth, canvas.ActualHeight);
			}

			Draw();
		}

		/// <summary>
		/// Draws every norm curve again on a new layer (so a new trace effect takes hold), with a
		/// legend at the level where the curve reaches 50 %.
		/// </summary>
		private void CreateNormTraces()
		{
			normTraceLayer.DeleteAllTrace();
			foreach (SrtNormLegendViewModel legend in normLegends)
			{
				visualsLayer.RemoveVisual(legend);
			}

			normLegends.Clear();
			normTraceLayer = new TraceLayer(canvas, gridLayer, NormOffsetsResolver, new NormTraceStyleCreator(traceEffect, Brushes.Gray));

			if (normCurves != null)
			{
				foreach (NormCurveViewModel curve in normCurves)
				{
					// The expressions on a dummy only name the properties to read.
					var dummy = new NormPointViemModel();
					normTraceLayer.CreateTrace<double, double, double, double>(curve.Points, () => dummy.Level, () => dummy.Percentage, () => dummy.Level, () => dummy.Level,
						new string[] { }, point => true, null, point => false);

					double? srtLevel = curve.GetLevelAt(SrtPercentage);
					if (srtLevel.HasValue)
					{
						var legend = new SrtNormLegendViewModel
						{
							Level = srtLevel.Value,
							Percentage = SrtPercentage,
							NormSyllabics = curve.Syllabication,
							NormType = curve.NormType
						};
						TextBlock label = CreateLabel(legend, HorizontalAlignment.Left, VerticalAlignment.Bottom);
						label.Foreground = Brushes.Gray;
						label.SetBinding(TextBlock.TextProperty, nameof(SrtNormLegendViewModel.NormType));
						normLegends.Add(legend);
						visualsLayer.AddVisual(typeof(SrtNormLegendViewModel).GetProperty(nameof(SrtNormLegendViewModel.Level)),
							typeof(SrtNormLegendViewModel).GetProperty(nameof(SrtNormLegendViewModel.Percentage)), legend, label);
					}
				}
			}

			Draw();
		}

		/// <summary>
		/// Draws the readings of one set with the symbols of its ear, and its legend beside the set's
		/// lowest-level reading.
		/// </summary>
		private void CreateReadingTrace(SpeechReadingSetViewModel readingSet)
		{
			var dummy = new SpeechReadingViewModel(null, Ear.None, AidedType.Unaided, null);
			traceLayer.CreateTrace<double?, double, int, ToneSpeechReadingType>(readingSet.SpeechReadings,
				() => dummy.Decibels,
				() => dummy.Percentage,
				() => dummy.Priority,
				() => dummy.SpeechReadingType,
				new string[] { "SpeechReadingType", "Masked", "Brush", "AidedType" },
				reading => true,
				new SpeechPointStyleCreator(canvas, readingSet.Ear, domainIconResolver),
				reading => false);

			var legend = new SpeechLegendViewModel(readingSet);
			legend.CanvasSizeChanged(canvas.ActualWidth, canvas.ActualHeight);
			TextBlock label = CreateLabel(legend, HorizontalAlignment.Left, VerticalAlignment.Bottom);
			label.SetBinding(TextBlock.TextProperty, nameof(SpeechLegendViewModel.Syllabication));
			label.SetBinding(TextBlock.ForegroundProperty, nameof(SpeechLegendViewModel.Brush));
			// The margin keeps the text clear of the symbol.
			label.SetBinding(FrameworkElement.MarginProperty, nameof(SpeechLegendViewModel.Margin));
			label.SetBinding(UIElement.VisibilityProperty, new Binding(nameof(SpeechLegendViewModel.PointAvailable)) { Converter = new BooleanToVisibilityConverter() });
			legends[readingSet] = legend;
			visualsLayer.AddVisual(typeof(SpeechLegendViewModel).GetProperty(nameof(SpeechLegendViewModel.Level)),
				typeof(SpeechLegendViewModel).GetProperty(nameof(SpeechLegendViewModel.Percentage)), legend, label);

			Draw();
		}

		private void CreateReadingTraces()
		{
			traceLayer.DeleteAllTrace();
			foreach (SpeechLegendViewModel legend in legends.Values)
			{
				visualsLayer.RemoveVisual(legend);
			}

			legends.Clear();

			if (readingSets != null)
			{
				foreach (SpeechReadingSetViewModel readingSet in readingSets)
				{
					CreateReadingTrace(readingSet);
				}
			}

			Draw();
		}

		private void NormCurves_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			CreateNormTraces();
		}

		private void OnXChanged()
		{
			if (IsEditing)
			{
				EditDecibelsLevelChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private void OnYChanged()
		{
			if (IsEditing)
			{
				EditPercentageChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private void PointerBehaviour_AddPointRequest(object sender, PointEventArgs e)
		{
			AddReadingRequest?.Invoke(this, EventArgs.Empty);
		}

		private void PointerBehaviour_RemovePointRequest(object sender, PointsVMEventArgs e)
		{
			RemoveReadingRequest?.Invoke(this, e);
		}

		private void ReadingSets_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (SpeechReadingSetViewModel readingSet in e.NewItems)
					{
						CreateReadingTrace(readingSet);
					}
					break;

				case NotifyCollectionChangedAction.Remove:
					foreach (SpeechReadingSetViewModel readingSet in e.OldItems)
					{
						traceLayer.DeleteTrace(readingSet.SpeechReadings);
						if (legends.TryGetValue(readingSet, out SpeechLegendViewModel legend))
						{
							visualsLayer.RemoveVisual(legend);
							legends.Remove(readingSet);
						}
					}
					break;

				default:
					CreateReadingTraces();
					break;
			}
		}
	}
}
