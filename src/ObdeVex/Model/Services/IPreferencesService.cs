/*
 * Declares asynchronous loading and saving of raw settings bytes, keyed by a module Guid.
 */
using System;
using System.Threading.Tasks;

namespace ObdeVex.Model.Services
{
    public interface IPreferencesService
    {
        Task<byte[]> GetSettings(Guid moduleId);
        Task SaveSettings(Guid moduleId, byte[] data);
    }
}
