/*
 * Declares an awaitable, cancellable delay so callers can swap real waiting for an immediate mock.
 */
using System.Threading;
using System.Threading.Tasks;

namespace ObdeVex.AutoTestTools.Services.Abstract
{
    public interface IAutoTestTaskDelayer
    {
        Task Delay(System.TimeSpan delay, CancellationToken cancellationToken);
    }
}
