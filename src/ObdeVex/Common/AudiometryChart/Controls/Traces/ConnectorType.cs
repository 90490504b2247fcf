/*
 * Identifies a connector end as start or end.
 */
namespace ObdeVex.Common.AudiometryChart.Controls.Traces
{
    public enum ConnectorType
    {
        End,
        Start
    }
}
