/*
 * Keeps connectors keyed by an integer id and pairs them with another set's connectors that share
 * the same key.
 */
using System.Collections.Generic;
using NHibernate.Util;

namespace ObdeVex.Common.AudiometryChart.Controls.Traces
{
	internal class ConnectorsSet
	{
		/// <summary>
		/// Runs lazily, so matches are produced and removed only as the caller enumerates. For each
		/// shared key, this set's connector becomes the start and the other set's connector the
		/// end. The matched key is then removed from this set.
		/// </summary>
		public IEnumerable<Connection> CloseConnectors(ConnectorsSet endConnectors)
		{
			foreach (var endConnector in endConnectors.Connectors)
			{
				if (Connectors.ContainsKey(endConnector.Key))
				{
					yield return new Connection(Connectors[endConnector.Key].OwnerPointsSet,
						Connectors[endConnector.Key].OwnerTracePoint, endConnector.Value.OwnerPointsSet,
						endConnector.Value.OwnerTracePoint);
					Connectors.Remove(endConnector.Key);
				}
			}
		}

		/// <summary>
		/// Copies the other set's entries into this one, with a key already present taking the
		/// newer connector.
		/// </summary>
		public void OpenConnectors(ConnectorsSet newConnectors)
		{
			ArrayHelper.AddOrOverride(Connectors, newConnectors.Connectors);
		}

		public Dictionary<int, Connector> Connectors { get; } = new Dictionary<int, Connector>();
	}
}
