using ObdeVex.Domain;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObdeVex.Model.Services
{
    /// <summary>
    /// Provides access to audiometric hardware devices associated with the PC.
    /// </summary>
    public interface IDeviceService
    {
        /// <summary>
        /// Gets a collection of <see cref="Device"/> objects associated with a given
        /// mode of test.
        /// </summary>
        Task<IList<Device>> GetDevices();
    }
}
