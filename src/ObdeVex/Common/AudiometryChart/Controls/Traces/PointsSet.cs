/*
 * Groups trace points and tracks the one with the lowest priority value as the center. For each
 * trace id it also keeps one start connector and one end connector, both owned by the latest point
 * added for that id.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObdeVex.Common.AudiometryChart.Controls.Traces
{
	internal class PointsSet
	{
		public TracePoint CenterTracePoint;

		public IEnumerable<TracePoint> Points => points;

		public void AddPoint(TracePoint newPoint)
		{
			points.Add(newPoint);
			// The lowest GetPriority value wins, and ties keep the earlier point; for example,
			// priorities 3, 1, 1 leave the second point as the center.
			if (CenterTracePoint == null || CenterTracePoint.GetPriority() > newPoint.GetPriority())
			{
				CenterTracePoint = newPoint;
			}
			// A point that already owns an end connector is skipped. Otherwise both the end and
			// start connectors for its trace id are created or replaced so they point at this
			// point.
			if (endConnectors.Connectors.All(c => c.Value.OwnerTracePoint != newPoint))
			{
				if (endConnectors.Connectors.ContainsKey(newPoint.TraceId))
				{
					endConnectors.Connectors[newPoint.TraceId] = new Connector(this, newPoint, ConnectorType.End);
				}
				else
				{
					endConnectors.Connectors.Add(newPoint.TraceId, new Connector(this, newPoint, ConnectorType.End));
				}
				if (startConnectors.Connectors.ContainsKey(newPoint.TraceId))
				{
					startConnectors.Connectors[newPoint.TraceId] = new Connector(this, newPoint, ConnectorType.Start);
				}
				else
				{
					startConnectors.Connectors.Add(newPoint.TraceId, new Connector(this, newPoint, ConnectorType.Start));
				}
			}
		}

		public ConnectorsSet GetEndConnectors()
		{
			return endConnectors;
		}

		public ConnectorsSet GetStartConnectors()
		{
			return startConnectors;
		}

		private readonly ConnectorsSet endConnectors = new ConnectorsSet();

		private readonly List<TracePoint> points = new List<TracePoint>();

		private readonly ConnectorsSet startConnectors = new ConnectorsSet();
	}
}
