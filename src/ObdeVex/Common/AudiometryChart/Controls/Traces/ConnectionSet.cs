/*
 * Collects connections while keeping at most one per pair of start and end PointsSet, keyed by the
 * two sets' hash codes.
 */
namespace ObdeVex.Common.AudiometryChart.Controls.Traces
{
	using System.Collections.Generic;

	internal class ConnectionSet
	{
		private Dictionary<string, Connection> connections = new Dictionary<string, Connection>();

		public void AddRange(IEnumerable<Connection> newConnections)
		{
			foreach (var connection in newConnections)
			{
				string key;
				key = string.Format("{0}-{1}", connection.StartPointsSet.GetHashCode(),
					connection.EndPointsSet.GetHashCode());

				// A connection is dropped when either endpoint refuses to connect.
				if (connection.Start.CanConnect() && connection.End.CanConnect())
				{
					if (connections.ContainsKey(key))
					{
						// A new connection replaces the stored one for the same pair when the
						// stored start's priority or Z is higher; for example, a stored priority
						// of 2 against a new 1 gets replaced. Because of the OR, a lower Z alone
						// also wins.
						if (connections[key].Start.GetPriority() > connection.Start.GetPriority() ||
							connections[key].Start.GetZ() > connection.Start.GetZ())
						{
							connections[key] = connection;
						}
					}
					else
					{
						connections.Add(key, connection);
					}
				}
			}
		}

		public IEnumerable<Connection> Connections
		{
			get { return connections.Values; }
		}
	}
}
