/*
 * Declares a factory contract that builds a Pulheems indicator from a proxy guid and four nullable
 * integers in the order left LF, left HF, right LF, right HF. All four share one type, so
 * arguments in the wrong order still compile.
 */
using System;
using Bralera.DataProvider.Model.Indicators;

namespace Bralera.DataProvider.Factories.Indicators
{
    public interface IPulheemsIndicatorFactory
    {
        IPulheemsIndicator CreatePulheemsIndicator(Guid proxyGuid, int? leftLfPulheems, int? leftHfPulheems, int? rightLfPulheems, int? rightHfPulheems);
    }
}
