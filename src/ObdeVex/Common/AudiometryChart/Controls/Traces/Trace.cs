/*
 * Mirrors a collection of observable readings as Path symbols on a canvas, reading X, Y, Z and
 * priority by reflection. Each reading becomes a TracePoint whose symbol is added to the canvas,
 * and Points stays sorted by descending X. The trace follows collection changes when the source is
 * observable, and each reading's PropertyChanged. X or Y changes only request a redraw through the
 * callback, while changes to any property named in typePropsNames rebuild that reading's symbol
 * with a fresh style. Delete removes the symbols and the collection subscription, then requests a
 * redraw.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ObdeVex.Common.AudiometryChart.Controls.Traces
{
	internal class Trace
	{
		public Trace(IEnumerable<INotifyPropertyChanged> tracePoints, PropertyInfo xPropInfo, PropertyInfo yPropInfo, PropertyInfo zPropInfo, PropertyInfo priorityPropInfo, string[] typePropsNames, Func<INotifyPropertyChanged, bool> canSymbolConnect, Canvas targetCanvas, IPointStyleCreator pointStyleCreator, ITraceStyleCreator traceStyleCreator, Action redrawRequireCallback, Func<INotifyPropertyChanged, bool> isSymbolSepareted)
		{
			TracePoints = tracePoints;
			this.xPropInfo = xPropInfo;
			this.yPropInfo = yPropInfo;
			this.zPropInfo = zPropInfo;
			this.priorityPropInfo = priorityPropInfo;
			this.canSymbolConnect = canSymbolConnect;
			this.typePropsNames = typePropsNames;
			this.targetCanvas = targetCanvas;
			this.pointStyleCreator = pointStyleCreator;
			TraceStyleCreator = traceStyleCreator;
			this.redrawRequireCallback = redrawRequireCallback;
			this.isSymbolSepareted = isSymbolSepareted;
			var col = tracePoints as INotifyCollectionChanged;
			// A source that is not INotifyCollectionChanged is drawn once and never follows later
			// additions or removals.
			if (col != null)
			{
				col.CollectionChanged += TracePoints_CollectionChanged;
			}

			// создать точки на графике
			foreach (var point in tracePoints)
			{
				// Every point is subscribed here and unsubscribed only on Remove or Reset; Delete leaves
				// these handlers in place.
				AddTracePoint(point);
			}

		}

		/// <summary>
		/// Subscribes before creating the symbol. Without a pointStyleCreator, a default PointStyle
		/// is used.
		/// </summary>
		private void AddTracePoint(INotifyPropertyChanged point)
		{
			point.PropertyChanged += Point_PropertyChanged;
			var newPointStyle = new PointStyle();
			if (pointStyleCreator != null)
			{
				newPointStyle = pointStyleCreator.CreatePointStyle(point);
			}
			CreateTracePoint(point, newPointStyle);
		}

		public List<TracePoint> Points { get; } = new List<TracePoint>();

		public IEnumerable<INotifyPropertyChanged> TracePoints { get; }

		public ITraceStyleCreator TraceStyleCreator { get; }

		public double GetPointsX(INotifyPropertyChanged tracePoint)
		{
			return Convert.ToDouble(xPropInfo.GetValue(tracePoint));
		}

		public double GetPointsY(INotifyPropertyChanged tracePoint)
		{
			return Convert.ToDouble(yPropInfo.GetValue(tracePoint));
		}

		public double GetPointsZ(INotifyPropertyChanged tracePoint)
		{
			return Convert.ToDouble(zPropInfo.GetValue(tracePoint));
		}

		/// <summary>
		/// Rebuilds every symbol with a freshly created style and leaves the PropertyChanged
		/// subscriptions as they are. Each CreateTracePoint call requests its own redraw, so there
		/// is one redraw per reading.
		/// </summary>
		public void RecreatePointsIcons()
		{
			foreach (var trpoint in TracePoints)
			{
				RemoveTracePoint(trpoint);
				CreateTracePoint(trpoint, pointStyleCreator.CreatePointStyle(trpoint));
			}
		}

		private readonly Func<INotifyPropertyChanged, bool> canSymbolConnect;

		private readonly Func<INotifyPropertyChanged, bool> isSymbolSepareted;

		private readonly IPointStyleCreator pointStyleCreator;

		private readonly PropertyInfo priorityPropInfo;

		private readonly Action redrawRequireCallback;

		private readonly Canvas targetCanvas;

		private readonly string[] typePropsNames;

		private readonly PropertyInfo xPropInfo;

		private readonly PropertyInfo yPropInfo;

		private readonly PropertyInfo zPropInfo;
		/// <summary>
		/// RemoveTracePoint requests no redraw, so a single redraw is requested at the end after
		/// all symbols are gone.
		/// </summary>
		internal void Delete()
		{
			// удалить символы точек
			foreach (var trpoint in TracePoints)
			{
				RemoveTracePoint(trpoint);
			}

			// удалить подписку
			var col = TracePoints as INotifyCollectionChanged;
			if (col != null)
			{
				col.CollectionChanged -= TracePoints_CollectionChanged;
			}

			redrawRequireCallback.Invoke();
		}

		/// <summary>
		/// pointStyle.ImageSource must be a Geometry, or the cast throws InvalidCastException. This
		/// trace's own hash code is passed as the last TracePoint argument.
		/// </summary>
		private void CreateTracePoint(INotifyPropertyChanged reading, PointStyle pointStyle)
		{
			var path = new Path { Data = (Geometry)pointStyle.ImageSource, Fill = pointStyle.FillBrush, Effect = pointStyle.Effect };
			Points.Add(new TracePoint(reading, path, pointStyle, xPropInfo, yPropInfo, zPropInfo, priorityPropInfo, canSymbolConnect, isSymbolSepareted, GetHashCode()));
			// Keeps points in descending X. Equal X values have no fixed order.
			Points.Sort(
					(t1, t2) =>
					{
						var x1 = xPropInfo.GetValue(t1.DataProvider);
						var x2 = xPropInfo.GetValue(t2.DataProvider);
						return Convert.ToDouble(x2).CompareTo(Convert.ToDouble(x1));
					});
			targetCanvas.Children.Add(path);
			// Requests a redraw for every point created, including each point during construction.
			redrawRequireCallback.Invoke();
		}

		/// <summary>
		/// Смена цвета или символа на точке
		/// </summary>
		private void Point_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A change of X or Y only moves the point, so a redraw is enough and the symbol is
			// kept.
			if (e.PropertyName == xPropInfo.Name || e.PropertyName == yPropInfo.Name)
			{
				redrawRequireCallback.Invoke();
			}

			// пересоздаем точку, если изменились свойства ее отображения
			if (typePropsNames.Any(name => name == e.PropertyName) && Points.Any(p => p.DataProvider == sender))
			{
				// The second test requires the sender to still be tracked in Points, so a reading
				// whose symbols were removed, as after Delete, is not rebuilt even though its
				// handler remains.
				RemoveTracePoint((INotifyPropertyChanged)sender);
				CreateTracePoint((INotifyPropertyChanged)sender, pointStyleCreator.CreatePointStyle(sender));
				redrawRequireCallback.Invoke();
			}
		}

		/// <summary>
		/// Matches with Equals, so every TracePoint whose provider equals the reading is removed
		/// from both the canvas and Points. PropertyChanged is not unsubscribed here.
		/// </summary>
		private void RemoveTracePoint(INotifyPropertyChanged reading)
		{
			foreach (var point in Points.FindAll(t => Equals(t.DataProvider, reading)))
			{
				targetCanvas.Children.Remove(point.Symbol);
			}
			Points.RemoveAll(point => Equals(point.DataProvider, reading));
		}

		private void TracePoints_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only Add, Remove and Reset are handled; Replace and Move change no symbols but still
			// trigger a redraw.
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (INotifyPropertyChanged newSetPoints in e.NewItems)
				{
					AddTracePoint(newSetPoints);
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				// Reset carries no old items, so the handlers are detached through the providers
				// still held in Points before the symbols are rebuilt from the current
				// TracePoints.
				foreach (var oldPoint in Points)
				{
					var oldProvider = oldPoint.DataProvider as INotifyPropertyChanged;
					if (oldProvider != null)
					{
						oldProvider.PropertyChanged -= Point_PropertyChanged;
					}
					targetCanvas.Children.Remove(oldPoint.Symbol);
				}
				Points.Clear();
				foreach (var point in TracePoints)
				{
					AddTracePoint(point);
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				// Each removed reading is unsubscribed before its symbols are removed, so it no
				// longer triggers redraws or rebuilds.
				foreach (INotifyPropertyChanged removedSetPoints in e.OldItems)
				{
					removedSetPoints.PropertyChanged -= Point_PropertyChanged;
					RemoveTracePoint(removedSetPoints);
				}
			}

			// обновим графики линии
			redrawRequireCallback.Invoke();
		}
	}
}
