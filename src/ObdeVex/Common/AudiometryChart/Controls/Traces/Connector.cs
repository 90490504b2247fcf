/*
 * Marks a trace point of a PointsSet as the open start or end of a link, and joins one Start with
 * one End into a Connection.
 */
using System;

namespace ObdeVex.Common.AudiometryChart.Controls.Traces
{
	internal class Connector
	{
		public Connector(PointsSet ownerPointsSet, TracePoint ownerTracePoint, ConnectorType connectorType)
		{
			OwnerPointsSet = ownerPointsSet;
			OwnerTracePoint = ownerTracePoint;
			ConnectorType = connectorType;
		}

		public ConnectorType ConnectorType { get; }

		public PointsSet OwnerPointsSet { get; set; }
		public TracePoint OwnerTracePoint { get; set; }

		public Connection Connect(Connector secondConnector)
		{
			// Only opposite types can join; two Starts or two Ends throw ArgumentException.
			if (secondConnector.ConnectorType == ConnectorType)
			{
				throw new ArgumentException(string.Format("Trace drawing module: Can't connect {0} to {1}",
					secondConnector.ConnectorType, ConnectorType));
			}
			// Whichever connector is the Start becomes the connection's start, no matter which of
			// the two connectors Connect is called on.
			connection = secondConnector.ConnectorType == ConnectorType.Start ? new Connection(secondConnector.OwnerPointsSet, secondConnector.OwnerTracePoint, OwnerPointsSet, OwnerTracePoint) : new Connection(OwnerPointsSet, OwnerTracePoint, secondConnector.OwnerPointsSet, secondConnector.OwnerTracePoint);
			return connection;
		}

		private Connection connection { get; set; }
	}
}
