/*
 * Declares three Prism pub-sub events: two hand subscribers the new Audiobands or IconSets value,
 * while the PTA frequencies event carries no payload.
 */
using ObdeVex.Common.AudiometryChart.Model;
using Prism.Events;

namespace ObdeVex.Modules.Audiometer.Events
{
    public class AudiobandsChanged : PubSubEvent<Audiobands>
    {
    }

    public class IconsSetChanged : PubSubEvent<IconSets>
    {
    }

    public class PtaFrequenciesChanged : PubSubEvent
    {
    }
}
