/*
 * Records one link from a start trace point to an end trace point, each paired with the PointsSet
 * it was taken from.
 */
namespace ObdeVex.Common.AudiometryChart.Controls.Traces
{
	internal class Connection
	{
		public TracePoint End;
		public TracePoint Start;

		internal Connection(PointsSet startPointsSet, TracePoint start, PointsSet endPointsSet, TracePoint end)
		{
			Start = start;
			StartPointsSet = startPointsSet;
			End = end;
			EndPointsSet = endPointsSet;
		}

		public PointsSet EndPointsSet { get; set; }

		public PointsSet StartPointsSet { get; set; }
	}
}
